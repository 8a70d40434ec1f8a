// Stand-in for MvvmCross 4.4 Messenger plugin (MvvmCross.Plugins.Messenger): a message hub.
// A subscription lives as long as its token (MvvmCross's default, weak reference).
using System;
using System.Collections.Generic;
using MvvmCross.Platform.Core;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        /// <summary>
        /// The sender is ignored here and may be null. MvvmCross throws ArgumentNullException on a
        /// null sender and keeps the sender in a Sender property.
        /// </summary>
        protected MvxMessage(object sender)
        {
        }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        internal readonly Action<object> Deliver;
        internal readonly MvxMessengerHub Hub;

        internal MvxSubscriptionToken(MvxMessengerHub hub, Action<object> deliver)
        {
            Hub = hub;
            Deliver = deliver;
        }

        public void Dispose()
        {
            Hub.Remove(this);
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        // Per subscription: its message type and a weak reference to its token.
        readonly List<(Type type, WeakReference<MvxSubscriptionToken> weak)> _subscriptions = new List<(Type, WeakReference<MvxSubscriptionToken>)>();

        MvxSubscriptionToken Add<TMessage>(Action<TMessage> action, Action<Action> runner) where TMessage : MvxMessage
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var token = new MvxSubscriptionToken(this, m => runner(() => action((TMessage)m)));
            lock (_subscriptions)
            {
                _subscriptions.Add((typeof(TMessage), new WeakReference<MvxSubscriptionToken>(token)));
            }
            return token;
        }

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            return Add(deliveryAction, a => a());
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            return Add(deliveryAction, MvxMainThread.Run);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            Remove(mvxSubscriptionId);
        }

        internal void Remove(MvxSubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.weak.TryGetTarget(out var t) || t == token);
            }
        }

        List<MvxSubscriptionToken> Live(Type messageType)
        {
            var live = new List<MvxSubscriptionToken>();
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.weak.TryGetTarget(out _));
                foreach (var s in _subscriptions)
                {
                    if (s.type == messageType && s.weak.TryGetTarget(out var t))
                    {
                        live.Add(t);
                    }
                }
            }
            return live;
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            foreach (var token in Live(typeof(TMessage)))
            {
                token.Deliver(message);
            }
        }
    }
}
