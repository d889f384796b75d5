/*
 * Exception raised when a subscription cannot be added; both constructors format the message type
 * and reason into one fixed text, and the second also keeps the inner exception.
 */
using System;

namespace TinyMessenger
{
  internal class AtlasMessengerSubscriptionException : Exception
  {
    const string ERROR_TEXT = "Unable to add subscription for {0} : {1}";

    public AtlasMessengerSubscriptionException(Type messageType, string reason)
      : base(string.Format(ERROR_TEXT, messageType, reason))
    {
    }

    public AtlasMessengerSubscriptionException(Type messageType, string reason, Exception innerException)
      : base(string.Format(ERROR_TEXT, messageType, reason), innerException)
    {
    }
  }
}
