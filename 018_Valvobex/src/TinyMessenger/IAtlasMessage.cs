/*
 * Message contract that exposes a sender, and a base class that stores the sender in a
 * WeakReference, so a queued message never keeps its sender alive.
 */
using System;

namespace TinyMessenger
{
  internal interface IAtlasMessage
  {
    object Sender { get; }
  }

  internal abstract class IAtlasMessageBase : IAtlasMessage
  {
    private WeakReference _Sender;

    public object Sender
    {
      get
      {
        if (_Sender != null)
        {
          // Returns null once the sender has been garbage collected.
          return _Sender.Target;
        }
        else
        {
          return null;
        }
      }
    }

    public IAtlasMessageBase(object sender)
    {
      if (sender == null)
      {
        throw new ArgumentNullException("sender");
      }
      _Sender = new WeakReference(sender);
    }
  }
}
