/*
 * Two ready-made message types that carry a typed payload plus the weakly held sender from the
 * base class; the cancellable one also requires a non-null callback that receivers can invoke to
 * cancel.
 */
using System;

namespace TinyMessenger
{

  internal class GenericAtlasMessage<TContent> : IAtlasMessageBase
  {
    public TContent Content { get; protected set; }

    public GenericAtlasMessage(object sender, TContent content)
      : base(sender)
    {
      Content = content;
    }
  }

  internal class CancellableGenericAtlasMessage<TContent> : IAtlasMessageBase
  {
    public Action Cancel { get; protected set; }

    public TContent Content { get; protected set; }

    public CancellableGenericAtlasMessage(object sender, TContent content, Action cancelAction)
      : base(sender)
    {
      if (cancelAction == null) throw new ArgumentNullException("cancelAction");

      Content = content;
      Cancel = cancelAction;
    }
  }
}
