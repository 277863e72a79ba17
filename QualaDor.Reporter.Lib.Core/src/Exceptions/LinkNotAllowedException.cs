/*
 * Exception for a link that is not allowed, whose constructors pass the message and inner
 * exception on to Exception.
 */
using System;

namespace QualaDor.Reporter.Lib.Core.Exceptions
{
    public class LinkNotAllowedException : Exception
    {
        public LinkNotAllowedException()
        {
        }

        public LinkNotAllowedException(string message) : base(message)
        {
        }

        public LinkNotAllowedException(string message, Exception inner) : base(message,inner)
        {
        }
    }
}
