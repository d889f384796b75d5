using System;
using Xunit;

public class ObjectBaseTests
{
    // A null native handle is refused with the ErrorInitObject text from the assembly's resource.
    [Fact]
    public unsafe void NullHandleThrowsWithResourceText()
    {
        var ex = Assert.Throws<InvalidOperationException>(() => new ObjectBase(null));
        Assert.Equal("ErrorInitObject", ex.Message);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    public void ResourceLookupRejectsMissingName(string name)
    {
        Assert.Throws<ArgumentNullException>(() => ResourceStrings.Instance.GetString(name));
    }
}
