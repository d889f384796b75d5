/*
 * Holds the crop rectangle and on/off state for one thermal image file, and saves a cropped copy
 * of it. Turning the tool on or off is announced through the shared messenger, with the file as
 * sender. Saving or leaving the tool is reported through the CroppingChanged event. The rectangle
 * defaults to the centre half of the image and is reset whenever a RotationMessage for the same
 * file arrives. Saving asks for a target path in a save dialog, clears the file's measurements and
 * calls its Crop method. Dispose ends the rotation subscription.
 */
#region

using System;
using System.Drawing;
using System.IO;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Messaging;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Messaging;
using Microsoft.Win32;
using TinyMessenger;

#endregion

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Payload carried both by the messenger CroppingMessage and by the CroppingChanged event;
    /// CroppedFileName is set only after a successful save.
    /// </summary>
    public class CroppingEventArgs : EventArgs
    {
        public bool IsEnabled { get; set; }
        public bool IsCropped { get; set; }
        public string CroppedFileName { get; set; }
    }

    internal class CroppingModeViewModel : Observable, IDisposable
    {
        #region Members

        private ThermalImageFile _thermalImageFile;
        /// <summary>
        /// Token for the RotationMessage subscription made in the constructor; Dispose unsubscribes
        /// with it.
        /// </summary>
        private AtlasMessageSubscriptionToken rotationChangeToken;

        private int _height;
        private bool _isEnabled;
        private int _width;
        private int _x;
        private int _y;

        #endregion

        #region constructor

        public CroppingModeViewModel(ThermalImageFile thermalImageFile)
        {
            Init(thermalImageFile);

            rotationChangeToken = Messenger.Instance.Subscribe<RotationMessage>(RotationChanged);
        }

        private void RotationChanged(RotationMessage obj)
        {
            // Messages for other image files are ignored; the check compares the sender by
            // reference with the file this model was built with.
            if (obj.Sender != _thermalImageFile)
            {
                return;
            }

            // A rotation resets the rectangle to the centred default, computed from the file's
            // current Width and Height, and discards any adjusted selection.
            SetRoi();
        }

        private void Init(ThermalImageFile thermalImageFile)
        {
            _thermalImageFile = thermalImageFile;

            ExitCroppingCommand = new DelegateCommand<object>(ExitCropping);
            SaveCroppingCommand = new DelegateCommand<object>(SaveCrop);
        }

        public void ActivateCroppingTool()
        {
            IsEnabled = true;
            Messenger.Instance.Publish(new CroppingMessage
            {
                Args = new CroppingEventArgs
                {
                    IsEnabled = true,
                },
                Sender = this._thermalImageFile
            });

            // An all-zero rectangle means none has been set yet, so a selection kept from an
            // earlier activation survives reactivation.
            if (X == 0 && Y == 0 && Width == 0 && Height == 0)
            {
                SetRoi();
            }
        }

        private void SetRoi()
        {
            // Centres a half-size rectangle using integer division: a 640 by 480 image gives X
            // 160, Y 120, Width 320, Height 240.
            X = _thermalImageFile.Width / 4;
            Y = _thermalImageFile.Height / 4;
            Width = _thermalImageFile.Width / 2;
            Height = _thermalImageFile.Height / 2;
        }

        public void DeactivateCroppingTool()
        {
            IsEnabled = false;
            // Notifies only through the messenger; unlike SaveCrop and ExitCropping, it raises no
            // CroppingChanged event.
            Messenger.Instance.Publish(new CroppingMessage
            {
                Args = new CroppingEventArgs
                {
                    IsEnabled = false
                },
                Sender = _thermalImageFile
            });
        }

        private void SaveCrop(object obj)
        {
            var fileName = _thermalImageFile.GetFullPath();
            var fileNameOnly = _thermalImageFile.FileName;
            // Strips the file name from the full path to get its folder, and proposes the same
            // name with "-crop" before ".jpg", so "scans/IR_1.jpg" suggests "scans/IR_1-crop.jpg".
            var justDirectory = fileName.Replace(fileNameOnly, "");
            var cropFileName = fileNameOnly.Replace(".jpg", "-crop.jpg");
            var defaultFullPath = Path.Combine(justDirectory, cropFileName);

            var cropFileNameResult = "";
            // GetFileName returns null when the dialog is cancelled, which ends the loop and then
            // skips the crop.
            while (cropFileNameResult == "")
            {
                cropFileNameResult = GetFileName(defaultFullPath);
            }

            if (!string.IsNullOrEmpty(cropFileNameResult))
            {
                // Measurements are cleared before cropping, and the rectangle uses the current X,
                // Y, Width and Height, in the same units as the file's Width and Height.
                _thermalImageFile.Measurements.Clear();
                _thermalImageFile.Crop(new Rectangle(X, Y, Width, Height), cropFileNameResult);
                IsEnabled = false;

                OnCroppingChanged(new CroppingEventArgs
                {
                    IsEnabled = this.IsEnabled,
                    IsCropped = true,
                    CroppedFileName = cropFileNameResult
                });
            }
        }

        private static string GetFileName(string fileName)
        {
            string croppedFileName = null;

            var fileSuffix = Path.GetExtension(fileName);
            // For ".jpg" the filter reads "JPG file (.jpg)|*.jpg", and the dialog opens in the
            // folder of the proposed path.
            var fileType = fileSuffix.ToUpperInvariant().Replace(".", "");
            var dlg = new SaveFileDialog
            {
                DefaultExt = fileSuffix,
                FileName = Path.GetFileName(fileName),
                Filter = string.Format("{0} file ({1})|*{1}", fileType, fileSuffix),
                InitialDirectory = fileName.Replace(Path.GetFileName(fileName), "")
            };
            // The dialog is owned by the application's main window; only a confirmed dialog yields
            // a path, otherwise the result is null.
            if (dlg.ShowDialog(System.Windows.Application.Current.MainWindow) == true)
            {
                croppedFileName = dlg.FileName;
            }

            return croppedFileName;
        }


        private void ExitCropping(object obj)
        {
            IsEnabled = false;
            // Leaves the tool without cropping; the event carries IsEnabled false and no file
            // name.
            OnCroppingChanged(new CroppingEventArgs
            {
                IsEnabled = this.IsEnabled,
            });
        }

        public DelegateCommand<object> ExitCroppingCommand { get; private set; }
        public DelegateCommand<object> SaveCroppingCommand { get; private set; }

        #endregion

        #region Events

        public event EventHandler<CroppingEventArgs> CroppingChanged;
        public double ContainerViewWidth { get; set; }

        private void OnCroppingChanged(CroppingEventArgs croppingEventArgs)
        {
            var evnt = CroppingChanged;
            evnt?.Invoke(this, croppingEventArgs);
        }

        #endregion

        #region Properties

        public bool IsEnabled
        {
            get => _isEnabled;
            // The setter is private, so the mode changes only through activate, deactivate, save
            // and exit; it notifies only on a real change.
            private set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }

        public int X
        {
            get => _x;
            // Unlike IsEnabled, the coordinate setters notify on every assignment, even when the
            // value is unchanged.
            set
            {
                _x = value;
                OnPropertyChanged(() => X);
            }
        }

        public int Y
        {
            get => _y;
            set
            {
                _y = value;
                OnPropertyChanged(() => Y);
            }
        }

        public int Width
        {
            get => _width;
            set
            {
                _width = value;
                OnPropertyChanged(() => Width);
            }
        }

        public int Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged(() => Height);
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Unsubscribes before disposing the token and dropping the file reference, so later
            // rotation messages no longer reach this model.
            Messenger.Instance.Unsubscribe<RotationMessage>(rotationChangeToken);
            rotationChangeToken.Dispose();
            _thermalImageFile = null;
        }

        #endregion
    }
}
