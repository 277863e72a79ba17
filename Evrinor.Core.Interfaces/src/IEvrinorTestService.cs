/*
 * Declares one operation that resets the implementation's internal state.
 */
namespace Evrinor.Core.Interfaces
{
	public interface IEvrinorTestService
	{
		void ResetInternalState();
	}
}
