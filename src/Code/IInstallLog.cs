namespace Scada.Setup.Code
{
    /// <summary>
    /// The log that setup steps write to.
    /// </summary>
    public interface IInstallLog
    {
        void WriteLine(string s = "", LogMessageType logMessageType = LogMessageType.Default);
    }
}
