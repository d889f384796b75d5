/*
 * Tests view-model behaviour: InputViewModel's OK command, a ProfileChartSettings serialize round
 * trip, the static Units settings with their change notifications, and the throttling done by
 * UpdateLimiter. Units is static state shared by every test, so its test puts Celsius and metric
 * back in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Xunit;

// Non-UI rules of the view models, settings and units (no WPF type is loaded).
public class ViewModelTests
{
    [Fact]
    public void OkCommandEndsTheDialogWithOk()
    {
        var dialog = new InputViewModel { Title = "Name", Input = "Report 1" };
        var changed = new List<string>();
        // Collects every property name raised during Execute, so the IsDone notification can be
        // checked.
        dialog.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        dialog.OkCommand.Execute(null);

        Assert.True(dialog.OkSelected);
        Assert.True(dialog.IsDone);
        Assert.Contains("IsDone", changed);
    }

    [Fact]
    public void ChartSettingsSurviveASerializeRoundTrip()
    {
        // A newly constructed settings object defaults to IRScale. CreateDefault is used next
        // because the test indexes Lines[0], so that object must have at least one line.
        Assert.Equal(ProfileScaleOptions.IRScale, new ProfileChartSettings().Scale);

        var settings = ProfileChartSettings.CreateDefault();
        settings.Scale = ProfileScaleOptions.Fixed;
        settings.FixedMin = -5.5;
        settings.FixedMax = 40.25;
        settings.GridOn = false;
        settings.Lines[0].Reverse = true;

        // Deserialize(Serialize()) must restore the scale mode, both fixed bounds, the grid flag,
        // and each line's colour and Reverse flag in order.
        var copy = ProfileChartSettings.Deserialize(settings.Serialize());

        Assert.Equal(ProfileScaleOptions.Fixed, copy.Scale);
        Assert.Equal(-5.5, copy.FixedMin);
        Assert.Equal(40.25, copy.FixedMax);
        Assert.False(copy.GridOn);
        Assert.Equal(settings.Lines.Select(l => l.Color), copy.Lines.Select(l => l.Color));
        Assert.Equal(settings.Lines.Select(l => l.Reverse), copy.Lines.Select(l => l.Reverse));
    }

    [Fact]
    public void UnitsKeepTheUnitSetAndNameIt()
    {
        // Registers the localization assembly so localized unit names can be looked up. The
        // expected Fahrenheit string is looked up the same way instead of being hard-coded, so the
        // test holds in any language.
        LanguageManager.AddResourceAssembly(typeof(AtlasLocalization).Assembly);
        var changed = new List<string>();
        System.ComponentModel.INotifyPropertyChanged units = Units.DataContext;
        units.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
        try
        {
            Units.TemperatureUnit = Units.Temperature.Fahrenheit;
            Units.DistanceUnit = Units.Distance.Imperial;

            Assert.Equal(Units.Temperature.Fahrenheit, Units.TemperatureUnit);
            Assert.Equal(LocTextOf("UNIT_FAHRENHEIT"), Units.DataContext.TemperatureString);
            // Imperial distance is expected to display as the literal "ft".
            Assert.Equal("ft", Units.DataContext.DistanceString);
            Assert.Contains("TemperatureString", changed);
        }
        finally
        {
            Units.TemperatureUnit = Units.Temperature.Celsius;
            Units.DistanceUnit = Units.Distance.Metric;
        }
    }

    private static string LocTextOf(string key)
    {
        return Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString(key);
    }

    [Fact]
    public void LimiterRunsAtOnceThenOnceMoreWithTheLatestParameters()
    {
        var runs = new List<int>();
        var done = new ManualResetEventSlim();
        // With a 200 ms interval, the first trigger runs at once. The two triggers that follow
        // within the interval collapse into one later run with the last parameter, 3, so 2 never
        // runs. runs is shared with the callback, so additions to it are locked.
        using (var limiter = new UpdateLimiter<int>(null, p => { lock (runs) { runs.Add(p); if (runs.Count == 2) done.Set(); } }, 200))
        {
            limiter.TriggerAction(1);
            limiter.TriggerAction(2);
            limiter.TriggerAction(3);

            // The second run sets done; the timeout makes a missing run fail the test instead of
            // hanging it.
            Assert.True(done.Wait(5000));
        }
        Assert.Equal(new[] { 1, 3 }, runs);
    }
}
