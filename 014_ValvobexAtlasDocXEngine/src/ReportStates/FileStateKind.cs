namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    /// <summary>
    /// The numeric values are fixed, and Default is 0 so that an unset field means Default.
    /// </summary>
    public enum FileStateKind
    {
        /// <summary>
        /// Aka null.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Is this FileState part of the template merge
        /// </summary>
        Merge = 1,

        /// <summary>
        /// File is a valie Xml file that can be patched
        /// </summary>
        Xml = 2,

        /// <summary>
        /// File is in memory
        /// </summary>
        Memory = 3,

        /// <summary>
        /// Data written into the package itself
        /// </summary>
        File = 4,

        /// <summary>
        /// Data kept in a pending merge, not yet in the package
        /// </summary>
        Updated = 5,

        /// <summary>
        /// The file is a container
        /// </summary>
        Container = 6,

        /// <summary>
        /// The file holds a proxy
        /// </summary>
        Proxy = 7,
    }
}
