/*
 * Supplies a server-sent events service; the call takes no parameters.
 */
using Courier.Services.Rest.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IServerSentEventsServiceFactory
    {
        IServerSentEventsService Create();
    }
}
