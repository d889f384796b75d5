/*
 * Base for alarm view models. Derived classes supply the Alarm and attach to or detach from a
 * ThermalImage, while this class holds an isotherm view model as ResultingIsotherm and republishes
 * that isotherm's colour changes as a plain Changed event. ResultingIsotherm can be swapped with
 * or without property notifications. Either way, the PropertyChanged handler moves from the old
 * isotherm to the new one, so only the current one is heard. Release passes the release down to
 * the isotherm and drops the link.
 */
using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public abstract class AlarmViewModel : Observable, IRelease, System.ComponentModel.INotifyPropertyChanging
    {
        public event EventHandler Changed;

        internal abstract Alarm GetAlarm();
        internal abstract void AttachTo(ThermalImage image);
        internal abstract void DetachFrom(ThermalImage image);
        internal abstract void ForceUpdate();

        /// <summary>
        /// Copying the handler to a local keeps an unsubscribe between the null check and the call
        /// from leaving a null delegate to invoke.
        /// </summary>
        protected void RaiseChangedEvent()
        {
            EventHandler eh = Changed;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        protected IsothermViewModel2 _resultingIsotherm;

        public IsothermViewModel2 ResultingIsotherm
        {
            get
            {
                return _resultingIsotherm;
            }
            // Unhooking the old isotherm first keeps a replaced isotherm's colour changes from
            // still raising Changed here.
            protected set
            {
                if (value == _resultingIsotherm)
                    return;

                if (_resultingIsotherm != null)
                {
                    _resultingIsotherm.PropertyChanged -= Isotherm_PropertyChanged;
                }

                OnPropertyChanging(() => ResultingIsotherm);
                _resultingIsotherm = value;
                OnPropertyChanged(() => ResultingIsotherm);

                if (_resultingIsotherm != null)
                {
                    _resultingIsotherm.PropertyChanged += Isotherm_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Swaps the isotherm with the same handler rewiring as the setter but raises neither
        /// PropertyChanging nor PropertyChanged, so bound views are not told.
        /// </summary>
        protected void SilentSetResultingIsotherm(IsothermViewModel2 isotherm)
        {
            if (_resultingIsotherm != null)
            {
                _resultingIsotherm.PropertyChanged -= Isotherm_PropertyChanged;
            }

            _resultingIsotherm = isotherm;

            if (_resultingIsotherm != null)
            {
                _resultingIsotherm.PropertyChanged += Isotherm_PropertyChanged;
            }
        }

        /// <summary>
        /// Only the Color property is forwarded as Changed; other property changes of the isotherm,
        /// such as Limit, are not.
        /// </summary>
        void Isotherm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Color")
                RaiseChangedEvent();
        }

        /// <summary>
        /// Makes a resulting above or below isotherm re-announce its limit; any other type, or no
        /// isotherm, is left alone.
        /// </summary>
        protected void UpdateResultingIsothermValue()
        {
            AboveIsothermViewModel aim = ResultingIsotherm as AboveIsothermViewModel;
            if (aim != null)
            {
                aim.ForceUpdateLimit();
                return;
            }
            BelowIsothermViewModel bim = ResultingIsotherm as BelowIsothermViewModel;
            if (bim != null)
            {
                bim.ForceUpdateLimit();
            }
        }

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raises the PropertyChanging event for the provided property.
        /// </summary>
        /// <param name="expression">The expression containing the property changing.</param>
        protected void OnPropertyChanging<T>(System.Linq.Expressions.Expression<Func<T>> expression)
        {
            // Without subscribers the method returns before the property name is pulled out of the
            // expression.
            System.ComponentModel.PropertyChangingEventHandler eh = PropertyChanging;
            if (eh == null)
                return;

            var propertyNameToFire = PropertyHelper.GetPropertyName<T>(expression);
            eh(this, new System.ComponentModel.PropertyChangingEventArgs(propertyNameToFire));
        }

        /// <summary>
        /// Releases the isotherm before unhooking and clearing it, and raises no property
        /// notifications for the cleared ResultingIsotherm.
        /// </summary>
        public virtual void Release()
        {
            if (_resultingIsotherm != null)
            {
                _resultingIsotherm.Release();
                _resultingIsotherm.PropertyChanged -= Isotherm_PropertyChanged;
                _resultingIsotherm = null;
            }
        }
    }
}
