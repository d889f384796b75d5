using System;
using System.Collections.ObjectModel;
using System.Linq;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.Models;
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// The template parts of one document, as the task pane lists them.
    /// </summary>
    public class SectionsViewModel : Observable
    {
        private const string RepeatBeginPrefix = "VALVOBEX_SECTION_REPEAT_BEGIN_";
        private SectionModel selectedSection;

        public SectionsViewModel(DocumentViewModel documentViewModel)
        {
            DocumentViewModel = documentViewModel;
            Sections = new ObservableCollection<SectionModel>();
        }

        public DocumentViewModel DocumentViewModel { get; private set; }
        public ObservableCollection<SectionModel> Sections { get; private set; }

        public SectionModel SelectedSection
        {
            get { return selectedSection; }
            set
            {
                if (selectedSection == value)
                    return;
                selectedSection = value;
                OnPropertyChanged(() => SelectedSection);
            }
        }

        /// <summary>
        /// Reads the parts present in the document from their border controls: the first part, the
        /// data parts (named or not) in document order, and the last part.
        /// </summary>
        public void RecreateSections()
        {
            Sections.Clear();
            var doc = DocumentViewModel.Document.InnerObject;
            var order = 0;

            if (doc.IsSectionPresent(DefinedSections.Starting))
                Sections.Add(new SectionModel(this) { Type = DefinedSections.Starting, Name = string.Empty, Order = order++ });

            var repeatNames = WordControlHelpers.GetAll(DocumentViewModel.DocId)
                .Where(x => x.Tag != null && (x.Tag == RepeatBeginPrefix.TrimEnd('_') || x.Tag.StartsWith(RepeatBeginPrefix)))
                .OrderBy(x => x.Range.Start)
                .Select(x => x.Tag.Length > RepeatBeginPrefix.Length ? x.Tag.Substring(RepeatBeginPrefix.Length) : string.Empty)
                .Distinct()
                .ToList();
            foreach (var name in repeatNames)
                Sections.Add(new SectionModel(this) { Type = DefinedSections.Repeatable, Name = name, Order = order++ });

            if (doc.IsSectionPresent(DefinedSections.Ending))
                Sections.Add(new SectionModel(this) { Type = DefinedSections.Ending, Name = string.Empty, Order = order++ });

            SelectedSection = Sections.FirstOrDefault();
        }

        /// <summary>
        /// True when the id is the tag of a part border of this document's parts.
        /// </summary>
        public bool IsBorder(string id)
        {
            if (string.IsNullOrEmpty(id))
                return false;
            return Sections.Any(x =>
            {
                var borders = TemplateAnalysis.FindSectionBorders(x.Type, x.Name);
                return borders != null && (borders.Item1 == id || borders.Item2 == id);
            });
        }

        /// <summary>
        /// Two data parts swapped places in the list: they swap their order.
        /// </summary>
        public void SectionsReordered(SectionModel moved, SectionModel target)
        {
            var order = moved.Order;
            moved.Order = target.Order;
            target.Order = order;
            var ordered = Sections.OrderBy(x => x.Order).ToList();
            for (var i = 0; i < ordered.Count; i++)
                Sections.Move(Sections.IndexOf(ordered[i]), i);
        }
    }
}
