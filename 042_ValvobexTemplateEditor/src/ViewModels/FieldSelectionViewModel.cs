/*
 * Lists the plain, single-valued properties of ProxyType that a template can insert as fields,
 * found by reflection, and tracks which one is chosen. A property qualifies when it is not hidden
 * from the editor and has a LabelAttribute without a plural label, which is the opposite test to
 * the one CollectionSelectionViewModel uses. The list is built on the first read of Options and
 * then cached, so ProxyType has to be set before that. CollectionSelectionViewModel does this in
 * its initializer for element types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Template.Editor.Models;

namespace Valvobex.Template.Editor.ViewModels
{
    public class FieldSelectionViewModel : SelectionDialogViewModel<FieldSelectionModel>
    {
        private ObservableCollection<FieldSelectionModel> options;
        private FieldSelectionModel selected;

        public FieldSelectionViewModel()
        {
            ProxyType = typeof(IR);
        }

        public Type ProxyType { get; set; }

        public override ObservableCollection<FieldSelectionModel> Options
        {
            get
            {
                if (options == null)
                {
                    var allModels = new List<FieldSelectionModel>();

                    foreach (PropertyInfo x in ProxyType.GetProperties())
                    {
                        HideInEditorAttribute hideAttribute = x.GetCustomAttribute<HideInEditorAttribute>(true);
                        if (hideAttribute != null)
                        {
                            continue;
                        }
                        var propertyLabelAttribute = x.GetCustomAttributes(true).Where(x3 => x3 is LabelAttribute).FirstOrDefault() as LabelAttribute;
                        if (propertyLabelAttribute == null || propertyLabelAttribute.HasPluralLabel)
                        {
                            continue;
                        }
                        // Expression holds the bare property name. Title holds the singular label,
                        // which is also the sort key.
                        allModels.Add(new FieldSelectionModel
                        {
                            Property = x,
                            Expression = x.Name,
                            Title = propertyLabelAttribute.SingularLabel
                        });
                    }

                    options = allModels.OrderBy(x => x.Title).ToObservable();
                }
                return options;
            }
        }

        public FieldSelectionModel Selected
        {
            // Defaults to the first option in title order. It is null when no property qualifies.
            get { return selected ?? (selected = Options.FirstOrDefault()); }
            set
            {
                // Null and the same reference are both ignored, so the choice is never cleared and
                // no redundant change event is raised.
                if (selected == value || value == null)
                {
                    return;
                }
                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }
    }
}
