/*
 * Tests LanguageManager and LocText against shared static state: the registered resource
 * assemblies, the current culture and its CultureChanged event. Each test instance registers the
 * localization assembly and then this one, and resets the culture to en-US. The culture test
 * restores en-US and removes its handler in finally, since that state outlives the test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Xunit;

// TestTexts(.de).resx of this assembly: Test_Greeting = Hello / Hallo, UNIT_KELVIN overridden.
public class LanguageTests
{
    public LanguageTests()
    {
        // This assembly, registered second, wins over AtlasLocalization for keys both define, as
        // UNIT_KELVIN shows.
        LanguageManager.AddResourceAssembly(typeof(AtlasLocalization).Assembly);
        LanguageManager.AddResourceAssembly(typeof(LanguageTests).Assembly);
        LanguageManager.Culture = new CultureInfo("en-US");
    }

    [Fact]
    public void SwitchingLanguageRaisesCultureChangedAndChangesTheTexts()
    {
        var events = new List<CultureChangedEventArgs>();
        EventHandler<CultureChangedEventArgs> handler = (s, e) => events.Add(e);
        LanguageManager.CultureChanged += handler;
        try
        {
            Assert.Equal("Hello", LocText.GetString("Test_Greeting"));

            LanguageManager.Culture = new CultureInfo("de-DE");
            // Setting the same culture again raises no second event, so exactly one change from
            // en-US to de-DE is recorded.
            LanguageManager.Culture = new CultureInfo("de-DE");

            var change = Assert.Single(events);
            Assert.Equal("en-US", change.OldCulture.Name);
            Assert.Equal("de-DE", change.NewCulture.Name);
            // The switch reaches the localize dictionary, the converter culture and the thread UI
            // culture alike, and a new LocText reads the German text.
            Assert.Equal("de-DE", LocalizeDictionary.Instance.Culture.Name);
            Assert.Equal("de-DE", LocalizedCulture.ForConverters.Name);
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("Hallo", new LocText("Test_Greeting").GetLocalizedObject());
        }
        finally
        {
            LanguageManager.CultureChanged -= handler;
            LanguageManager.Culture = new CultureInfo("en-US");
        }
    }

    [Fact]
    public void TextsComeFromTheLocalizationAssemblyAndLaterAssembliesWin()
    {
        // Texts absent here come from the localization assembly; Common_OK and Common_Min are
        // expected back as those same strings.
        Assert.Equal("\u00b0C", LocText.GetString("UNIT_CELSIUS"));
        Assert.Equal("Common_OK", LocText.GetString("Common_OK"));
        Assert.Equal("Common_Min", AtlasLocalization.Common_Min);
        Assert.Equal("kelvin (test)", LocText.GetString("UNIT_KELVIN"));
        // AtlasLocalization's assembly is expected at index 2 of the resource list.
        Assert.Equal(2, LocalizeDictionary.ResourceAssemblies.IndexOf(typeof(AtlasLocalization).Assembly));
    }

    [Theory]
    [InlineData("No_Such_Key")]
    [InlineData("")]
    [InlineData(null)]
    public void MissingKeyThrowsArgumentException(string key)
    {
        // An unknown key, an empty key and null are all rejected with ArgumentException by both
        // the instance and the static lookup.
        var text = new LocText { Key = key };

        Assert.Throws<ArgumentException>(() => text.GetLocalizedObject());
        Assert.Throws<ArgumentException>(() => LocText.GetString(key));
    }
}
