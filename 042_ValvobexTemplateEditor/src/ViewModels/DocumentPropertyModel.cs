/*
 * Wraps one custom document property as an editable row. The row is either tied to a live document
 * property through WordProperty or stands alone as a new entry held in the name and content
 * fields. While WordProperty is set, reads and value writes go straight to the document. The first
 * exception from the document is logged, and the row drops its link, falling back to the local
 * fields from then on. IsModified turns true only when Content actually changes, and nothing in
 * this class resets it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// DocumentPropertyModel
    /// </summary>
    public class DocumentPropertyModel : Observable
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                // Rows created with only WordProperty set never fill the name field, so after a
                // failed read this getter returns an empty string.
                if (WordProperty != null)
                {
                    try
                    {
                        return WordProperty.Name;
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e);
                        WordProperty = null;
                        return name;
                    }
                }
                return name;
            }
            set
            {
                if (WordProperty != null)
                {
                    // Changing the name of an existing document variables require changes in the document itself. 
                    // Otherwise prevent changing the name in this dialog, and keep the template data unchanged.
                    Log.Message($"Cannot edit existing property name");
                    return;
                }

                // This is an ordinal comparison, so setting the same text raises no change
                // notification.
                if (string.Equals(name, value))
                {
                    return;
                }

                name = value;

                OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Content
        /// </summary>
        public string Content
        {
            get
            {
                if (WordProperty != null)
                {
                    try
                    {
                        // The value is converted to text, so properties of any type can be shown;
                        // if reading it throws, the row is then detached from the document.
                        return Convert.ToString(WordProperty.Value);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e);
                        WordProperty = null;
                        return content;
                    }
                }
                return content;
            }
            set
            {
                if (WordProperty != null)
                {
                    try
                    {
                        // Writing the same value leaves the document untouched and IsModified
                        // unchanged.
                        if (string.Equals(WordProperty.Value, value))
                        {
                            return;
                        }
                        // The new value goes into the document at once, not when the dialog is
                        // saved.
                        WordProperty.Value = value;
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e);
                        // After a failed write the value is kept locally, and from here on the row
                        // behaves like a new one.
                        WordProperty = null;
                        if (string.Equals(content, value))
                        {
                            return;
                        }
                        content = value;
                    }
                }
                else
                {
                    if (string.Equals(content, value))
                    {
                        return;
                    }
                    content = value;

                }

                // This point is reached only when the value actually changed, on either path.
                IsModified = true;
                OnPropertyChanged(() => Content);
            }
        }

        private string name = string.Empty;

        private string content = string.Empty;

        /// <summary>
        /// WordProperty
        /// </summary>
        public Microsoft.Office.Core.DocumentProperty WordProperty { get; set; }

        /// <summary>
        /// IsModified
        /// </summary>
        public bool IsModified
        {
            get => isModified;
            // Only Content sets this, and only to true.
            private set
            {
                if (isModified == value)
                {
                    return;
                }

                isModified = value;
                OnPropertyChanged(() => IsModified);
            }
        }

        private bool isModified;
    }
}
