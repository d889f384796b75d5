/*
 * Exposes the editor ribbon's buttons as ICommand properties that forward to one DocumentViewModel
 * passed in at construction. Each getter builds a DelegateCommand on first read, stores it in a
 * backing field and returns that same instance on later reads, so bindings keep one object. Every
 * command pairs an action, most of them on documentViewModel, with a can-execute predicate built
 * from busy, licence, selection and reporting-mode flags read from documentViewModel and main. The
 * ListenOn chain names the properties whose changes make the command re-query that predicate.
 * Flags left out of the chain are read only when a re-query happens for another reason.
 */
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Reporting.Common.ViewModels.Content;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// Holds only the backing fields and the document reference. Any input to a command's state
    /// lives on documentViewModel, main, StartupFlow or Tests.
    /// </summary>
    public class RibbonViewModel : RibbonViewModelBase
    {
        /// <summary>
        /// Backing fields for the command properties, each null until its getter first runs.
        /// replaceImageCommand is filled by both ImageEditorCommand and EditImageCommand, while
        /// ReplaceImageCommand uses replaceImageCommandMnu.
        /// </summary>
        ICommand insertThermalImageCommand;
        ICommand insertDigitalImageCommand;
        ICommand insertProfileCommand;
        ICommand insertMeasurementsTableCommand;
        ICommand insertParametersTableCommand;
        ICommand insertFieldCommand;
        ICommand insertFieldCustomCommand;
        ICommand insertTextAnnotationsTableCommand;
        ICommand insertGeolocationTableCommand;
        ICommand insertMeterlinksTableCommand;
        ICommand insertFileInfoTableCommand;
        ICommand insertCameraInfoTableCommand;
        ICommand insertFormulasTableCommand;
        ICommand insertNotesTableCommand;
        ICommand updatePageNumbersCommand;
        ICommand insertTableCommand;
        ICommand insertCustomTableCommand;
        ICommand insertEmptyTableCommand;
        ICommand insertSummaryTableCommand;
        ICommand insertReportPropertiesCommand;
        ICommand cleanupCommand;
        ICommand exportReportFlatDocx;
        ICommand exportReportPDFCommand;
        ICommand unitsCommand;
        ICommand editDocPropertiesCommand;
        ICommand editDocVariablesCommand;
        ICommand selectTemplateCategoriesCommand;
        ICommand replaceImageCommand;
        ICommand resizeImageCommand;
        ICommand replaceImageCommandMnu;
        ICommand profileSettingsCommand;
        ICommand deleteImageCommand;
        ICommand startExistingTemplateCommand;

        /// <summary>
        /// Set once in the constructor and never reassigned, so every command built later calls
        /// into this same instance; no null check is made on it.
        /// </summary>
        private DocumentViewModel documentViewModel;

        /// <summary>
        /// Only stores the reference. No command is built here, so the cost and the ListenOn
        /// subscriptions of each command wait until its property is first read.
        /// </summary>
        public RibbonViewModel(DocumentViewModel docVm)
        {
            documentViewModel = docVm;
        }

        /// <summary>
        /// Inserts a thermal image through the standard insert gate shared by most insert commands
        /// below.
        /// </summary>
        public ICommand InsertThermalImageCommand
        {
            get
            {
                // Enabled only when documentViewModel is not busy, main reports a licence, content
                // can be inserted, and a data section is selected or reporting mode is on.
                // Example: IsBusy false, IsLicensed true, CanInsertContent true,
                // IsDataSectionSelected false, IsInReportingMode true gives true; with
                // IsInReportingMode false as well it gives false. All five inputs are in the
                // ListenOn chain, so a change to any of them re-queries the button.
                return insertThermalImageCommand ??
                   (insertThermalImageCommand = new DelegateCommand(() => documentViewModel.InsertThermalImage(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Same gate and listeners as the thermal image command; only the forwarded call differs.
        /// </summary>
        public ICommand InsertDigitalImageCommand
        {
            get
            {
                return insertDigitalImageCommand ??
                   (insertDigitalImageCommand = new DelegateCommand(() => documentViewModel.InsertDigitalImage(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Inserts a profile image under the standard insert gate.
        /// </summary>
        public ICommand InsertProfileCommand
        {
            get
            {
                return insertProfileCommand ??
                   (insertProfileCommand = new DelegateCommand(() => documentViewModel.InsertProfileImage(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsDataSectionSelected).ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// The predefined tables pass a fixed identifier to InsertCustomTable, which picks the
        /// table kind. The literal is passed through unchanged, so editing it here changes what
        /// InsertCustomTable receives, and the compiler does not check it.
        /// </summary>
        public ICommand InsertMeasurementsTableCommand
        {
            get
            {
                return insertMeasurementsTableCommand ??
                   (insertMeasurementsTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_AllMeasurements"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Parameters table, same gate and listeners as the other predefined tables.
        /// </summary>
        public ICommand InsertParametersTableCommand
        {
            get
            {
                return insertParametersTableCommand ??
                   (insertParametersTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_Parameters"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Passes null to InsertCustomField rather than a field identifier.
        /// InsertFieldCustomCommand makes the same call under the same gate but holds a separate
        /// instance.
        /// </summary>
        public ICommand InsertFieldCommand
        {
            get
            {
                return insertFieldCommand ??
                   (insertFieldCommand = new DelegateCommand(() => documentViewModel.InsertCustomField(null),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Identical action and predicate to InsertFieldCommand, cached in its own field, so the
        /// two buttons never share a command object.
        /// </summary>
        public ICommand InsertFieldCustomCommand
        {
            get
            {
                return insertFieldCustomCommand ??
                   (insertFieldCustomCommand = new DelegateCommand(() => documentViewModel.InsertCustomField(null),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Text annotations table under the standard insert gate.
        /// </summary>
        public ICommand InsertTextAnnotationsTableCommand
        {
            get
            {
                return insertTextAnnotationsTableCommand ??
                   (insertTextAnnotationsTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_TextAnnotations"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Geolocation table under the standard insert gate.
        /// </summary>
        public ICommand InsertGeolocationTableCommand
        {
            get
            {
                return insertGeolocationTableCommand ??
                   (insertGeolocationTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_Geolocation"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Meterlinks table under the standard insert gate.
        /// </summary>
        public ICommand InsertMeterlinksTableCommand
        {
            get
            {
                return insertMeterlinksTableCommand ??
                   (insertMeterlinksTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_Meterlinks"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// File info table under the standard insert gate.
        /// </summary>
        public ICommand InsertFileInfoTableCommand
        {
            get
            {
                return insertFileInfoTableCommand ??
                   (insertFileInfoTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_FileInfo"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Camera info table under the standard insert gate.
        /// </summary>
        public ICommand InsertCameraInfoTableCommand
        {
            get
            {
                return insertCameraInfoTableCommand ??
                   (insertCameraInfoTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_CameraInfo"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// The identifier comes from ContentTablesFactory.FormulasIdentifier instead of a literal,
        /// so it follows that constant if it is changed there.
        /// </summary>
        public ICommand InsertFormulasTableCommand
        {
            get
            {
                return insertFormulasTableCommand ??
                   (insertFormulasTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable(ContentTablesFactory.FormulasIdentifier),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Notes table under the standard insert gate.
        /// </summary>
        public ICommand InsertNotesTableCommand
        {
            get
            {
                return insertNotesTableCommand ??
                   (insertNotesTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable("Predefined_Notes"),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Gated only on documentViewModel not being busy and main being licensed. Selection,
        /// CanInsertContent and reporting mode are ignored, so page numbers can be updated wherever
        /// the cursor is.
        /// </summary>
        public ICommand UpdatePageNumbersCommand
        {
            get
            {
                return updatePageNumbersCommand ??
                   (updatePageNumbersCommand = new DelegateCommand(() => documentViewModel.UpdatePageNumbers(),
                        () => !documentViewModel.IsBusy && main.IsLicensed)
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                        );
            }
        }

        /// <summary>
        /// Passes null to InsertCustomTable instead of a predefined identifier.
        /// InsertCustomTableCommand below does the same with its own cached instance.
        /// </summary>
        public ICommand InsertTableCommand
        {
            get
            {
                return insertTableCommand ??
                   (insertTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable(null),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Same call, gate and listeners as InsertTableCommand, kept in a separate field.
        /// </summary>
        public ICommand InsertCustomTableCommand
        {
            get
            {
                return insertCustomTableCommand ??
                   (insertCustomTableCommand = new DelegateCommand(() => documentViewModel.InsertCustomTable(null),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// Calls InsertEmptyTable rather than InsertCustomTable, under the standard insert gate.
        /// </summary>
        public ICommand InsertEmptyTableCommand
        {
            get
            {
                return insertEmptyTableCommand ??
                    (insertEmptyTableCommand = new DelegateCommand(() => documentViewModel.InsertEmptyTable(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// The section test is inverted relative to the other inserts, so a summary goes outside a
        /// data section. Example, with not busy, licensed and able to insert: data section selected
        /// and not reporting gives false; not selected gives true; selected while reporting gives
        /// true.
        /// </summary>
        public ICommand InsertSummaryTableCommand
        {
            get
            {
                return insertSummaryTableCommand ??
                    (insertSummaryTableCommand = new DelegateCommand(() => documentViewModel.InsertSummary(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.CanInsertContent && (!documentViewModel.IsDataSectionSelected || documentViewModel.IsInReportingMode))
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.CanInsertContent).ListenOn(documentViewModel, x => x.IsInReportingMode)
                             .ListenOn(documentViewModel, x => x.IsDataSectionSelected)
                        );
            }
        }

        /// <summary>
        /// The only insert command without a licence check or a section and reporting test. It is
        /// enabled whenever documentViewModel is not busy and CanInsertContent is true, and listens
        /// on just those two.
        /// </summary>
        public ICommand InsertReportPropertiesCommand
        {
            get
            {
                return insertReportPropertiesCommand ??
                   (insertReportPropertiesCommand = new DelegateCommand(() => documentViewModel.InsertReportProperties(),
                        () => !documentViewModel.IsBusy && documentViewModel.CanInsertContent)
                            .ListenOn(documentViewModel, x => x.IsBusy)
                            .ListenOn(documentViewModel, x => x.CanInsertContent)
                        );
            }
        }

        /// <summary>
        /// Cleanup is gated on busy and licence only, with no dependence on selection or mode.
        /// </summary>
        public ICommand CleanupCommand
        {
            get
            {
                return cleanupCommand ??
                   (cleanupCommand = new DelegateCommand(() => documentViewModel.CleanUp(),
                        () => !documentViewModel.IsBusy && main.IsLicensed)
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                        );
            }
        }

        /// <summary>
        /// Returns the flat DOCX export command itself, not a new one. Both properties therefore
        /// share one instance, one predicate and one enabled state.
        /// </summary>
        public ICommand ExportReportCommand
        {
            get
            {
                return ExportReportFlatDocxCommand;
            }
        }

        /// <summary>
        /// Export is available only in reporting mode, besides not busy and licensed. Leaving
        /// reporting mode re-queries it through the IsInReportingMode listener.
        /// </summary>
        public ICommand ExportReportFlatDocxCommand
        {
            get
            {
                return exportReportFlatDocx ?? (
                    exportReportFlatDocx = new DelegateCommand(() => documentViewModel.ExportReportToFlatDocx(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.IsInReportingMode)
                    );
            }
        }

        /// <summary>
        /// PDF export uses the same gate and listeners as the flat DOCX export and differs only in
        /// the forwarded call.
        /// </summary>
        public ICommand ExportReportPDFCommand
        {
            get
            {
                return exportReportPDFCommand ?? (
                    exportReportPDFCommand = new DelegateCommand(() => documentViewModel.ExportReportToPDF(),
                        () => !documentViewModel.IsBusy && main.IsLicensed && documentViewModel.IsInReportingMode)
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            .ListenOn(documentViewModel, x => x.IsInReportingMode)
                    );
            }
        }

        /// <summary>
        /// Unit change is gated on busy and licence only.
        /// </summary>
        public ICommand UnitsCommand
        {
            get
            {
                return unitsCommand ??
                   (unitsCommand = new DelegateCommand(() => documentViewModel.ChangeUnits(),
                        () => !documentViewModel.IsBusy && main.IsLicensed)
                            .ListenOn(documentViewModel, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                        );
            }
        }

        /// <summary>
        /// Tests from the smarteditordevtools
        /// </summary>
        public ICommand EditDocPropertiesCommand
        {
            // Runs Tests.EditDocProperties and is gated on main.IsBusy, not
            // documentViewModel.IsBusy, and on StartupFlow.IsDeveloperMode. There is no licence
            // check. Only main.IsBusy is listened on, so the developer-mode flag is read at each
            // re-query but never triggers one.
            get
            {
                return editDocPropertiesCommand ?? (editDocPropertiesCommand = new DelegateCommand(() => Tests.EditDocProperties(),
                         () => !main.IsBusy && StartupFlow.IsDeveloperMode)
                            .ListenOn(main, x => x.IsBusy)
                            );
            }
        }

        /// <summary>
        /// Same gate and listener as EditDocPropertiesCommand, forwarding to
        /// Tests.EditDocVariables.
        /// </summary>
        public ICommand EditDocVariablesCommand
        {
            get
            {
                return editDocVariablesCommand ?? (editDocVariablesCommand = new DelegateCommand(() => Tests.EditDocVariables(),
                         () => !main.IsBusy && StartupFlow.IsDeveloperMode)
                            .ListenOn(main, x => x.IsBusy)
                            );
            }
        }

        /// <summary>
        /// Enabled only outside reporting mode, the reverse of the export commands. When the other
        /// conditions hold, switching modes turns this button off exactly when exports turn on, and
        /// back.
        /// </summary>
        public ICommand SelectTemplateCategoriesCommand
        {
            get
            {
                return selectTemplateCategoriesCommand ?? (selectTemplateCategoriesCommand = new DelegateCommand(() => documentViewModel.SelectTemplateCategories(),
                         () => !main.IsBusy && main.IsLicensed && !documentViewModel.IsInReportingMode)
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsInReportingMode).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Requires the cached IsValvobexPictureSelected flag alone, without the slow fallback. It
        /// writes the replaceImageCommand field shared with EditImageCommand, so whichever getter
        /// runs first fixes the predicate both properties return.
        /// </summary>
        public ICommand ImageEditorCommand
        {
            get
            {
                return replaceImageCommand ?? (replaceImageCommand = new DelegateCommand(() => documentViewModel.EditImage(null),
                         () => !main.IsBusy && main.IsLicensed && documentViewModel.IsValvobexPictureSelected)
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsValvobexPictureSelected).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Calls UpdateResize(true) once a picture is detected, by the cached flag or by the slow
        /// check.
        /// </summary>
        public ICommand ResizeImageCommand
        {
            get
            {
                // The cheap IsValvobexPictureSelected flag is checked first, and
                // IsValvobexPictureSelectedSlow runs only when it is false, because ||
                // short-circuits. Only the flag is listened on, so a change seen only by the slow
                // check shows up at the next re-query that the flag or another listened property
                // triggers.
                return resizeImageCommand ?? (resizeImageCommand = new DelegateCommand(() => documentViewModel.UpdateResize(true),
                         () => !main.IsBusy && main.IsLicensed && (documentViewModel.IsValvobexPictureSelected || documentViewModel.IsValvobexPictureSelectedSlow()))
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsValvobexPictureSelected).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Cached in replaceImageCommandMnu, separate from replaceImageCommand, and calls
        /// ReplaceImage(null). Its gate matches the resize command, including the slow fallback.
        /// </summary>
        public ICommand ReplaceImageCommand
        {
            get
            {
                return replaceImageCommandMnu ?? (replaceImageCommandMnu = new DelegateCommand(() => documentViewModel.ReplaceImage(null),
                         () => !main.IsBusy && main.IsLicensed && (documentViewModel.IsValvobexPictureSelected || documentViewModel.IsValvobexPictureSelectedSlow()))
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsValvobexPictureSelected).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Needs a detected picture and IsProfileSelected. Because &amp;&amp; runs left to right,
        /// the slow check still runs when IsProfileSelected is false and the cached flag is false.
        /// IsProfileSelected is listened on as well, so toggling it re-queries the button.
        /// </summary>
        public ICommand ProfileSettingsCommand
        {
            get
            {
                return profileSettingsCommand ?? (profileSettingsCommand = new DelegateCommand(() => documentViewModel.OpenProfileSettings(),
                         () => !main.IsBusy && main.IsLicensed && (documentViewModel.IsValvobexPictureSelected || documentViewModel.IsValvobexPictureSelectedSlow()) && documentViewModel.IsProfileSelected)
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsValvobexPictureSelected).ListenOn(documentViewModel, x => x.IsProfileSelected).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Shares replaceImageCommand with ImageEditorCommand. If ImageEditorCommand was read
        /// first, this getter returns that instance, whose predicate has no slow fallback. If this
        /// one runs first, both get the fallback version.
        /// </summary>
        public ICommand EditImageCommand
        {
            get
            {
                return replaceImageCommand ?? (replaceImageCommand = new DelegateCommand(() => documentViewModel.EditImage(null),
                         () => !main.IsBusy && main.IsLicensed && (documentViewModel.IsValvobexPictureSelected || documentViewModel.IsValvobexPictureSelectedSlow()))
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsValvobexPictureSelected).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Calls DeleteImage(null) under the same picture gate and listeners as replace and resize.
        /// </summary>
        public ICommand DeleteImageCommand
        {
            get
            {
                return deleteImageCommand ?? (deleteImageCommand = new DelegateCommand(() => documentViewModel.DeleteImage(null),
                         () => !main.IsBusy && main.IsLicensed && (documentViewModel.IsValvobexPictureSelected || documentViewModel.IsValvobexPictureSelectedSlow()))
                            .ListenOn(main, x => x.IsBusy).ListenOn(documentViewModel, x => x.IsValvobexPictureSelected).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }

        /// <summary>
        /// Gated on main.IsBusy and licence only, so it does not consult any document state. It
        /// stays available even when documentViewModel reports busy.
        /// </summary>
        public ICommand StartExistingTemplateCommand
        {
            get
            {
                return startExistingTemplateCommand ?? (startExistingTemplateCommand = new DelegateCommand(() => documentViewModel.ChooseExistingTemplate(),
                         () => !main.IsBusy && main.IsLicensed)
                            .ListenOn(main, x => x.IsBusy).ListenOn(main, x => x.IsLicensed)
                            );
            }
        }
    }
}
