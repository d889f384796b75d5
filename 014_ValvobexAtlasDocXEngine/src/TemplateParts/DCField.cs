namespace Valvobex.Atlas.DocXEngine.TemplateParts
{
    /// <summary>
    /// Represents a distinct type of <see cref="ImageField"/> that contains a visible image.
    /// </summary>
    public class DCField : ImageField
    {
        // This class used only for the getting the underlying proxied image.

        public const string WordId = "PHOTO";
    }
}
