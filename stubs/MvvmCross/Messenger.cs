// Stand-in for the MvvmCross Messenger plug-in: a hub that delivers each published message to the
// subscribers of its type, on the publishing thread or the main thread (through the registered
// IMvxMainThreadDispatcher, else the publishing thread). Delivery stops once the subscription's
// token is disposed or unsubscribed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MvvmCross.Base;
using MvvmCross.Plugin;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action _disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe)
        {
            Id = id;
            _disposeMe = disposeMe;
        }

        public Guid Id { get; }

        public void Dispose() => Interlocked.Exchange(ref _disposeMe, null)?.Invoke();
    }

    public interface IMvxMessenger
    {
        /// <summary>
        /// This stub takes no reference or tag argument and holds the action strongly until the
        /// token is disposed or unsubscribed; MvvmCross subscribes weakly by default, so there a
        /// subscription also ends once its token is garbage collected.
        /// </summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery
        {
            PublishingThread,
            MainThread
        }

        private sealed class Subscription
        {
            public Delivery Delivery;
            public Action<MvxMessage> Deliver;
            public volatile bool Active = true;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.PublishingThread);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.MainThread);

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
            => Remove(typeof(TMessage), subscriptionId.Id);

        /// <summary>Delivers to the subscribers of the message's own type.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Subscription> targets;
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(message.GetType(), out var ofType))
                    return;
                targets = ofType.Values.ToList();
            }

            foreach (var subscription in targets)
            {
                void Deliver()
                {
                    if (subscription.Active)
                        subscription.Deliver(message);
                }

                switch (subscription.Delivery)
                {
                    case Delivery.MainThread when Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher):
                        dispatcher.RequestMainThreadAction(Deliver);
                        break;
                    default:
                        Deliver();
                        break;
                }
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, Delivery delivery) where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            var subscription = new Subscription { Delivery = delivery, Deliver = message => deliveryAction((TMessage)message) };
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var ofType))
                    _subscriptions[typeof(TMessage)] = ofType = new Dictionary<Guid, Subscription>();
                ofType[id] = subscription;
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id));
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_lock)
            {
                if (_subscriptions.TryGetValue(messageType, out var ofType) && ofType.Remove(id, out var subscription))
                    subscription.Active = false;
            }
        }
    }

    [MvxPlugin]
    public class MvxMessengerPlugin : IMvxPlugin
    {
        public void Load() => Mvx.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
    }
}
