/*
 * Supplies the context menu commands for one image slot in the report preview and forwards each
 * action to the StateWizardViewModel. Availability depends only on the slot's HasImage: Add is
 * offered for an empty slot, while Edit, Replace and Remove are offered for a filled one.
 */
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Reporting.Common.ViewModels.Report;

namespace Valvobex.Reporting.Common.ViewModels
{
    public class ReportPreviewImageContextMenuViewModel : Observable
    {
        private StateWizardViewModel wizardVM;
        private ReportImageViewModel imageVM;

        public ReportPreviewImageContextMenuViewModel(StateWizardViewModel wizardVM, ReportImageViewModel imageVM = null)
        {
            this.wizardVM = wizardVM;
            // Without an explicit image VM, the wizard's SelectedImageVM is taken once, at
            // construction. Later selection changes do not affect this menu.
            if (imageVM == null)
            {
                imageVM = wizardVM.SelectedImageVM;
            }
            this.imageVM = imageVM;
        }

        private ICommand addImageCommand;
        public ICommand AddImageCommand
        {
            get
            {
                // Can only add an image if no image is present.
                return addImageCommand ?? (addImageCommand = new DelegateCommand(() =>
                {
                    wizardVM.AddOrReplaceReportPreviewImage(imageVM);
                },
                () => !imageVM.HasImage));
            }
        }

        private ICommand editImageCommand;
        public ICommand EditImageCommand
        {
            get
            {
                // Can only edit an existing image.
                return editImageCommand ?? (editImageCommand = new DelegateCommand(() =>
                {
                    wizardVM.EditReportPreviewImage(imageVM);
                },
                () => imageVM.HasImage));
            }
        }

        private ICommand replaceImageCommand;
        public ICommand ReplaceImageCommand
        {
            get
            {
                // Can only replace existing image.
                return replaceImageCommand ?? (replaceImageCommand = new DelegateCommand(() =>
                {
                    wizardVM.AddOrReplaceReportPreviewImage(imageVM);
                },
                () => imageVM.HasImage));
            }
        }

        private ICommand removeImageCommand;
        public ICommand RemoveImageCommand
        {
            get
            {
                // Can only remove an existing image
                return removeImageCommand ?? (removeImageCommand = new DelegateCommand(() =>
                {
                    wizardVM.RemoveReportPreviewImage(imageVM);
                },
                () => imageVM.HasImage));
            }
        }
    }
}
