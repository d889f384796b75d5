/*
 * Edits the key/content text annotations of the image returned by GetImage through an observable
 * list of AnnotationEntry rows. Items is filled from the image's TextAnnotations dictionary on
 * first read. After every key or content edit, add or remove, StoreCurrent clears that dictionary
 * and rebuilds it from the list. Each entry keeps a back-reference to this view model so it can
 * validate its key, mark the image view model as having pending changes, and trigger the store.
 * OpenExternalEditorCommand shows this same view model in a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Controls;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class TextAnnotationsViewModel : RaiseHasChangesViewModel<ThermalImageViewModel, Image.ThermalImageFile>
    {
        public TextAnnotationsViewModel(ThermalImageViewModel thermalImageViewModel)
            : base(thermalImageViewModel)
        { }

        #region Properties

        /// <summary>
        /// One editable row; Release drops its back-reference to the owning view model.
        /// </summary>
        public class AnnotationEntry : Observable
        {
            public AnnotationEntry(TextAnnotationsViewModel annotationsViewModel, string key, string content)
            {
                this.key = key;
                this.content = content;
                this.annotationsViewModel = annotationsViewModel;
            }

            private TextAnnotationsViewModel annotationsViewModel;
            public TextAnnotationsViewModel AnnotationsViewModel => annotationsViewModel;

            private string key;
            public string Key
            {
                get
                {
                    return key;
                }
                // A blank key makes the entry invalid. Otherwise the entry is invalid when the
                // dictionary, which still holds the state from before this edit, has a key that is
                // equal ignoring case. Example: with "Room" stored, typing "room" into a new entry
                // sets IsValid false. Without an image, IsValid is left as it was.
                set
                {
                    if (String.Equals(key, value))
                        return;

                    key = value;
                    if (!String.IsNullOrWhiteSpace(key))
                    {
                        var image = AnnotationsViewModel.GetImage();
                        if (image != null)
                        {
                            IsValid = !image.TextAnnotations.Keys.Any(x => String.Equals(key, x, StringComparison.InvariantCultureIgnoreCase));
                        }
                    }
                    else
                    {
                        IsValid = false;
                    }
                    if (AnnotationsViewModel != null && annotationsViewModel.ImageViewModel != null)
                        annotationsViewModel.ImageViewModel.HasPendingChanges = true;

                    // Rewrites the image's dictionary from all entries on every key change.
                    annotationsViewModel.StoreCurrent();
                    OnPropertyChanged(() => Key);

                }
            }

            private string content;
            public string Content
            {
                get
                {
                    return content;
                }
                set
                {
                    if (String.Equals(content, value))
                        return;

                    content = value;
                    if (AnnotationsViewModel != null && annotationsViewModel.ImageViewModel != null)
                        annotationsViewModel.ImageViewModel.HasPendingChanges = true;

                    annotationsViewModel.StoreCurrent();
                    OnPropertyChanged(() => Content);

                }
            }

            /// <summary>
            /// Starts true, so a new empty entry counts as valid until its key is set; only the Key
            /// setter changes it.
            /// </summary>
            private bool isValid = true;
            public bool IsValid
            {
                get
                {
                    return isValid;
                }
                private set
                {
                    if (isValid == value)
                        return;

                    isValid = value;
                    OnPropertyChanged(() => IsValid);
                }
            }

            internal void Release()
            {
                if (annotationsViewModel != null)
                {
                    annotationsViewModel = null;
                }
            }
        }

        private ObservableCollection<AnnotationEntry> items;
        /// <summary>
        /// Built once from a copy of the dictionary's pairs; later changes made directly to the
        /// dictionary are not picked up.
        /// </summary>
        public ObservableCollection<AnnotationEntry> Items
        {
            get
            {
                if (items == null)
                {
                    items = new ObservableCollection<AnnotationEntry>();

                    var image = GetImage();
                    if (image != null)
                    {
                        foreach (var t in image.TextAnnotations.ToList())
                        {
                            var entry = new AnnotationEntry(this, t.Key, t.Value);
                            items.Add(entry);
                        }
                    }
                }
                return items;
            }
        }

        private AnnotationEntry selected;
        public AnnotationEntry Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected == value)
                    return;

                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// The new entry has an empty key, so StoreCurrent skips it and the dictionary does not
        /// change until a key is typed.
        /// </summary>
        private void Add()
        {
            Items.Add(new AnnotationEntry(this, "", ""));
            if (ImageViewModel != null)
                ImageViewModel.HasPendingChanges = true;

            StoreCurrent();
        }

        /// <summary>
        /// Clears the dictionary and adds the entries in list order. Blank keys are skipped.
        /// Duplicates are detected by their trimmed lower-case form, and the first entry wins, but
        /// the stored key is the entry's unchanged Key. Example: " Room", "room", "Wall" stores "
        /// Room" and "Wall" and skips "room".
        /// </summary>
        internal void StoreCurrent()
        {
            var image = GetImage();
            if (image != null)
            {
                var dict = image.TextAnnotations;
                dict.Clear();

                var seed = new List<String>();

                for (var i = 0; i < Items.Count; i++)
                {
                    var entry = Items[i];
                    if (String.IsNullOrWhiteSpace(entry.Key))
                        continue;
                    var k = entry.Key.ToLowerInvariant().Trim();
                    if (seed.Contains(k))
                    {
                        continue;
                    }

                    seed.Add(k);
                    dict[entry.Key] = entry.Content;
                }
            }
        }

        #endregion

        #region Commands

        private ICommand addCommand;
        public ICommand AddCommand
        {
            get { return addCommand ?? (addCommand = new DelegateCommand(Add)); }
        }

        private ICommand _openExternalEditorCommand;

        private void OpenExternalEditor()
        {
            // Without a main window to own the dialog, nothing is shown.
            if (Application.Current.MainWindow == null)
                return;

            var dialog = new AtlasDialog(Application.Current.MainWindow)
            {
                Title = LocText.GetString("Editing_Info_TextAnnotations"),
                OkText = LocText.GetString("Common_Close"),
                IsCancelVisible = false,
                Width = 500,
                Height = 500,
                SizeToContent = SizeToContent.Manual,
                DialogContent = new ExternalTextAnnotationEditorControl() { DataContext = this }
            };

            dialog.ShowDialog();
        }

        private void Remove(AnnotationEntry entry)
        {
            Items.Remove(entry);
            // The entry is taken out of the list before StoreCurrent, so its key is no longer
            // written to the dictionary.
            entry.Release();

            if (ImageViewModel != null)
                ImageViewModel.HasPendingChanges = true;

            StoreCurrent();
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get { return removeCommand ?? (removeCommand = new DelegateCommand<AnnotationEntry>(Remove)); }
        }

        public ICommand OpenExternalEditorCommand
        {
            get
            {
                return _openExternalEditorCommand ??
                       (_openExternalEditorCommand =
                           new DelegateCommand(OpenExternalEditor));
            }
        }
        #endregion

        public override void Release()
        {
            // Each entry is released so none keeps the back-reference, then the list is emptied
            // before the base release.
            foreach (var item in Items)
            {
                item.Release();
            }
            Items.Clear();
            base.Release();
        }
    }
}
