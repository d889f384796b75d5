using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Valvobex.Atlas.Wpf.Themes;
using Xunit;

// ThemeManager and the themes are ResourceDictionaries, which need WPF at run time (absent under
// Mono). ThemeManager.CopyThemeProperties copies a ThemeBase property only when ITheme declares it,
// so this checks that ITheme names every ThemeBase property and that both theme files give each one.
public class ThemeTests
{
    private static string ThemesFolder()
    {
        var dir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "018_Valvobex")))
            dir = dir.Parent;
        return Path.Combine(dir.FullName, "018_Valvobex", "src", "Valvobex", "Atlas", "Wpf", "Themes");
    }

    [Theory]
    [InlineData("DarkPrecision.xaml")]
    [InlineData("LightPrecision.xaml")]
    public void EveryThemePropertyIsDeclaredOnIThemeAndGivenByTheTheme(string file)
    {
        var folder = ThemesFolder();
        var themeNames = typeof(ITheme).GetProperties().Select(p => p.Name).OrderBy(n => n).ToList();
        var baseNames = Regex.Matches(File.ReadAllText(Path.Combine(folder, "ThemeBase.cs")), @"public (?:Brush|Color|string) (\w+)\s*\{")
            .Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(n => n).ToList();
        XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
        var keys = XDocument.Load(Path.Combine(folder, file)).Root.Elements()
            .Select(e => (string)e.Attribute(x + "Key")).OrderBy(n => n).ToList();

        Assert.Equal(baseNames, themeNames);
        Assert.Equal(themeNames, keys);
    }
}
