/*
 * Controls whether the editor's current image may be rotated, and turns it in 90-degree steps. It
 * listens for cropping messages about the editor's image and blocks rotation while cropping is on.
 * Both rotate commands use CanRotate as their can-execute test. A rotation turns the image view
 * model, publishes a RotationMessage and refreshes every preview in the editor. Release drops the
 * messenger subscription and the editor reference.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.Windows.Input;

    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Wpf.Common.Commands;
    using Valvobex.Atlas.Wpf.Common.Extensions;
    using Valvobex.Atlas.Wpf.Common.Messaging;
    using Valvobex.Atlas.Wpf.Common.Mvvm;
    using Valvobex.Atlas.Wpf.UI.Interfaces;
    using Valvobex.Atlas.Wpf.UI.Messaging;

    using TinyMessenger;

    public class EditorRotateViewModel : Observable, IRelease
    {
        private EditorViewModel _editorViewModel;
        private AtlasMessageSubscriptionToken cropChangeToken;

        private ICommand _rotateLeftCommand;
        private ICommand _rotateRightCommand;
        /// <summary>
        /// Null means not yet known; the CanRotate getter works it out lazily from the image view
        /// model.
        /// </summary>
        private bool? canRotate;

        public EditorRotateViewModel(EditorViewModel editorViewModel)
        {
            _editorViewModel = editorViewModel;

            cropChangeToken = Messenger.Instance.Subscribe<CroppingMessage>(CropChanged);
        }

        private void CropChanged(CroppingMessage obj)
        {
            // After Release the editor reference is null, so any message that still arrives stops
            // here.
            if (this._editorViewModel == null || this._editorViewModel.ImageViewModel == null)
            {
                return;
            }

            // Cropping messages come from every image, so only those sent by this editor's image
            // count.
            if (obj.Sender != this._editorViewModel.ImageViewModel.Image)
            {
                return;
            }

            // Rotation is allowed exactly when cropping is off. For example, enabling cropping
            // sets this to false, and the setter raises the change.
            CanRotate = !obj.Args.IsEnabled;
        }

        public ICommand RotateLeftCommand =>
            _rotateLeftCommand ?? (_rotateLeftCommand = new DelegateCommand(() => Rotate(-90), () => CanRotate).ListenOn(this, x => x.CanRotate));

        public ICommand RotateRightCommand =>
            _rotateRightCommand ?? (_rotateRightCommand = new DelegateCommand(() => Rotate(90), () => CanRotate).ListenOn(this, x => x.CanRotate));

        public bool CanRotate
        {
            get
            {
                // A thermal image takes its value from the cropping state, and a visual image can
                // always rotate. For any other type, or a thermal image without a cropping view
                // model, the field stays null and false is returned. The check then runs again on
                // the next read.
                if (!canRotate.HasValue && _editorViewModel != null)
                {
                    if (_editorViewModel.ImageViewModel is ThermalImageViewModel)
                    {
                        var thermalImageViewModel = _editorViewModel.ImageViewModel as ThermalImageViewModel;
                        if (thermalImageViewModel?.CroppingModeViewModel != null)
                        {
                            canRotate = !thermalImageViewModel.CroppingModeViewModel.IsEnabled;
                        }
                    }
                    else if (_editorViewModel.ImageViewModel is VisualImageViewModel)
                    {
                        canRotate = true;
                    }
                }

                if (!canRotate.HasValue)
                {
                    return false;
                }

                return canRotate.Value;
            }
            set
            {
                // While the value is still unknown, the first assignment always raises the change,
                // even if the getter would have returned the same value.
                if (canRotate.HasValue && canRotate.Value == value)
                {
                    return;
                }

                canRotate = value;
                OnPropertyChanged(() => CanRotate);
            }
        }

        private void Rotate(int degrees)
        {
            var imageViewModel = this._editorViewModel.ImageViewModel;

            if (imageViewModel == null)
            {
                return;
            }

            imageViewModel.Rotate(degrees);
            // Published only after the view model has rotated, with the image, not its view model,
            // as sender.
            Messenger.Instance.Publish(new RotationMessage
            {
                Angle = degrees,
                Sender = imageViewModel.Image
            });

            // Each preview is refreshed once the rotation is done.
            foreach (var preview in this._editorViewModel.PreviewsViewModel.Previews)
            {
                preview.Update();
            }
        }

        public void Release()
        {
            Messenger.Instance.Unsubscribe<CroppingMessage>(cropChangeToken);
            cropChangeToken.Dispose();
            _editorViewModel = null;
        }
    }
}
