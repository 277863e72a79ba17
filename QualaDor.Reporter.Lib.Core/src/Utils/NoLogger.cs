/*
 * Implements every ILogging method with an empty body, so all messages are discarded.
 * BusinessController uses it as its logger until a non-null one is passed in, which lets callers
 * log without checking for null.
 */
using QualaDor.Reporter.Lib.Core.Interfaces;

namespace QualaDor.Reporter.Lib.Core.Utils
{
    public class NoLogger : ILogging
    {
        public void Info(object tag, string log)
        {
        }

        public void InfoFormat(object tag, string logFormat, string arg)
        {
        }

        public void InfoFormat(object tag, string logFormat, params string[] args)
        {
        }

        public void Debug(object tag, string log)
        {
        }

        public void DebugFormat(object tag, string logFormat, string arg)
        {
        }

        public void DebugFormat(object tag, string logFormat, params string[] args)
        {
        }

        public void Error(object tag, string log)
        {
        }

        public void ErrorFormat(object tag, string logFormat, string arg)
        {
        }

        public void ErrorFormat(object tag, string logFormat, params string[] args)
        {
        }
    }
}
