/*
 * Singleton proxy that hands each message straight to its subscription, with no marshalling or
 * filtering; the private constructor makes Instance the only object.
 */
namespace TinyMessenger
{
  internal sealed class DefaultAtlasMessageProxy : IAtlasMessageProxy
  {
    private static readonly DefaultAtlasMessageProxy _Instance = new DefaultAtlasMessageProxy();

    public static DefaultAtlasMessageProxy Instance
    {
      get { return _Instance; }
    }

    private DefaultAtlasMessageProxy()
    {
    }

    public void Deliver(IAtlasMessage message, IAtlasMessageSubscription subscription)
    {
      subscription.Deliver(message);
    }
  }
}
