using System;

namespace TinyMessenger
{
  /// <summary>
  /// Publish/subscribe hub; Unsubscribe must stay the only overload taking just a token, since
  /// AtlasMessageSubscriptionToken.Dispose looks it up by that signature.
  /// </summary>
  internal interface IAtlasMessengerHub
  {
    AtlasMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, IAtlasMessage;

    void Unsubscribe<TMessage>(AtlasMessageSubscriptionToken subscriptionToken) where TMessage : class, IAtlasMessage;

    void Publish<TMessage>(TMessage message) where TMessage : class, IAtlasMessage;

    void PublishAsync<TMessage>(TMessage message) where TMessage : class, IAtlasMessage;
  }

  internal interface IAtlasMessageSubscription
  {
    AtlasMessageSubscriptionToken SubscriptionToken { get; }

    bool ShouldAttemptDelivery(IAtlasMessage message);

    void Deliver(IAtlasMessage message);
  }

  internal interface IAtlasMessageProxy
  {
    void Deliver(IAtlasMessage message, IAtlasMessageSubscription subscription);
  }

  internal interface IAtlasSubscriberErrorHandler
  {
    void Handle(IAtlasMessage message, Exception exception);
  }
}
