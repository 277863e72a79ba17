using System;

namespace Evrinor.Core.Interfaces
{
	/// <summary>
	/// The session data (such as the chosen service centre) is no longer in the cache.
	/// </summary>
	public class SessionExpiredException : Exception
	{
		public SessionExpiredException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
