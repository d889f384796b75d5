/*
 * Base for editable thermal parameters tied to a measurement shape. Value is the single entry
 * point for edits. A change larger than the relative tolerance that lies within Min..Max is
 * stored, pushed to the shape through the overridable SetMeasurementShapeValue, and announced
 * through ValueChanged. Derived classes set the range and load the initial value into _value
 * directly. Release drops the shape reference, after which the derived write-back methods do
 * nothing.
 */
using System;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal  abstract  class Parameter:Observable,IRelease
    {
        protected MeasurementShape MeasurementShape
        {
            get;
            set;
        }
        /// <summary>
        /// Min and Max are not set here and both start at 0, so a derived constructor must widen
        /// the range; otherwise only 0 would be accepted.
        /// </summary>
        protected Parameter(String name)
        {
            Name = name;
            DisplayDigits = 1;
            Precision = 1;
            IsVisible = true;

            InitNonChangingProperties();

            Init();

        }

        private void InitNonChangingProperties()
        {
        }

        private void Init()
        {
        }


        public event EventHandler<EventArgs> ValueChanged;

        private void InvokeValueChanged()
        {
            var handler = ValueChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #region Fields
        private String _id;
        private int _precision;
        private int _displayDigits;
        #endregion //Fields

        #region Properties

        public String Name { get; private set; }

        public String Id
        {
            get{ return _id;}
            set{ _id = value;}
        }

        public int Precision
        {
            get{return _precision;
            }
            set{
                if( value != _precision )
                {
                    _precision = value;
                    OnPropertyChanged("Precision");
                }
            }
        }
        public int DisplayDigits
        {
            get{ return _displayDigits; }
            set
            {
                if ( value != _displayDigits )
                {
                    _displayDigits = value;
                    OnPropertyChanged("DisplayDigits");
                }
            }
        }
        /// <summary>
        /// Protected so derived constructors can load the shape's value without triggering
        /// write-back or ValueChanged.
        /// </summary>
        protected double _value;
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Near-equal values are ignored entirely, with no notification; see DoubleEqual.
                if ((!DoubleEqual(value, _value, 0.0001)))
                {
                    // Out-of-range values are dropped, but the Value notification below still
                    // fires, so listeners see the unchanged value.
                    if (value >= _min && value <= _max)
                    {
                        _value = value;
                        // The shape is updated before any ValueChanged handler runs.
                        SetMeasurementShapeValue(value);

                        InvokeValueChanged();
                    }
                    OnPropertyChanged("Value");
                }
            }
        }

        protected virtual void SetMeasurementShapeValue(double value)
        {
        }

        private double _min;
        public double Min
        {
            get { return _min;}
            set
            {
                if (!value.Equals(_min))
                {
                    _min = value;
                    OnPropertyChanged("Min");
                }
            }

        }
        private double _max;
        public double Max
        {
            get { return _max;}
            set
            {
                if (!value.Equals(_max))
                {
                    _max = value;
                    OnPropertyChanged("Max");
                }
            }
        }
        private string _unitString;
        public string UnitString
        {
            get { return _unitString; }
            set
            {
                if (value != _unitString)
                {
                    _unitString = value;
                    OnPropertyChanged("UnitString");
                }
            }
        }
        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        #endregion //Properties

        /// <summary>
        /// The tolerance is relative to the first argument. For 20 and 0.0001, delta = 0.002, so
        /// 20.001 counts as equal. When value1 is 0 the delta is 0, and only an exact match counts
        /// as equal.
        /// </summary>
        private static bool DoubleEqual(double value1, double value2, double precision)
        {
            double delta = Math.Abs(value1 * precision);
            if (Math.Abs(value1 - value2) <= delta)
                return true;
            return false;
        }


        #region IRelease

        /// <summary>
        /// Drops the shape reference. The derived SetMeasurementShapeValue overrides check for null
        /// and then skip the write.
        /// </summary>
        public virtual void Release()
        {
            if (MeasurementShape!=null)
            {
                MeasurementShape=null;
            }
        }
  #endregion IRelease
    }
}
