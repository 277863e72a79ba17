using System;

namespace Evrinor.Core.Interfaces
{
	/// <summary>
	/// A call to the Evrinor back-end failed; the message may be empty, and the cause, when known,
	/// is the inner exception.
	/// </summary>
	public class EvrinorException : Exception
	{
		public EvrinorException()
		{
		}

		public EvrinorException(string message) : base(message)
		{
		}

		public EvrinorException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
