/*
 * Declares the current Courier, logging a Courier in for a LoginResult, logging out, and clearing
 * storage.
 */
using Evrinor.Core.Models;
using System.Threading.Tasks;

namespace Evrinor.Core.Interfaces
{
	public interface IUserService : IEvrinorService
	{
		Courier Courier { get; }
		Task<LoginResult> Login(Courier courierToLogin);

		Task Logout();
		Task ClearStorage();
	}
}
