namespace Evrinor.Core.Interfaces
{
	/// <summary>
	/// Marks a service that the Evrinor view models are given by property injection.
	/// </summary>
	public interface IEvrinorService
	{
	}
}
