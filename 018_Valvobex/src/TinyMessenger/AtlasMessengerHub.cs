/*
 * Keeps every subscription in one list guarded by a single lock. Subscribe wraps the delegate in a
 * strong-reference subscription paired with the default proxy and hands back a token. Publish
 * picks the matching subscriptions while holding the lock, then hands each one to its proxy.
 * PublishAsync runs that same Publish on a thread-pool thread. Unsubscribe removes entries by
 * token, so the token returned from Subscribe is the only handle for undoing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TinyMessenger
{
  /// <summary>
  /// Delivers each published message to every subscription of its type, through the default
  /// proxy; a subscriber that throws is passed to the error handler and the others still get the
  /// message.
  /// </summary>
  internal sealed class AtlasMessengerHub : IAtlasMessengerHub
  {
    private readonly object _SubscriptionsPadlock = new object();

    private readonly List<SubscriptionItem> _Subscriptions = new List<SubscriptionItem>();

    private readonly IAtlasSubscriberErrorHandler _SubscriberErrorHandler = new DefaultAtlasSubscriberErrorHandler();

    public AtlasMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, IAtlasMessage
    {
      if (deliveryAction == null)
        throw new ArgumentNullException("deliveryAction");

      lock (_SubscriptionsPadlock)
      {
        // The token records this hub and the subscribed message type; Unsubscribe finds the entry
        // by comparing token references.
        var token = new AtlasMessageSubscriptionToken(this, typeof(TMessage));
        // The subscription holds the delegate strongly, so the delegate and its target stay alive
        // until Unsubscribe is called with this token.
        _Subscriptions.Add(new SubscriptionItem(DefaultAtlasMessageProxy.Instance, new StrongReferenceSubscription<TMessage>(token, deliveryAction)));
        return token;
      }
    }

    public void Unsubscribe<TMessage>(AtlasMessageSubscriptionToken subscriptionToken) where TMessage : class, IAtlasMessage
    {
      if (subscriptionToken == null)
        throw new ArgumentNullException("subscriptionToken");

      lock (_SubscriptionsPadlock)
      {
        // The type argument plays no part here; entries are matched by token reference alone. A
        // token that was never added, or was already removed, is a no-op.
        _Subscriptions.RemoveAll(item => item.Subscription.SubscriptionToken == subscriptionToken);
      }
    }

    public void Publish<TMessage>(TMessage message) where TMessage : class, IAtlasMessage
    {
      if (message == null)
        throw new ArgumentNullException("message");

      List<SubscriptionItem> currentlySubscribed;
      lock (_SubscriptionsPadlock)
      {
        // ShouldAttemptDelivery tests the message with "is TMessage". A subscriber to a base type
        // or an interface therefore also gets derived messages. ToList takes a snapshot, so
        // changes to the list during delivery do not affect this round.
        currentlySubscribed = _Subscriptions.Where(sub => sub.Subscription.ShouldAttemptDelivery(message)).ToList();
      }

      // Delivered outside the lock, so a subscriber may subscribe or unsubscribe while handling.
      foreach (var sub in currentlySubscribed)
      {
        try
        {
          sub.Proxy.Deliver(message, sub.Subscription);
        }
        catch (Exception exception)
        {
          // Once the error handler has seen the exception it is not rethrown, and the loop moves
          // on to the next subscriber.
          _SubscriberErrorHandler.Handle(message, exception);
        }
      }
    }

    public void PublishAsync<TMessage>(TMessage message) where TMessage : class, IAtlasMessage
    {
      // Returns before any delivery has happened. Two PublishAsync calls may be delivered in
      // either order, or at the same time.
      ThreadPool.QueueUserWorkItem(state => Publish(message));
    }

    private class SubscriptionItem
    {
      public IAtlasMessageProxy Proxy { get; private set; }

      public IAtlasMessageSubscription Subscription { get; private set; }

      public SubscriptionItem(IAtlasMessageProxy proxy, IAtlasMessageSubscription subscription)
      {
        Proxy = proxy;
        Subscription = subscription;
      }
    }

    private class StrongReferenceSubscription<TMessage> : IAtlasMessageSubscription where TMessage : class, IAtlasMessage
    {
      private readonly Action<TMessage> _DeliveryAction;

      public AtlasMessageSubscriptionToken SubscriptionToken { get; private set; }

      public StrongReferenceSubscription(AtlasMessageSubscriptionToken subscriptionToken, Action<TMessage> deliveryAction)
      {
        SubscriptionToken = subscriptionToken;
        _DeliveryAction = deliveryAction;
      }

      public bool ShouldAttemptDelivery(IAtlasMessage message)
      {
        return message is TMessage;
      }

      public void Deliver(IAtlasMessage message)
      {
        // The cast depends on ShouldAttemptDelivery having passed for this message before Publish
        // handed it to the proxy.
        _DeliveryAction((TMessage)message);
      }
    }
  }
}
