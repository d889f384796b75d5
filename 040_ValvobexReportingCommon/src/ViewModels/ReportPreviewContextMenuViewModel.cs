/*
 * Offers move-up, move-down and remove commands for the report section that holds a given group.
 * Each command forwards to the wizard view model and is disabled when no such section was found.
 */
using System.Linq;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.ViewModels
{
    /// <summary>
    /// Context menu of a report-preview section: move it up or down, or remove it.
    /// </summary>
    public class ReportPreviewContextMenuViewModel : Observable
    {
        private readonly StateWizardViewModel wizardVM;
        private readonly ReportSectionState section;

        public ReportPreviewContextMenuViewModel(StateWizardViewModel wizardVM, GroupState group)
        {
            this.wizardVM = wizardVM;
            // Resolved once. It is null when the wizard has no report or no section contains the
            // group, which disables all three commands.
            section = wizardVM.Report?.Sections.FirstOrDefault(x => x.Groups.Contains(group));
        }

        private ICommand moveUpCommand;
        public ICommand MoveUpCommand
        {
            get
            {
                // section != null is checked first, so First() and Last() only run on a list that
                // holds the section and so is never empty. The first section cannot move up and
                // the last cannot move down.
                return moveUpCommand ?? (moveUpCommand = new DelegateCommand(
                    () => wizardVM.MoveSectionUp(section),
                    () => section != null && wizardVM.Report.Sections.First() != section));
            }
        }

        private ICommand moveDownCommand;
        public ICommand MoveDownCommand
        {
            get
            {
                return moveDownCommand ?? (moveDownCommand = new DelegateCommand(
                    () => wizardVM.MoveSectionDown(section),
                    () => section != null && wizardVM.Report.Sections.Last() != section));
            }
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new DelegateCommand(
                    () => wizardVM.RemoveSection(section),
                    () => section != null));
            }
        }
    }
}
