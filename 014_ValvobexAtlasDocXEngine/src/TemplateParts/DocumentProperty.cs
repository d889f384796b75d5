namespace Valvobex.Atlas.DocXEngine.TemplateParts
{
    /// <summary>
    /// Helper class for wrapping document properties.
    /// </summary>
    /// <typeparam name="T">Property type.</typeparam>
    public class DocumentProperty<T>
    {
        /// <summary>
        /// Gets or sets whether this instance has a value.
        /// </summary>
        public bool HasValue { get; set; }

        /// <summary>
        /// Gets or sets the value of type <see cref="T"/>.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Returns an instance of <see cref="DocumentProperty{T}"/> not having a value assigned.
        /// </summary>
        /// <returns>Instance of <see cref="DocumentProperty{T}"/>.</returns>
        public static DocumentProperty<T> NoValue()
        {
            // HasValue is false and Value is default(T), so a value type reads 0 or false here.
            // Check HasValue to tell this apart from a real value.
            return new DocumentProperty<T>();
        }
    }
}
