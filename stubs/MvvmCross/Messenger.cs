// Stand-in for MvvmCross 4.4 Messenger plugin (MvvmCross.Plugins.Messenger): a message hub.
// A Weak subscription lives as long as its token; a Strong one until it is unsubscribed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Platform.Core;

namespace MvvmCross.Plugins.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        internal readonly Action<object> Deliver;
        internal readonly MvxMessengerHub Hub;
        internal readonly Type MessageType;

        internal MvxSubscriptionToken(MvxMessengerHub hub, Type messageType, Action<object> deliver)
        {
            Hub = hub;
            MessageType = messageType;
            Deliver = deliver;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            Hub.Remove(this);
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        // Per subscription: a weak reference to the token (Weak) or the token itself (Strong).
        readonly List<(Type type, WeakReference<MvxSubscriptionToken> weak, MvxSubscriptionToken strong)> _subscriptions = new List<(Type, WeakReference<MvxSubscriptionToken>, MvxSubscriptionToken)>();

        MvxSubscriptionToken Add<TMessage>(Action<TMessage> action, MvxReference reference, Action<Action> runner) where TMessage : MvxMessage
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var token = new MvxSubscriptionToken(this, typeof(TMessage), m => runner(() => action((TMessage)m)));
            lock (_subscriptions)
            {
                _subscriptions.Add((typeof(TMessage), new WeakReference<MvxSubscriptionToken>(token), reference == MvxReference.Strong ? token : null));
            }
            return token;
        }

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, a => a());
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, MvxMainThread.Run);
        }

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, a => Task.Run(a));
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

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            return Live(typeof(TMessage)).Count > 0;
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
