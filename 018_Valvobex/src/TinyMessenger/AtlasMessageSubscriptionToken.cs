/*
 * Disposable handle for one hub subscription: disposing it calls the hub's generic Unsubscribe for
 * the recorded message type. The hub is held only through a WeakReference, so the token never
 * keeps it alive, and a collected hub makes disposal a no-op.
 */
using System;
using System.Reflection;

namespace TinyMessenger
{
  internal sealed class AtlasMessageSubscriptionToken : IDisposable
  {
    private WeakReference _Hub;

    private Type _MessageType;

    public AtlasMessageSubscriptionToken(IAtlasMessengerHub hub, Type messageType)
    {
      if (hub == null)
      {
        throw new ArgumentNullException("hub");
      }
      // Rejects any type that does not implement IAtlasMessage, since Dispose later closes the
      // generic Unsubscribe over it.
      if (!typeof(IAtlasMessage).IsAssignableFrom(messageType))
      {
        throw new ArgumentOutOfRangeException("messageType");
      }

      _Hub = new WeakReference(hub);
      _MessageType = messageType;
    }

    public void Dispose()
    {
      if (_Hub.IsAlive)
      {
        var hub = _Hub.Target as IAtlasMessengerHub;
        if (hub != null)
        {
          MethodInfo unsubscribeMethod = typeof(IAtlasMessengerHub)
            .GetMethod("Unsubscribe", new Type[] {typeof (AtlasMessageSubscriptionToken)});

          // Closes the generic method over the stored type, e.g. Unsubscribe<CheckedMessage> for a
          // CheckedMessage subscription.
          unsubscribeMethod = unsubscribeMethod
            .MakeGenericMethod(_MessageType);

          unsubscribeMethod
            .Invoke(hub, new object[] { this });
        }
      }

      GC.SuppressFinalize(this);
    }
  }
}
