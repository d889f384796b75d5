/*
 * Base for view models bound to one image view model. It tracks whether an image is present, gives
 * typed access to that image, and marks pending changes when a setting changes. The constructor
 * subscribes to the image view model's PropertyChanged and sets IsImageValid, which is recomputed
 * whenever Image is reported as changed. Subclasses call RegisterImageChanged to receive
 * OnImageChanged for the typed image, and call OnSettingChanged from their setters. Release
 * removes both subscriptions and drops the image view model.
 */
#region

using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

#endregion

// ReSharper disable once CheckNamespace
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Serves as a base class in which the HasPendingChanges are handled in.
    /// </summary>
    /// <typeparam name="TViewModel">Type of the image view model. The CRTP way.</typeparam>
    /// <typeparam name="TImage">Type of the held image.</typeparam>
    public abstract class RaiseHasChangesViewModel<TViewModel, TImage> : Observable, IRelease
        where TViewModel : ImageViewModel
        where TImage : ImageBase
    {
        /// <summary>
        /// Must match the name the image view model raises for its Image property, or IsImageValid
        /// stops following image changes.
        /// </summary>
        private const string ImagePropertyName = "Image";
        bool isImageValid;
        TViewModel imageViewModel;


        public RaiseHasChangesViewModel(TViewModel imageViewModel)
        {
            this.imageViewModel = imageViewModel;
            imageViewModel.PropertyChanged += OnImageViewModelPropertyChanged;
            // The initial value goes through the private setter, which notifies only when it
            // differs from false.
            IsImageValid = imageViewModel.Image != null;
        }


        void OnImageViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ImagePropertyName && imageViewModel != null)
            {
                IsImageValid = imageViewModel.Image != null;
            }
        }

        public bool IsImageValid
        {
            get { return isImageValid; }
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


        public TViewModel ImageViewModel
        {
            get { return imageViewModel; }
        }


        protected TImage GetImage()
        {
            // Returns null after Release has cleared the image view model.
            return imageViewModel == null ? null : imageViewModel.GetImage<TImage>();
        }


        bool isImageChangedRegistered;


        /// <summary>
        /// The flag prevents a second handler from being attached or a missing one from being
        /// removed. When no image of type TImage exists, nothing changes and the flag keeps its old
        /// value.
        /// </summary>
        protected void RegisterImageChanged(bool register = true)
        {
            var image = imageViewModel.GetImage<TImage>();
            if (image != null)
            {
                if (register)
                {
                    if (!isImageChangedRegistered)
                    {
                        image.Changed += OnImageChanged;
                    }
                }
                else
                {
                    if (isImageChangedRegistered)
                    {
                        image.Changed -= OnImageChanged;
                    }
                }
                isImageChangedRegistered = register;
            }
        }


        protected virtual void OnImageChanged(object sender, ImageChangedEventArgs e)
        {
        }


        /// <summary>
        /// The image handler is removed before the view model is dropped, since
        /// RegisterImageChanged needs the view model to find the image.
        /// </summary>
        public virtual void Release()
        {
            RegisterImageChanged(false);
            if (imageViewModel != null)
            {
                imageViewModel.PropertyChanged -= OnImageViewModelPropertyChanged;
                imageViewModel = default(TViewModel);
            }
        }


        /// <summary>
        /// Raises PropertyChanged for the named property, then marks the image view model as having
        /// pending changes. Once Release has run, only the notification happens.
        /// </summary>
        protected void OnSettingChanged<T>(Expression<Func<T>> expression)
        {
            var propertyName = PropertyHelper.GetPropertyName(expression);
            OnPropertyChanged(propertyName);
            var vm = ImageViewModel;
            if (vm != null)
            {
                vm.HasPendingChanges = true;
            }
        }
    }
}
