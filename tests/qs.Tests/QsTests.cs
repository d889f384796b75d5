/*
 * Unit tests for the DisposableCollection, UnicodeStringPointer, ShutdownStack and
 * qs.ModuleLoadExceptionHandlerException types. They check the order of disposal, that an
 * unmanaged string copy can be disposed twice, that shutdown handlers run last-in first-out, and
 * the text and serialization of an exception holding two inner exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class QsTests
{
    /// <summary>
    /// Adds its name to a shared log when disposed, so the log records the order of disposal.
    /// </summary>
    private class Probe : IDisposable
    {
        private readonly List<string> log;
        private readonly string name;
        public Probe(List<string> log, string name) { this.log = log; this.name = name; }
        public void Dispose() { log.Add(name); }
    }

    [Fact]
    public void DisposableCollectionDisposesOnlyDisposablesInListOrder()
    {
        var log = new List<string>();
        var collection = new DisposableCollection();
        collection.items.AddLast(new Probe(log, "a"));
        // A non-disposable entry between the probes must be skipped without an exception; only "a"
        // and then "b" are logged.
        collection.items.AddLast("not disposable");
        collection.items.AddLast(new Probe(log, "b"));
        collection.Dispose();
        Assert.Equal(new[] { "a", "b" }, log);
    }

    [Fact]
    public unsafe void UnicodeStringPointerHandsOutCopyAndFreesOnce()
    {
        char* text;
        // The constructor writes a pointer to a copy of the text into the local. new string(char*)
        // reads up to the first null character, so the equality check also shows the copy ends
        // with one.
        var holder = new UnicodeStringPointer(&text, "Profil 1");
        Assert.Equal("Profil 1", new string(text));
        holder.Dispose();
        // The second Dispose must not throw.
        holder.Dispose();
    }

    [Fact]
    public void ShutdownHandlersRunInReverseOrderOfRegistration()
    {
        var order = new List<int>();
        // ShutdownStack.Instance is reached through the type, so the two handlers are registered
        // on that shared instance.
        ShutdownStack.Instance.Register((s, e) => order.Add(1));
        ShutdownStack.Instance.Register((s, e) => order.Add(2));
        // Execute is non-public and has the event-handler signature, so reflection calls it with a
        // null sender and EventArgs.Empty; the handler registered last runs first.
        typeof(ShutdownStack).GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(ShutdownStack.Instance, new object[] { null, EventArgs.Empty });
        Assert.Equal(new[] { 2, 1 }, order);
    }

    [Fact]
    public void NestedModuleLoadExceptionKeepsBothExceptions()
    {
        var ex = new qs.ModuleLoadExceptionHandlerException("load failed", new InvalidOperationException("primary"), new IOException("nested"));
        string text = ex.ToString();
        // ToString must list the message first, then the primary exception, then the nested one.
        int primary = text.IndexOf("InvalidOperationException: primary", StringComparison.Ordinal);
        Assert.True(primary > text.IndexOf("load failed", StringComparison.Ordinal));
        Assert.True(text.IndexOf("IOException: nested", StringComparison.Ordinal) > primary);

        var stream = new MemoryStream();
        // A BinaryFormatter round trip must keep the nested exception, not only the primary inner
        // one.
        new BinaryFormatter().Serialize(stream, ex);
        stream.Position = 0;
        var copy = (qs.ModuleLoadExceptionHandlerException)new BinaryFormatter().Deserialize(stream);
        Assert.Equal("nested", copy.NestedException.Message);
    }
}
