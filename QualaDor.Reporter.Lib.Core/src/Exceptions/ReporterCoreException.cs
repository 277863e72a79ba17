/*
 * Exception for core reporter errors that always needs a message, optionally with the inner
 * exception that caused it.
 */
using System;

namespace QualaDor.Reporter.Lib.Core.Exceptions
{
    public class ReporterCoreException : Exception
    {

 public ReporterCoreException(string message) : base(message)
        {
        }

        public ReporterCoreException(string message, Exception inner) : base(message,inner)
        {
        }
    }
}
