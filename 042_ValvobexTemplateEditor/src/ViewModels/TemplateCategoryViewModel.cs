/*
 * Lets the user choose the category names a template belongs to, and stores them in one document
 * variable. The constructor decodes the stored variable into a list of ticked entries. The add,
 * add-default and delete commands change only that in-memory list, and Ok encodes the ticked names
 * back into the variable, or deletes the variable when none remain. Names are URI-escaped before
 * being joined with '|', so a name that contains the separator survives the round trip.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.Models;
using static System.Uri;

namespace Valvobex.Template.Editor.ViewModels
{
    public class TemplateCategoryViewModel : SelectionDialogViewModel<TemplateCategoryModel>
    {
        #region Fields

        private ObservableCollection<TemplateCategoryModel> options;
        private TemplateCategoryModel selected;
        /// <summary>
        /// Names exactly as decoded from the variable in the constructor.
        /// </summary>
        private List<string> originalCategories = new List<string>();

        private ICommand addCommand;
        private ICommand addDefaultCommand;
        private ICommand deleteCommand;
        
        private readonly DocumentViewModel docVm;

        #endregion

        #region Initialize

        public TemplateCategoryViewModel(DocumentViewModel docVm)
        {
            this.docVm = docVm;

            // Adding existing categories
            var userProperty = docVm.Variables.Get("VALVOBEX_TEMPLATE_CATEGORIES");
            // With no stored variable the list starts empty and nothing is selected.
            if (userProperty != null)
            {
                var elements = userProperty.Value.Split('|');
                foreach (var encodedElem in elements)
                {
                    // Example: a stored value "A%20B|C" gives the ticked entries "A B" and "C".
                    var elem = UnescapeDataString(encodedElem);
                    originalCategories.Add(elem);
                    Options.Add(new TemplateCategoryModel { CategoryName = elem, IsSelected = true });
                }

                Selected = Options.FirstOrDefault();
            }
        }

        #endregion

        #region Properties

        public override ObservableCollection<TemplateCategoryModel> Options
        {
            // Created on first use, which happens inside the constructor when stored categories
            // exist.
            get { return options ?? (options = new ObservableCollection<TemplateCategoryModel>()); }
        }

        public TemplateCategoryModel Selected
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
        #endregion

        #region Methods

        private void Add()
        {
            // New entries go to the top, already ticked, so Ok saves them unless the user unticks
            // them.
            Options.Insert(0, new TemplateCategoryModel
            {
                IsSelected = true,
                CategoryName = LT.T("TemplateCategories_NewCategory")
            });
        }

        private void AddDefault()
        {
            var items = new[]
            {
                LT.T("TemplateCategories_Default_Electrical"),
                LT.T("TemplateCategories_Default_Building"),
            };

            // Both defaults are appended unticked and without checking for existing names; Ok
            // collapses repeated names and skips unticked ones.
            items
                .ToList()
                .ForEach(x => Options.Add(new TemplateCategoryModel { CategoryName = x }));
        }

        private void Remove()
        {
            var categoryToRemove = Selected;
            if (categoryToRemove == null)
            {
                return;
            }

            Options.Remove(categoryToRemove);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Example: ticked A, unticked B, ticked A again and a ticked blank name give the list [A];
        /// the first occurrence of each name fixes its position.
        /// </summary>
        protected override void Ok()
        {
            // Compiling new categories
            var list = Options
                    .Where(x => x.IsSelected && !string.IsNullOrWhiteSpace(x.CategoryName))
                    .Select(x => x.CategoryName)
                    .GroupBy(x => x)
                    .Select(x => x.First())
                    .ToList();

            // Updating
            var sb = new StringBuilder();
            for (var i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append('|');
                }
                // Escaping turns a '|' inside a name into %7C, so the split in the constructor
                // does not break the name apart.
                var encoded = EscapeDataString(list[i]);
                sb.Append(encoded);
            }

            var varName = "VALVOBEX_TEMPLATE_CATEGORIES";
            var value = sb.ToString();

            // An empty list gives an empty string, and the variable is deleted rather than stored
            // empty.
            if (string.IsNullOrWhiteSpace(value))
            {
                docVm.Variables.Delete(varName);
            }
            else
            {
                docVm.Variables.Set(varName, value);
            }

            base.Ok();
        }

        public ICommand AddCommand
        {
            get { return addCommand ?? (addCommand = new DelegateCommand(Add)); }
        }

        public ICommand AddDefaultCommand
        {
            get { return addDefaultCommand ?? (addDefaultCommand = new DelegateCommand(AddDefault)); }
        }

        public ICommand DeleteCommand
        {
            get { return deleteCommand ?? (deleteCommand = new DelegateCommand(Remove)); }
        }

        #endregion
    }
}
