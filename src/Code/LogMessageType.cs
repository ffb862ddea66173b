namespace Scada.Setup.Code
{
    /// <summary>
    /// Type of a log line, which sets its color.
    /// </summary>
    public enum LogMessageType
    {
        Default,
        Success,
        Warning,
        Error
    }
}
