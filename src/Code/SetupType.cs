namespace Scada.Setup.Code
{
    /// <summary>
    /// What the setup does: install or uninstall.
    /// </summary>
    public enum SetupType
    {
        Install,
        Uninstall
    }
}
