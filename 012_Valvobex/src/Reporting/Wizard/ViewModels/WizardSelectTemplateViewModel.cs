/*
 * Keeps a template picker in step with the .dotx files in the configured templates folder and with
 * their stored previews. FindAll scans the folder under an inter-process mutex. It hands each
 * still-valid preview to a callback and collects the paths that need generating. UpdateIfRequired
 * feeds those callbacks into the UI collection, asks the preview generator to build what is
 * missing or falls back to dummies, and then calls itself again with requirePreviews false.
 * UpdatePreviews and wizard setting changes run this on a background thread and then restore a
 * selection. Ok and Cancel detach from the wizard, and Ok also saves the chosen category and
 * template path into the template settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels;

namespace Valvobex.Reporting.Wizard.ViewModels
{
    public class WizardSelectTemplateViewModel : SelectTemplateViewModel
    {
        #region Variables

        /// <summary>
        /// May be null: every use is guarded, and the same instance is unsubscribed in
        /// UnassignEvents.
        /// </summary>
        private StateWizardViewModel wizard;

        #endregion

        /// <summary>
        /// The handler stays attached from construction until Ok or Cancel calls UnassignEvents, so
        /// each SettingsUpdated raised in between triggers a full rebuild.
        /// </summary>
        public WizardSelectTemplateViewModel(StateWizardViewModel wizardVm = null)
        {
            wizard = wizardVm;
            if (wizard != null)
            {
                wizard.SettingsUpdated += OnWizardSettingsUpdated;
            }
        }

        private void UnassignEvents()
        {
            if (wizard != null)
            {
                wizard.SettingsUpdated -= OnWizardSettingsUpdated;
            }
        }

        /// <summary>
        /// The category name and template path are captured before the rebuild because
        /// UpdateIfRequired can clear TemplateCategories when discovery fails. Both are then looked
        /// up again with a case-insensitive match, and the restore is skipped unless both are
        /// non-blank.
        /// </summary>
        private void OnWizardSettingsUpdated(object sender, EventArgs e)
        {
            Run.Background(() =>
            {
                // Remember selected template
                //
                string selectedCategoryName = null;
                string selectedTemplatePath = null;
                if (SelectedCategory != null)
                {
                    selectedCategoryName = SelectedCategory.Category;
                    if (SelectedCategory.Selected != null)
                    {
                        selectedTemplatePath = SelectedCategory.Selected.DocumentPath;
                    }
                }

                UpdateIfRequired(requirePreviews: true);

                Run.Dispatched(() =>
                {
                    if (!string.IsNullOrWhiteSpace(selectedCategoryName) && !string.IsNullOrWhiteSpace(selectedTemplatePath))
                    {
                        // Restore selected template
                        //
                        var category = TemplateCategories.Where(x => string.Compare(x.Category, selectedCategoryName, StringComparison.InvariantCultureIgnoreCase) == 0).FirstOrDefault();
                        // If the remembered category no longer exists, SelectedCategory becomes
                        // null, so the selection is cleared rather than kept.
                        SelectedCategory = category;
                        if (SelectedCategory != null)
                            SelectedCategory.Selected = SelectedCategory.Previews.Where(x => string.Compare(x.DocumentPath, selectedTemplatePath, StringComparison.InvariantCultureIgnoreCase) == 0).FirstOrDefault();
                    }
                });
            });
        }

        #region Public Members

        public StateWizardViewModel Wizard
        {
            get => wizard;
        }

        private void UpdateIfRequired(bool requirePreviews = true)
        {
            // Add all available
            //

            int count = 0;
            List<string> previewsToGenerate = new List<string>();
            // FindAll invokes this callback for each preview it accepts. The preview is counted,
            // then synced into the collection and refreshed through Run.BlockingDispatched. The
            // final count decides below whether generation is needed.
            bool isSuccess = FindAll(previewsToGenerate, requirePreviews, preview =>
            {
                // A preview already exists
                //
                Interlocked.Increment(ref count);
                Run.BlockingDispatched(() =>
                {
                    // Add into the collection
                    //
                    SyncOne(preview);

                    // Update
                    //
                    UpdateAllSomePreviews();
                });
            });
            // FindAll returns false only for a missing folder or a folder without .dotx files. In
            // that case the visible categories are emptied and no generation is tried.
            if (!isSuccess)
            {
                Log.Message("WizardTemplates: no templates or failed to discover them");
                Run.Dispatched(() =>
                {
                    TemplateCategories.Clear();
                });
                return;
            }

            ClearObsoletePreviews();
            // Generation runs when previews are required but none was ready, or when any path was
            // queued. For example, with three templates of which one is queued, count is 2 and
            // Count is 1, so generation runs.
            Log.Message($"WizardTemplates: requirePreviews: {requirePreviews}, Found templates: {count}, previewsToGenerate.Count: {previewsToGenerate.Count}");
            //
            if ((requirePreviews && count == 0) || previewsToGenerate.Count > 0)
            {
                // Generate what's missing
                //
                var isAvailable = PreviewHelpers.Generator.IsAvailable;
                // A null IsAvailable means availability was not determined, and it is treated as
                // active so that Update is attempted. An explicit false skips Update.
                bool isOfficeAddinActive = isAvailable.HasValue ? isAvailable.Value : true; // true by default
                Log.Message($"WizardTemplates: WordAddin checked: {isAvailable.HasValue}, is active: {isAvailable.HasValue && isAvailable.Value}");
                // Short-circuits: Update is only called when the add-in is considered active.
                bool isInitiated = isOfficeAddinActive && PreviewHelpers.Generator.Update();
                //
                if (!isInitiated)
                {
                    // The following call passes requirePreviews false. FindAll then accepts any
                    // stored preview whose template is unchanged, even if its page or XPS files
                    // are missing. It queues only files with no stored preview or a changed hash,
                    // and the method repeats while any remain queued.
                    PreviewHelpers.FindOrCreateAllDummies(null);
                }

                // N.B., re-run to check for remaining previews...
                //
                UpdateIfRequired(requirePreviews: false);
            }
        }

        /// <summary>
        /// IsUpdatingPreviews makes overlapping calls return at once. It is reset on the dispatcher
        /// only after the rebuild and the selection restore finish.
        /// </summary>
        public override void UpdatePreviews()
        {
            if (IsUpdatingPreviews)
                return;
            IsUpdatingPreviews = true;

            Log.Message($"WizardTemplates: Updating previews...");

            Run.Background(() =>
            {
                UpdateIfRequired(requirePreviews: true);

                // Restores the category and template that Ok last stored, matching names
                // case-insensitively. If the stored path matches no preview, the category is still
                // selected and keeps its current Selected item.
                var templateSettings = TemplateSettings.GetCurrent();
                if (templateSettings != null &&
                    !string.IsNullOrWhiteSpace(templateSettings.LastTemplateCategory))
                {
                    var category = TemplateCategories.Where(c => string.Compare(templateSettings.LastTemplateCategory, c.Category, StringComparison.InvariantCultureIgnoreCase) == 0).FirstOrDefault();
                    if (category != null)
                    {
                        SelectedCategory = category;

                        var preview = category.Previews.Where(p => string.Compare(templateSettings.LastTemplateFilePath, p.DocumentPath, StringComparison.InvariantCultureIgnoreCase) == 0).FirstOrDefault();
                        if (preview != null)
                            category.Selected = preview;
                    }
                }
                Run.Dispatched(() =>
                {
                    Log.Message($"WizardTemplates: Done updating previews.");
                    IsUpdatingPreviews = false;
                });
            });
        }

        /// <summary>
        /// Returns false if it fails to initiate the operation
        /// </summary>
        /// <param name="previewsToGenerate"></param>
        /// <param name="requirePreviews"></param>
        /// <param name="onOneReady"></param>
        /// <returns></returns>
        public static bool FindAll(List<string> previewsToGenerate, bool requirePreviews, Action<DocumentPreviewModel> onOneReady = null)
        {
            // Since multiple processes can use this at the same time (e.g. MSTest threads), we must lock here.
            // No correlation to Office documents, this is only related to our process logic.
            //
            using (var mutex = new InterProcessMutexLock("VALVOBEX_TemplatePreviewMutex"))
            {
                // Get all templates
                //
                var templateSettings = TemplateSettings.GetCurrent();
                // The lookup is not recursive: only .dotx files directly inside this folder are
                // considered.
                string templatesDirPath = templateSettings.TemplatesPath;
                if (!Directory.Exists(templatesDirPath))
                {
                    Log.Message($"WizardTemplates: The templates directory does not exist! (Path: '{templatesDirPath}')");
                    return false;
                }
                var filePaths = Directory.EnumerateFiles(templatesDirPath, "*.dotx").ToList();
                if (filePaths.Count == 0)
                {
                    Log.Message($"WizardTemplates: No templates found in the templates directory! (Path: '{templatesDirPath}')");
                    return false;
                }

                // Compare with already generated previews
                //
                foreach (var filePath in filePaths)
                {
                    var info = new FileInfo(filePath);
                    if (!info.Exists)
                        continue;
                    // Names starting with "~$" are the owner files Word creates next to an open
                    // document, so they are not treated as templates.
                    if (info.Name.StartsWith("~$"))
                        continue;

                    // Uses exact, case-sensitive path equality, unlike the case-insensitive
                    // matching used when restoring a selection.
                    var preview = templateSettings.TemplatePreviews.Where(x => x.DocumentPath == filePath).FirstOrDefault();

                    if (preview == null)
                    {
                        // Generate one later
                        //
                        Log.Message($"WizardTemplates: Adding '{Path.GetFileName(filePath)}' to previews to be generated");
                        // Each file ends in one of three ways. With no stored preview, it is
                        // queued. A stored preview is checked for changes below when
                        // requirePreviews is false or all its page files and its XPS file exist.
                        // Any other stored preview is queued.
                        previewsToGenerate.Add(filePath);
                    }
                    else if (!requirePreviews || preview.IsPreviewGenerated && preview.PagePaths.All(x => File.Exists(x.Path)) && File.Exists(preview.XpsPath))
                    {
                        // Was otherwise already generated
                        //
                        bool isSuccess = true;

                        // Check modification
                        //
                        if (preview.LastPreviewTime < info.LastWriteTimeUtc)
                        {
                            // The change may be on network or intra-process, so compare the content hash
                            //
                            Log.Message($"WizardTemplates: Template '{Path.GetFileName(preview.DocumentPath)}' has write time: {info.LastWriteTimeUtc}, last preview time: {preview.LastPreviewTime}");
                            // A write time later than LastPreviewTime alone does not invalidate
                            // the preview; only a differing content hash does. A template that is
                            // touched but unchanged, or that is locked so its hash cannot be read,
                            // keeps its preview.
                            if (!IOHelpers.IsFileLocked(preview.DocumentPath, onlyReading: true))
                            {
                                string newHash = IOHelpers.CalculateHash(preview.DocumentPath);
                                if (!string.Equals(newHash, preview.DocumentHash))
                                {
                                    Log.Message($"WizardTemplates: Template '{Path.GetFileName(preview.DocumentPath)}' hash is different from the previous one.");
                                    isSuccess = false;
                                }
                            }
                            else
                            {
                                Log.Message($"WizardTemplates: Template '{Path.GetFileName(preview.DocumentPath)}' is locked (cannot be accessed), cannot check hash");
                            }
                        }

                        // Check for availability
                        //
                        if (isSuccess)
                        {
                            // Unchanged previews go straight to the callback. Changed ones are
                            // queued for regeneration unless the generator has explicitly reported
                            // itself unavailable.
                            if (onOneReady != null)
                                onOneReady(preview);
                        }
                        else
                        {
                            // Re-generate previously created
                            //
                            if (PreviewHelpers.Generator.IsAvailable != null && !PreviewHelpers.Generator.IsAvailable.Value)
                            {
                                // With IsAvailable false, the changed preview is still passed to
                                // the callback instead of being queued. A null or true value
                                // queues it.
                                Log.Message($"WizardTemplates: WordAddin not detected, skipping template '{Path.GetFileName(filePath)}' preview generation");

                                // The call will update the preview with word/not
                                //
                                if (onOneReady != null)
                                    onOneReady(preview);
                            }
                            else
                            {
                                // Will generate, we don't know if Word/Office available
                                //
                                Log.Message($"WizardTemplates: Adding '{Path.GetFileName(filePath)}' to previews to be generated");
                                previewsToGenerate.Add(filePath);
                            }
                        }
                    }
                    else
                    {
                        // Handles also a older version upgrade
                        // Files are missing - re-generate
                        //
                        Log.Message($"WizardTemplates: Adding '{Path.GetFileName(filePath)}' to previews to be generated");
                        // Reached only when requirePreviews is true and the stored preview is not
                        // flagged as generated, or at least one of its page or XPS files is
                        // missing.
                        previewsToGenerate.Add(filePath);
                    }
                }
            }
            return true;
        }

        #endregion

        #region Dialog

        /// <summary>
        /// Detaching first stops settings updates from starting further background rebuilds once
        /// the dialog closes.
        /// </summary>
        protected override void Cancel()
        {
            UnassignEvents();

            base.Cancel();
        }

        protected override void Ok()
        {
            // Read before UnassignEvents and base.Ok run, so the stored category is the one
            // selected when Ok was invoked.
            var selected = SelectedCategory;

            UnassignEvents();

            base.Ok();

            var templateSettings = TemplateSettings.GetCurrent();
            if (templateSettings == null)
                return;
            // Category and template path are stored independently. The settings are persisted with
            // Store only if at least one of them was set; otherwise nothing is written.
            bool hasChanged = false;
            if (selected != null)
            {
                templateSettings.LastTemplateCategory = selected.Category;
                hasChanged = true;
            }
            if (Selected != null)
            {
                templateSettings.LastTemplateFilePath = Selected.DocumentPath;
                hasChanged = true;
            }
            if (!hasChanged)
                return;
            TemplateSettings.Store(templateSettings);
        }

        #endregion
    }
}
