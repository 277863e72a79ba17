/*
 * Per-route task queue, keyed by name, code and date code: count tasks, send the remaining ones,
 * or cancel sending.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Evrinor.Core.Helpers
{
    public interface IQueueHelper
    {
        Task<bool> SendRemainingTasksForRoute(string routeName, string routeCode, ulong routeDateCode, IUserDialogs dialogService);
        Task<int> GetAmountOfTasksForRoute(string routeName, string routeCode, ulong routeDateCode);
        void CancelSending();
    }
}
