/*
 * Base view model that wraps one image, tracks when it needs redrawing and exposes it as a bitmap
 * source for binding. The image's Changed event sets IsDirty. A dispatcher timer started by
 * StartTimer checks that flag on each tick, calls the derived RefreshData and raises
 * ImageBitmapSource; that getter renders the image into a shared wrapper under the image's lock.
 * Edits such as rotation or a new note set HasPendingChanges, which is left to the derived Save
 * and SaveAs. Sketch and geolocation models are created lazily and released in Dispose, together
 * with the timer and the image subscription.
 */
#region

using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Helpers;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Tools;

#endregion

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public abstract partial class ImageViewModel : Observable, IImageViewModel, IDisposable
    {
        #region Members

        internal const double Epsilon = 0.001;
        /// <summary>
        /// Target refresh period in milliseconds for the dispatcher timer; it is also the timer's
        /// starting Interval.
        /// </summary>
        private int _tickInterval = 15;
        private DispatcherTimer _timer;
        /// <summary>
        /// One wrapper is reused for every render; ImageBitmapSource returns whatever it holds
        /// after the latest render.
        /// </summary>
        private readonly BitmapSourceWrapper _bitmapSourceWrapper = new BitmapSourceWrapper();
        private bool _isDirty;
        private readonly Stopwatch _elapsedTime = new Stopwatch();
        private bool hasPendingChanges;
        private SketchViewModel _sketchViewModel;
        private GeolocationViewModel geolocationViewModel;
        private ImageBase image;
        protected SourceType _sourceType;
        private OverlayOptions _overlayOptions;
        private IDrawingTool _tool;
        private ZoomParameters zoomParams = ZoomParameters.Default;

        #endregion

        #region Abstracts

        internal abstract bool Save(Bitmap overlay = null);
        internal abstract bool SaveAs(string fileName, Bitmap overlay = null);
        internal abstract void RefreshData();

        #endregion

        #region Internal constructors

        internal ImageViewModel(ImageBase image)
        {
            InitImageViewModel(image);
        }

        internal ImageViewModel()
        {
            InitImageViewModel(null);
        }

        internal void InitImageViewModel(ImageBase image)
        {
            // A null image leaves the model empty: no subscription, no overlay options, and
            // IsImageValid stays false, which is the state the parameterless constructor produces.
            if (image == null)
            {
                return;
            }

            this.image = image;

            // RefreshData runs here, before any derived constructor body, and IsDirty is set
            // afterwards so the first timer tick redraws.
            image.Changed += Image_Changed;
            OverlayOptions = new OverlayOptions();
            RefreshData();
            IsDirty = true;
            IsImageValid = true;
        }

        internal void StartTimer()
        {
            if (_timer == null)
            {
                // The timer is created only on the first start, at Send priority, the highest
                // dispatcher priority; later calls restart the same timer.
                _timer = new DispatcherTimer(DispatcherPriority.Send)
                {
                    Interval = TimeSpan.FromMilliseconds(_tickInterval)
                };
                _timer.Tick += Timer_Tick;
            }

            _timer.Start();
        }

        internal void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        private void Image_Changed(object sender, ImageChangedEventArgs e)
        {
            OnImageChanged(sender, e);
        }

        protected virtual void OnImageChanged(object sender, ImageChangedEventArgs e)
        {
            IsDirty = true;
            // Only still-image sources notify at once; for other sources the dirty flag waits for
            // the next timer tick.
            if (SourceType == SourceType.Image)
            {
                OnPropertyChanged("ImageBitmapSource");
            }
        }

        #endregion

        #region Protected methods and properties

        /// <summary>
        /// Requires StartTimer to have created the timer first, because the setter writes the
        /// timer's Interval directly.
        /// </summary>
        protected int TickInterval
        {
            get => _tickInterval;
            set
            {
                _tickInterval = value;
                _timer.Interval = TimeSpan.FromMilliseconds(_tickInterval);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped while the refresh runs and restarted afterwards with only the
            // remaining time as its interval.
            _timer.Stop();
            _elapsedTime.Restart();
            if (IsDirty)
            {
                RefreshData();
                OnPropertyChanged("ImageBitmapSource");
                IsDirty = false;
            }

            _elapsedTime.Stop();
            // Subtracts the refresh time from the tick period, with a floor of 1 ms: at 15 ms, a 9
            // ms refresh brings the next tick in 6 ms, and a 20 ms refresh gives 1 ms.
            var interval = _tickInterval - (int) _elapsedTime.Elapsed.TotalMilliseconds;
            interval = Math.Max(1, interval);
            _timer.Interval = TimeSpan.FromMilliseconds(interval);
            _timer.Start();
        }

        public virtual bool IsDirty
        {
            get => _isDirty;
            protected set
            {
                if (_isDirty == value)
                {
                    return;
                }

                _isDirty = value;
                OnPropertyChanged(() => IsDirty);
            }
        }

        public virtual bool HasPendingChanges
        {
            get => hasPendingChanges;
            set
            {
                if (hasPendingChanges == value)
                {
                    return;
                }

                hasPendingChanges = value;
                OnPropertyChanged(() => HasPendingChanges);
            }
        }

        /// <summary>
        /// Created on first access with this model as owner, and released in Dispose.
        /// </summary>
        public SketchViewModel SketchViewModel => _sketchViewModel ?? (_sketchViewModel = new SketchViewModel(this));

        public GeolocationViewModel GeolocationViewModel
        {
            get
            {
                if(geolocationViewModel == null) geolocationViewModel = new GeolocationViewModel(this);
                return geolocationViewModel;
            }
        }
        
        public virtual void Rotate(int angle)
        {
            if (Image == null)
            {
                return;
            }

            Image.Rotate(angle);
            // Marks the model as having unsaved edits; HasPendingChanges is separate from IsDirty,
            // which only drives redrawing.
            HasPendingChanges = true;
        }

	    public string FileName => Image != null ? Path.GetFileName(Image.GetFullPath()) : string.Empty;

	    public BitmapSource ImageBitmapSource
        {
            get
            {
                // Each read renders again into the shared wrapper, so bindings get a fresh frame
                // whenever ImageBitmapSource is notified.
                GetImage(_bitmapSourceWrapper);
                return _bitmapSourceWrapper.BitmapSource;
            }
        }

        public ImageBase Image => image;

        /// <summary>
        /// The image as the given kind, or null where it is another kind or there is none.
        /// </summary>
        public T GetImage<T>() where T : ImageBase
        {
            return image as T;
        }

        public virtual SourceType SourceType
        {
            get => _sourceType;
            // Decides, in OnImageChanged and GetImage, whether a change notifies at once and
            // whether Swap runs before rendering.
            set
            {
                if (_sourceType == value)
                {
                    return;
                }

                _sourceType = value;
                OnPropertyChanged(() => SourceType);
            }
        }

        public virtual OverlayOptions OverlayOptions
        {
            get => _overlayOptions;
            set
            {
                _overlayOptions = value;
                OnPropertyChanged("OverlayOptions");
            }
        }

        protected virtual void GetImage(BitmapSourceWrapper source)
        {
            if (Image == null)
            {
                return;
            }

            // The image lock is held across the optional Swap and the render, and the finally
            // block releases it even if either throws.
            Image.EnterLock();
            try
            {
                // A render that throws is swallowed, which leaves the wrapper with its previous
                // content.
                try
                {
                    if (SourceType.Live == SourceType)
                    {
                        Image.Swap();
                    }

                    Image.RenderTo(source);
                }
                catch
                {
                    // image not supported
                }
            }
            finally
            {
                Image.ExitLock();
            }
        }

        /// <summary>
        /// Releases the child models first, then stops and detaches the timer, marks the image
        /// invalid so Note reads null, and finally unsubscribes from the image's Changed event.
        /// </summary>
        public virtual void Dispose()
        {
            if(geolocationViewModel != null)
            {
                geolocationViewModel.Release();
                geolocationViewModel = null;
            }
            if (_sketchViewModel != null)
            {
               _sketchViewModel.Release();
                _sketchViewModel = null;
            }

            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= Timer_Tick;
                _timer = null;
            }

            IsImageValid = false;

            if (image != null)
            {
                image.Changed -= Image_Changed;
                image = null;
            }
        }

        #endregion

        #region public properties

        public IDrawingTool Tool
        {
            get => _tool;
            set
            {
                if (_tool == value)
                {
                    return;
                }

                _tool = value;
                OnPropertyChanged("Tool");
            }
        }

        public ZoomParameters ZoomParameters
        {
            get
            {
                return zoomParams;
            }
            set
            {
                // Equal parameters are ignored, so assigning the same zoom again raises no
                // notification.
                if (zoomParams.Equals(value)) return;
                zoomParams = value;
                OnPropertyChanged(() => ZoomParameters);
            }
        }

        public string Note
        {
            // Reads null while no valid image is attached, and the setter is ignored in that state
            // too.
            get { return IsImageValid ? GetImage<ImageBase>()?.Description : null; }
            set
            {
                if (!IsImageValid)
                {
                    return;
                }

                var image = GetImage<ImageBase>();
                // Ordinal comparison means only an actual change of text sets HasPendingChanges.
                if (string.Equals(image.Description, value))
                {
                    return;
                }

                image.Description = value;
                HasPendingChanges = true;
                OnPropertyChanged(() => Note);
            }
        }

        private bool isImageValid;

        public bool IsImageValid
        {
            get => isImageValid;
            private set
            {
                if (isImageValid == value)
                {
                    return;
                }

                isImageValid = value;
                OnPropertyChanged(() => IsImageValid);
            }
        }


        private bool isCropEnabled = true;

        public bool IsCropEnabled
        {
            get
            {
                return isCropEnabled;
            }
            set
            {
                if (isCropEnabled == value)
                {
                    return;
                }
                isCropEnabled = value;
                OnPropertyChanged(() => IsCropEnabled);
            }
        }

        #endregion
    }
}
