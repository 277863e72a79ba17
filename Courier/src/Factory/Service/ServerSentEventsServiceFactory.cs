/*
 * Returns whatever server-sent events service is registered in Splat's locator instead of
 * constructing one.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Services.Rest.Interfaces;
using Splat;

namespace Courier.Factory.Service
{
    public class ServerSentEventsServiceFactory : IServerSentEventsServiceFactory
    {
        public IServerSentEventsService Create()
            => Locator.Current.GetService<IServerSentEventsService>();
    }
}
