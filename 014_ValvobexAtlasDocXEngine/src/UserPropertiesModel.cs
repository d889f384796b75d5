/*
 * Holds an observable list of user properties and one tracked selection. MergeProperties copies
 * incoming properties into the list as clones. It either appends all of them or matches each by
 * label, ignoring case under the current culture, and then updates only Content on a match. The
 * Selected setter clears IsSelected on the old item before setting it on the new one. UserProperty
 * raises change notifications only when a value actually changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.DocXEngine
{
    /// <summary>
    /// Represents a custom property according to <see cref="IDocAnalysis.GetUserProperties"/>.
    /// </summary>
    public class UserPropertiesModel : Observable
    {
        /// <summary>
        /// Created on first access, so Properties is never null.
        /// </summary>
        private ObservableCollection<UserProperty> properties;
        public ObservableCollection<UserProperty> Properties
        {
            get { return properties ?? (properties = new ObservableCollection<UserProperty>()); }
        }

        public void MergeProperties(List<UserProperty> list, bool addWithoutChecking = false, bool makeLabelsReadonly = false)
        {
            // No dupes
            foreach (UserProperty prop in list)
            {
                // Without checking, every incoming property is appended, so labels can repeat.
                if (addWithoutChecking)
                {
                    // Cloning keeps the model from sharing instances with the caller's list; Clone
                    // copies IsSelected but not IsDefault.
                    var newProp = prop.CloneTyped();
                    if (makeLabelsReadonly)
                    {
                        newProp.IsDefault = true;
                    }
                    Properties.Add(newProp);
                }
                else
                {
                    // The first existing property with the same label, ignoring case, is used, and
                    // its own label spelling is kept.
                    var existingProp = Properties.Where(x => string.Equals(x.Label, prop.Label, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    if (existingProp == null)
                    {
                        var newProp = prop.CloneTyped();
                        if (makeLabelsReadonly)
                        {
                            newProp.IsDefault = true;
                        }
                        Properties.Add(newProp);
                    }
                    else
                    {
                        // Only Content is taken over. IsDefault is set here but never cleared, so
                        // a property once marked as default stays that way.
                        existingProp.Content = prop.Content;
                        if (makeLabelsReadonly)
                        {
                            existingProp.IsDefault = true;
                        }
                    }
                }
            }
            // User might have changed labels via managed template, having some not present in new template
            // we decided to leave those properties anyway in case user might want to use them in unmanaged templates later
        }

        private UserProperty selected;
        public UserProperty Selected
        {
            get { return selected; }
            set
            {
                // Assigning the same item again raises no notification.
                if (selected == value)
                    return;

                // The previous item is deselected before the new one is flagged, and assigning
                // null clears the selection.
                if (selected != null)
                {
                    selected.IsSelected = false;
                }

                selected = value;

                if (selected != null)
                {
                    selected.IsSelected = true;
                }

                OnPropertyChanged(() => Selected);
            }
        }
    }

    public class UserProperty : Observable, System.ICloneable
    {
        private string label;
        public string Label
        {
            get { return label; }
            set
            {
                if (Equals(label, value))
                    return;

                label = value;
                OnPropertyChanged(() => Label);
            }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set
            {
                if (Equals(content, value))
                    return;

                content = value;
                OnPropertyChanged(() => Content);
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                    return;

                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// IsDefault is not copied, so a clone starts with it false until MergeProperties sets it.
        /// </summary>
        public object Clone()
        {
            return new UserProperty()
            {
                Label = Label,
                Content = Content,
                IsSelected = IsSelected,
            };
        }

        public UserProperty CloneTyped()
        {
            return (UserProperty)Clone();
        }

        private bool isDefault;
        /// <summary>
        /// Excluded from Newtonsoft.Json serialization, so it reads back as false after a round
        /// trip.
        /// </summary>
        [JsonIgnore]
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                if (isDefault == value)
                    return;

                isDefault = value;
                OnPropertyChanged(() => IsDefault);
            }
        }
    }
}
