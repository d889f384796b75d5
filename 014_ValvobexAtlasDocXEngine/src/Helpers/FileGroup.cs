using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.ReportStates;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    /// <summary>
    /// Files that go into one report group, in order.
    /// </summary>
    public class FileGroup
    {
        public int Order { get; set; }

        public string GroupId { get; set; }

        /// <summary>
        /// Source paths still to be copied into the container.
        /// </summary>
        public List<string> FilePaths { get; } = new List<string>();

        /// <summary>
        /// Files already in the container.
        /// </summary>
        public List<FileState> Files { get; } = new List<FileState>();

        /// <summary>
        /// Adds a file to the group: copied into the container now, or when the group is added to
        /// the report.
        /// </summary>
        public void AddFile(string sourcePath, IPackageContainer container, bool addToContainerNow)
        {
            if (addToContainerNow && container != null)
            {
                var file = container.Add(sourcePath);
                if (file != null)
                {
                    Files.Add(file);
                }

                return;
            }

            FilePaths.Add(sourcePath);
        }
    }

    /// <summary>
    /// A group of files listed by an external caller.
    /// </summary>
    public class FileGroupExternal
    {
        public List<string> Files { get; set; } = new List<string>();
    }
}
