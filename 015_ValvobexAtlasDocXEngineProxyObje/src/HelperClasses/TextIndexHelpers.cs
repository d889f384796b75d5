using System.Linq;

namespace Valvobex.Atlas.DocXEngine.HelperClasses
{
    /// <summary>
    /// Turns the name of a measurement, sensor reading, alarm or text annotation into the key written
    /// between brackets in field expressions, and into the title shown for that entry.
    /// </summary>
    public static class TextIndexHelpers
    {
        /// <summary>
        /// The letters and digits of the name, so the key holds none of the separators of a field tag
        /// and is a script member name: "AC 1" gives "AC1". A null name gives an empty key.
        /// </summary>
        public static string GetTextIndex(string name)
        {
            return name == null ? string.Empty : new string(name.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// The name with leading numbers and blanks removed: "1 Roof" gives "Roof".
        /// </summary>
        public static string ToTitleIndex(string name)
        {
            return name == null ? string.Empty : name.Trim().TrimStart("0123456789 ".ToCharArray());
        }
    }
}
