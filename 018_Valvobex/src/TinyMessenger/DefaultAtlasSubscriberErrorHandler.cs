/*
 * Subscriber error handler whose Handle ignores every message and exception.
 */
using System;

namespace TinyMessenger
{
  internal class DefaultAtlasSubscriberErrorHandler : IAtlasSubscriberErrorHandler
  {
    public void Handle(IAtlasMessage message, Exception exception)
    {
    }
  }
}
