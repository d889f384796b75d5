/*
 * Holds the saved state of a report built from a template: its name, template file, user
 * properties and an ordered list of report sections, each holding groups of images. Image groups
 * passed to AddImageGroup are queued and placed strictly by their Order, starting at 1. A group
 * joins the last section when the template's repeatable section still has room, otherwise it opens
 * a new section. The removal methods drop groups and sections left empty, and two of them also
 * delete container files and save in the background. Save writes the whole object as JSON into the
 * package container under ReportFileId, FromContainer reads it back, and ApplyContainer must run
 * before Save or any file removal, because it is the only way Container gets set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    public class ReportState : Observable
    {
        /// <summary>
        /// Fixed id under which Save writes and FromContainer reads the serialized state, so both
        /// must keep using the same value.
        /// </summary>
        public const string ReportFileId = "69F607F5119240E6979410A9B9921D57";

        /// <summary>
        /// The <see cref="ImageState.ImageType"/> names.
        /// </summary>
        public static class ContentParsing
        {
            public const string IR = "IR";
            public const string Photo = "PHOTO";
            public const string Profile = "PROFILE";
        }

        public string Id { get; set; }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                // string.Equals is an ordinal comparison, so names that differ only in case still
                // raise PropertyChanged.
                if (string.Equals(name, value))
                {
                    return;
                }
                name = value;
                OnPropertyChanged(() => Name);
            }
        }

        private DateTime lastChangeUtc = new DateTime(1986, 4, 7);
        public DateTime LastChangeUtc
        {
            get { return lastChangeUtc; }
            set
            {
                if (lastChangeUtc == value)
                {
                    return;
                }
                lastChangeUtc = value;
                OnPropertyChanged(() => LastChangeUtc);
            }
        }

        private FileState templateFile;
        public FileState TemplateFile
        {
            get { return templateFile; }
            set
            {
                if (templateFile == value)
                {
                    return;
                }
                templateFile = value;
                OnPropertyChanged(() => TemplateFile);
            }
        }

        private List<UserProperty> userProperties;
        public List<UserProperty> UserProperties
        {
            // Created on first access, so callers never see null.
            get { return userProperties ?? (userProperties = new List<UserProperty>()); }
        }

        private TemplateAnalysis templateAnalysis;
        private object templateAnalysisLock = new object();

        /// <summary>
        /// Not serialized; after loading, it is rebuilt from TemplateFile on first access.
        /// </summary>
        [JsonIgnore]
        public TemplateAnalysis TemplateAnalysis
        {
            get
            {
                // The lock makes concurrent first readers build and analyse the template only
                // once; later reads return the cached instance until the setter replaces it.
                lock (templateAnalysisLock)
                {
                    if (templateAnalysis == null && TemplateFile != null)
                    {
                        templateAnalysis = new TemplateAnalysis { TemplateFileState = TemplateFile };
                        templateAnalysis.AnalyseTemplate();
                    }
                    return templateAnalysis;
                }
            }
            set
            {
                lock (templateAnalysisLock)
                {
                    templateAnalysis = value;
                }
            }
        }

        /// <summary>
        /// Returns null without a template analysis. With no name, it returns the first repeatable
        /// section whose Name is blank, which may be null even when named sections exist. With a
        /// name, it returns the first exact ordinal match, otherwise the first repeatable section
        /// of any name.
        /// </summary>
        public RepeatableSection GetTemplateDataSection(string desiredName = null)
        {
            if (TemplateAnalysis == null)
            {
                return null;
            }

            var sections = TemplateAnalysis.Sections.OfType<RepeatableSection>().ToList();

            if (string.IsNullOrWhiteSpace(desiredName))
            {
                return sections.Where(x => string.IsNullOrWhiteSpace(x.Name)).FirstOrDefault();
            }

            var forDesiredName = sections.Where(x => string.Equals(x.Name, desiredName)).FirstOrDefault();
            if (forDesiredName != null)
            {
                return forDesiredName;
            }

            forDesiredName = sections.FirstOrDefault();
            return forDesiredName;
        }

        private string selectedDataSectionName;
        public string SelectedDataSectionName
        {
            get
            {
                // Lazily defaults to the unnamed data section without raising PropertyChanged. If
                // that section's Name is null, the field stays null and the lookup repeats on the
                // next get.
                if (selectedDataSectionName == null && TemplateAnalysis != null)
                {
                    var templateDataSection = GetTemplateDataSection(null);
                    if (templateDataSection != null)
                    {
                        selectedDataSectionName = templateDataSection.Name;
                    }
                }

                return selectedDataSectionName;
            }
            set
            {
                if (selectedDataSectionName == value)
                {
                    return;
                }
                selectedDataSectionName = value;
                OnPropertyChanged(() => SelectedDataSectionName);
            }
        }

        private bool autoSelectDataSection;
        public bool AutoSelectDataSection
        {
            get { return autoSelectDataSection; }
            set
            {
                if (autoSelectDataSection == value)
                {
                    return;
                }
                autoSelectDataSection = value;
                OnPropertyChanged(() => AutoSelectDataSection);
            }
        }

        private ObservableCollection<ReportSectionState> sections;
        public ObservableCollection<ReportSectionState> Sections
        {
            // Created on first access, so callers never see null.
            get { return sections ?? (sections = new ObservableCollection<ReportSectionState>()); }
        }

        public void RemoveSection(ReportSectionState sectionState)
        {
            // The file list is collected on the calling thread, before the section leaves
            // Sections; only container deletion and Save run in the background. Null entries are
            // skipped so Container.Remove never receives null.
            var files = sectionState.Groups.SelectMany(group =>
                            group.Images.SelectMany(image =>
                                image.GetFiles(true).Where(file => file != null))).ToList();

            if (Sections.Contains(sectionState))
            {
                Sections.Remove(sectionState);
            }

            Run.Background(() =>
            {
                foreach (var file in files)
                {
                    Container.Remove(file);
                }

                Save();
            });
        }

        /// <summary>
        /// Pass save as false to remove several groups and save once afterwards.
        /// </summary>
        public void RemoveGroup(GroupState groupState, bool save = true)
        {
            var sectionsToRemove = new List<ReportSectionState>();

            // Only the first section containing the group is changed, because of the break; that
            // section is also removed if the group was its last one.
            foreach (var sectionState in Sections)
            {
                if (sectionState.Groups.Contains(groupState))
                {
                    sectionState.Groups.Remove(groupState);

                    if (sectionState.Groups.Count == 0)
                    {
                        sectionsToRemove.Add(sectionState);
                    }
                    break;
                }
            }

            foreach (var remove in sectionsToRemove)
            {
                Sections.Remove(remove);
            }

            var files = groupState.Images
                .SelectMany(x => x.GetFiles(true).Where(f => f != null))
                .ToList();

            // Deleting the files and saving run on a background thread, so the in-memory removal
            // above is already visible when this method returns.
            Run.Background(() =>
            {
                foreach (var file in files)
                {
                    Container.Remove(file);
                }

                if (save)
                {
                    Save();
                }
            });
        }

        /// <summary>
        /// Images are matched by Id rather than by reference, in every group of every section, and
        /// at most the first match per group is removed. Unlike RemoveSection and RemoveGroup, this
        /// deletes no container files and does not save.
        /// </summary>
        public void RemoveImage(ImageState imageState)
        {
            var sectionsToRemove = new List<ReportSectionState>();

            foreach (var sectionState in Sections)
            {
                var groupToRemove = new List<GroupState>();

                foreach (var groupState in sectionState.Groups)
                {
                    var image = groupState.Images.Where(x => x.Id == imageState.Id).FirstOrDefault();
                    if (image != null)
                    {
                        groupState.Images.Remove(image);
                        if (groupState.Images.Count == 0)
                        {
                            groupToRemove.Add(groupState);
                        }
                    }
                }

                foreach (var group in groupToRemove)
                {
                    sectionState.Groups.Remove(group);
                }

                // Any section with no groups left is dropped, including one that was already empty
                // before this call.
                if (sectionState.Groups.Count == 0)
                {
                    sectionsToRemove.Add(sectionState);
                }
            }

            foreach (var remove in sectionsToRemove)
            {
                Sections.Remove(remove);
            }
        }

        /// <summary>
        /// Copies newImage's data into oldImage, so the existing instance stays in the group.
        /// Nothing happens if oldImage is not in the group.
        /// </summary>
        public void ReplaceImage(GroupState group, ImageState oldImage, ImageState newImage)
        {
            if (!group.Images.Contains(oldImage))
            {
                return;
            }

            oldImage.UpdateFrom(newImage);
        }

        /// <summary>
        /// Groups waiting to be placed. They leave this list only when their Order is exactly one
        /// more than the last placed group's Order, or is 1 while Sections is empty.
        /// </summary>
        private List<GroupState> waitingGroupStates = new List<GroupState>();
        private object waitingLocker = new object();

        /// <summary>
        /// Callers already hold waitingLocker; C# locks are re-entrant, so taking it again here is
        /// allowed. Placing a group calls AddImageGroupPriv, which calls back into this method. So
        /// one call drains a whole run: with groups 3, 1 and 2 waiting and no sections, 1, 2 and 3
        /// are placed in turn.
        /// </summary>
        private void ProcessWaitingGroups()
        {
            lock (waitingLocker)
            {
                var lastSection = Sections.LastOrDefault();
                if (lastSection == null)
                {
                    var first = waitingGroupStates.Where(x => x.Order == 1).FirstOrDefault();
                    if (first != null)
                    {
                        waitingGroupStates.Remove(first);
                        AddImageGroupPriv(first);
                    }
                    return;
                }

                var lastGroup = lastSection.Groups.LastOrDefault();
                // The last section has no groups to continue from, so nothing is placed.
                if (lastGroup == null)
                {
                    return;
                }

                var nextGroup = waitingGroupStates.Where(x => x.Order == lastGroup.Order + 1).FirstOrDefault();

                if (nextGroup != null)
                {
                    waitingGroupStates.Remove(nextGroup);
                    LogWaitingGroups();
                    AddImageGroupPriv(nextGroup);
                }
            }
        }

        private void LogWaitingGroups()
        {
            lock (waitingLocker)
            {
                if (waitingGroupStates.Count == 0)
                {
                    return;
                }
                var sb = new StringBuilder();
                foreach (var g in waitingGroupStates.OrderBy(x => x.Order).ToList())
                {
                    sb.Append(g.Order + " ");
                }

                Log.Debug("Waiting groups: " + sb.ToString());
            }
        }

        /// <summary>
        /// A group with no images is logged and not placed in any section.
        /// </summary>
        private void AddImageGroupPriv(GroupState group)
        {
            if (group.Images.Count > 0)
            {
                var section = GetTemplateDataSection(group.DesiredSectionName);

                var sectionName = section == null ? string.Empty : section.Name;
                // Without a matching template section, the lead type falls back to "IR" with a
                // capacity of one. But the section != null test below then fails, so each such
                // group gets its own section with an empty DataSectionName.
                var templateLeadObjType = section == null ? "IR" : section.GetLeadingObjectType();
                var templateLeadObjTypeCount = section == null ? 1 : section.GetAllFields().Where(x => x.ObjectType == templateLeadObjType).Count();
                var imagesLeadObjTypeCount = group.Images.Where(x => x.ImageType == templateLeadObjType).Count();

                var added = false;
                var lastSection = Sections.LastOrDefault();
                if (lastSection != null && string.Equals(lastSection.DataSectionName, sectionName))
                {
                    var imageCount = lastSection.Groups.SelectMany(x => x.Images.Where(i => i.ImageType == templateLeadObjType)).Count();
                    // Remaining room for lead-type images in the last section. Example: the
                    // template section has 2 IR fields and the last section already holds 1 IR
                    // image, so canOccupy is 1. A group with 1 IR image joins it, while a group
                    // with 2 opens a new section.
                    var canOccupy = templateLeadObjTypeCount - imageCount;

                    // The group also needs the last section to hold fewer groups than the template
                    // section defines; otherwise a new section is started.
                    if (imagesLeadObjTypeCount <= canOccupy && section != null && lastSection.Groups.Count < section.Groups.Count)
                    {
                        lastSection.Groups.Add(group);
                        added = true;
                    }
                }

                if (!added)
                {
                    var newSection = new ReportSectionState { DataSectionName = sectionName };
                    newSection.Groups.Add(group);
                    Sections.Add(newSection);
                }

                Log.Debug("Done group: " + group.Order);
            }
            else
            {
                Log.Message("No images in group: " + group.Images.Count.ToString());
            }

            // After each placement, checks whether the group with the next Order is already
            // waiting.
            lock (waitingLocker)
            {
                ProcessWaitingGroups();
            }
        }

        /// <summary>
        /// Groups may arrive in any order and from any thread. Each one is queued, and placement
        /// happens only once the chain of Orders before it is complete.
        /// </summary>
        public void AddImageGroup(GroupState group)
        {
            lock (waitingLocker)
            {
                waitingGroupStates.Add(group);
                ProcessWaitingGroups();
            }
        }

        [JsonIgnore]
        public IPackageContainer Container { get; private set; }

        public void Save(FileStateKind fileStateKind = FileStateKind.Default)
        {
            // Every save uses the same id and timestamps of the current time. Kind is passed
            // through from the caller.
            var fileState = new FileState
            {
                Id = ReportFileId,
                CreationTimeUtc = DateTime.UtcNow,
                LastWriteTimeUtc = DateTime.UtcNow,
                Name = "ReportState.json",
                ParentContainer = Container,
                Path = "Report.json",
                Title = "Report state",
                Kind = fileStateKind,
                FileStateTimeUtc = DateTime.UtcNow
            };
            
            var serializer = JsonHelper.CreateSerializer();

            using (var stream = new MemoryStream())
            using (var writer = new StreamWriter(stream))
            {
                serializer.Serialize(writer, this);
                // Flush pushes the writer's buffered text into the stream; without it the
                // container could receive a truncated or empty document.
                writer.Flush();
                // Rewinds so Container.Write reads the JSON from its first byte.
                stream.Seek(0, SeekOrigin.Begin);
                Container.Write(fileState, stream);
            }
        }

        public static ReportState FromContainer(IPackageContainer container)
        {
            try
            {
                var serializer = JsonHelper.CreateSerializer();
                ReportState reportState = null;
                using (var stream = new MemoryStream())
                {
                    // A null result means the container holds no saved report state, and the
                    // method returns null.
                    var file = container.Read(ReportFileId, stream);
                    if (file == null)
                    {
                        return null;
                    }

                    // The read left the position at the end; rewinding lets the reader see the
                    // content.
                    stream.Seek(0, SeekOrigin.Begin);
                    using (var reader = new StreamReader(stream))
                    {
                        reportState = (ReportState)serializer.Deserialize(reader, typeof(ReportState));
                    }
                }

                if (reportState != null)
                {
                    // The deserialized object has no Container yet, so the container is attached
                    // to it, its template file and its sections before it is returned.
                    reportState.ApplyContainer(container);
                }
                return reportState;
            }
            catch (Exception ex)
            {
                // Read or deserialization failures are logged and end in null, the same result as
                // a missing file, so callers cannot tell the two apart.
                Log.Exception(ex);
            }

            return null;
        }

        public void ApplyContainer(IPackageContainer container)
        {
            Container = container;
            // TemplateFile and every section get the container too, which they need for their
            // files.
            var templateFile = TemplateFile;
            if (templateFile != null)
            {
                templateFile.ParentContainer = container;
            }

            foreach (var section in Sections)
            {
                section.ApplyContainer(container);
            }
        }

        /// <summary>
        /// Searches sections and groups in order and returns the first image with this Id, together
        /// with its group, or null if none has it.
        /// </summary>
        public GroupAndImageState FindImage(string imageId)
        {
            foreach (var s in Sections)
            {
                foreach (var g in s.Groups)
                {
                    var image = g.Images.Where(x => x.Id == imageId).FirstOrDefault();
                    if (image != null)
                    {
                        return new GroupAndImageState
                        {
                            GroupState = g,
                            ImageState = image
                        };
                    }
                }
            }
            return null;
        }
    }
}
