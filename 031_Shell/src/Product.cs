using System.Reflection;

/// <summary>
/// Product data shown by the About view, read from the started program's assembly.
/// </summary>
internal static class Product
{
    private static Assembly Assembly => Assembly.GetEntryAssembly() ?? typeof(Product).Assembly;

    public static string Name => Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? Assembly.GetName().Name;

    public static string Version => Assembly.GetName().Version.ToString();

    /// <summary>The repo gives no licence text.</summary>
    public static string LicenseText => string.Empty;

    /// <summary>The repo gives no third-party licences document.</summary>
    public static string ThirdPartyLicensesDocumentPath => string.Empty;
}
