/*
 * Declares an asynchronous opener that takes a route's name, code and date code, a request
 * callback returning a bool, and a callback that receives the view model object.
 */
using System;
using System.Threading.Tasks;
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface IRouteViewModelOpener
	{
		Task Open(string routeName, string routeCode, ulong routeDateCode, Func<Task<bool>> request, Action<object> viewModelShower);
	}
}
