using System;

namespace Evrinor.Core.Interfaces
{
	/// <summary>
	/// The back-end could not be reached (network error or timeout after the retries).
	/// </summary>
	public class ConnectionException : Exception
	{
		public ConnectionException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
