/*
 * Passes the user id straight to App Center, which tags later telemetry with it.
 */
using Courier.Services.Interfaces;
using Microsoft.AppCenter;

namespace Courier.Services
{
    public class AppCenterService : IAppCenterService
    {
        public void SetUserId(string userId)
        {
            AppCenter.SetUserId(userId);
        }
    }
}
