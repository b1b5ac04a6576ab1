// Stands in for Prism.Core's event aggregator (Prism.Events; package Prism.Core, not served here).
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>Keeps one instance per event type, so publishers and subscribers meet on it.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    // Prism also gives each new event the synchronization context it captured when
                    // it was constructed; this stub creates the event without one.
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>Identifies one subscription, for Unsubscribe.</summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _id = Guid.NewGuid();

        public bool Equals(SubscriptionToken other) => other != null && other._id == _id;
        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);
        public override int GetHashCode() => _id.GetHashCode();
    }

    /// <summary>Holds the subscribers of one event; delivery is synchronous on the publishing thread.</summary>
    public abstract class EventBase
    {
        /// <summary>
        /// Delegates are held strongly here, so a subscriber stays alive until it is unsubscribed.
        /// Prism's Subscribe keeps only a weak reference by default, and it also offers thread
        /// options and filters.
        /// </summary>
        private readonly List<(SubscriptionToken Token, Delegate Action)> _subscriptions = new List<(SubscriptionToken, Delegate)>();

        protected SubscriptionToken InternalSubscribe(Delegate action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var token = new SubscriptionToken();
            lock (_subscriptions) _subscriptions.Add((token, action));
            return token;
        }

        protected void InternalPublish(Action<Delegate> invoke)
        {
            (SubscriptionToken, Delegate)[] current;
            lock (_subscriptions) current = _subscriptions.ToArray();
            foreach (var (_, action) in current) invoke(action);
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions) _subscriptions.RemoveAll(s => s.Token.Equals(token));
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var index = _subscriptions.FindIndex(s => s.Action.Equals(action));
                if (index >= 0) _subscriptions.RemoveAt(index);
            }
        }
    }

    /// <summary>An event without payload.</summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => InternalSubscribe(action);
        public void Unsubscribe(Action subscriber) => InternalUnsubscribe(subscriber);
        public void Publish() => InternalPublish(action => ((Action)action)());
    }

    /// <summary>An event carrying a payload of type TPayload.</summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => InternalSubscribe(action);
        public void Unsubscribe(Action<TPayload> subscriber) => InternalUnsubscribe(subscriber);
        public void Publish(TPayload payload) => InternalPublish(action => ((Action<TPayload>)action)(payload));
    }
}
