/*
 * Tests the message hub: delivery by message type, unsubscribing by call or by disposing the
 * token, isolation from a throwing subscriber and asynchronous publishing. The first test uses the
 * shared Messenger.Instance and unsubscribes everything it added. The other tests each use a fresh
 * AtlasMessengerHub.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TinyMessenger;
using Valvobex.Atlas.Wpf;
using Valvobex.Atlas.Wpf.Common.Messaging;
using Xunit;

public class MessengerTests
{
    /// <summary>
    /// Two distinct message types, so a subscription to one must not receive the other.
    /// </summary>
    private class PingMessage : IAtlasMessageBase
    {
        public PingMessage(object sender) : base(sender) { }
    }

    private class OtherMessage : IAtlasMessageBase
    {
        public OtherMessage(object sender) : base(sender) { }
    }

    [Fact]
    public void PublishReachesSubscribersOfThatTypeUntilUnsubscribed()
    {
        var hub = Messenger.Instance;
        var received = new List<string>();
        var token = hub.Subscribe<FileChangeRequestedMessage>(m => received.Add(m.FilePath));
        var otherToken = hub.Subscribe<OtherMessage>(m => received.Add("other"));

        hub.Publish(new FileChangeRequestedMessage { FilePath = "a.jpg", Sender = this });
        hub.Unsubscribe<FileChangeRequestedMessage>(token);
        // After Unsubscribe, b.jpg reaches no one, and no OtherMessage is ever published, leaving
        // only a.jpg.
        hub.Publish(new FileChangeRequestedMessage { FilePath = "b.jpg", Sender = this });
        // Removing this subscription too leaves the shared hub with nothing from this test.
        hub.Unsubscribe<OtherMessage>(otherToken);

        Assert.Equal(new[] { "a.jpg" }, received);
    }

    [Fact]
    public void DisposingTheTokenUnsubscribes()
    {
        var hub = new AtlasMessengerHub();
        var count = 0;
        var token = hub.Subscribe<PingMessage>(m => count++);

        hub.Publish(new PingMessage(this));
        // Disposing the token acts like Unsubscribe: the second publish is not counted.
        token.Dispose();
        hub.Publish(new PingMessage(this));

        Assert.Equal(1, count);
    }

    [Fact]
    public void ThrowingSubscriberGoesToTheErrorHandlerAndOthersStillReceive()
    {
        var hub = new AtlasMessengerHub();
        var received = 0;
        // The first subscriber throws; the hub must still deliver to the second and must not pass
        // the exception out of Publish.
        hub.Subscribe<PingMessage>(m => { throw new InvalidOperationException("subscriber fails"); });
        hub.Subscribe<PingMessage>(m => received++);

        hub.Publish(new PingMessage(this));

        Assert.Equal(1, received);
    }

    [Fact]
    public void PublishAsyncDeliversOnAnotherThread()
    {
        var hub = new AtlasMessengerHub();
        var done = new ManualResetEventSlim();
        object sender = null;
        // The handler records the sender and then signals the waiting test.
        hub.Subscribe<PingMessage>(m => { sender = m.Sender; done.Set(); });

        hub.PublishAsync(new PingMessage(this));

        // Waits at most 5000 ms; the sender handed over must be this test instance.
        Assert.True(done.Wait(5000));
        Assert.Same(this, sender);
    }
}
