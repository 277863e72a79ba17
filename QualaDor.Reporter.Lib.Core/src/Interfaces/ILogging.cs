namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Each log level has three forms: a plain message, a format with one argument, and a format
    /// with a params array. The tag identifies the caller.
    /// </summary>
    public interface ILogging
    {
        void Info(object tag, string log);
        void InfoFormat(object tag, string logFormat, string arg);
        void InfoFormat(object tag, string logFormat, params string[] args);
        void Debug(object tag, string log);
        void DebugFormat(object tag, string logFormat, string arg);
        void DebugFormat(object tag, string logFormat, params string[] args);
        void Error(object tag, string log);
        void ErrorFormat(object tag, string logFormat, string arg);
        void ErrorFormat(object tag, string logFormat, params string[] args);
    }
}
