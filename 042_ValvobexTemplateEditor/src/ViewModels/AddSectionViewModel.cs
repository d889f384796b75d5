/*
 * Backs the dialog for adding a section. It offers the section types still allowed by the sections
 * already in the SectionsViewModel, and exposes the chosen type and the entered name as bindable
 * properties. The option list is built once, on first read, which the constructor triggers to
 * preselect the first option.
 */
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Template.Editor.ViewModels;

namespace Valvobex.Template.Editor.ViewModels
{
    public class AddSectionViewModel : BaseDialogViewModel
    {
        #region Fields

        private string sectionName = string.Empty;

        private SectionsViewModel sectionsVm;

        private SectionTypeModel selected;

        private List<SectionTypeModel> options;

        #endregion

        #region Properties

        public string SectionName
        {
            get { return sectionName; }
            // Both setters raise change notification only when the value differs; Selected
            // compares by reference.
            set
            {
                if (string.Equals(sectionName, value))
                {
                    return;
                }

                sectionName = value;
                OnPropertyChanged(() => SectionName);
            }
        }

        public SectionTypeModel Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                {
                    return;
                }

                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        public List<SectionTypeModel> Options
        {
            get
            {
                // Starting and Ending are offered only while no section of that type exists, and
                // Repeatable always is. For example, with a Starting section already present the
                // list is Repeatable, Ending. The list is cached, so later changes to Sections are
                // not reflected.
                if (options == null)
                {
                    options = new List<SectionTypeModel>();
                    if (!sectionsVm.Sections.Any(x => x.Type == DefinedSections.Starting))
                    {
                        options.Add(new SectionTypeModel
                        {
                            Type = DefinedSections.Starting,
                            Title = LT.T("TemplateParts_Intro_Title")
                        });
                    }

                    options.Add(new SectionTypeModel
                    {
                        Type = DefinedSections.Repeatable,
                        Title = LT.T("TemplateParts_Data_Title")
                    });
                    if (!sectionsVm.Sections.Any(x => x.Type == DefinedSections.Ending))
                    {
                        options.Add(new SectionTypeModel
                        {
                            Type = DefinedSections.Ending,
                            Title = LT.T("TemplateParts_Final_Title")
                        });
                    }
                }

                return options;
            }
        }

        #endregion

        #region  Constructors,Destructors,and Finalizers

        public AddSectionViewModel(SectionsViewModel sectionsVm)
        {
            // sectionsVm must be set before Options is read. Since Repeatable is always offered,
            // First never meets an empty list.
            this.sectionsVm = sectionsVm;
            Selected = Options.First();
        }

        #endregion
    }
}
