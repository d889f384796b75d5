/*
 * Observable holder for one displayed measurement value: its name, value, precision, units,
 * optional colour and location, state, marker visibility and integer marker coordinates. Each
 * setter compares first and notifies only on a real change. Set and Notify split a coordinate
 * update in two, so a caller can update several markers silently and then raise their
 * notifications in one batch.
 */
using Valvobex.Atlas.Wpf.Common.Mvvm;
using System;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class Result : Observable
    {
        private string _name;
        /// <summary>
        /// A result is enabled and shows one decimal until told otherwise.
        /// </summary>
        private bool _isEnabled = true;
        private Int32 m_Precision = 1;
        private double _value;
        private Dimensions _dimension;
        private UnitType _unitType;
        /// <summary>
        /// Null means no colour has been assigned; HasColor tells this apart from an assigned
        /// default colour.
        /// </summary>
        private Color? m_Color = null;
        private System.Windows.Point? m_Location = null;
        private ValueStates _state;
        private string _strUnit;
        private Temperature _temperatureEnum;
        protected bool _showMarker;
        private int _locationX;
        private int _locationY;

        public Result(string name)
        {
            _name = name;
        }


        public string Name
        {
            get { return _name; }
            set
            {
                if (value.Equals(_name))
                    return;

                _name = value;
                OnPropertyChanged("Name");
            }
        }


        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public Int32 Precision
        {
            get
            {
                return m_Precision;
            }
            set
            {
                if (m_Precision == value)
                    return;

                m_Precision = value;
                OnPropertyChanged("Precision");
            }
        }


        public virtual double Value
        {
            get { return _value; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so repeated NaN values do not
                // re-notify.
                if (value.Equals(_value))
                    return;

                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Dimension and UnitType describe the value. For example, the rectangle's area result uses
        /// two dimensions with a distance unit.
        /// </summary>
        public virtual Dimensions Dimension
        {
            get { return _dimension; }
            set
            {
                if (value.Equals(_dimension))
                    return;

                _dimension = value;
                OnPropertyChanged("Dimension");
            }
        }

        public virtual UnitType UnitType
        {
            get { return _unitType; }
            set
            {
                if (value.Equals(_unitType))
                    return;

                _unitType = value;
                OnPropertyChanged("UnitType");
            }
        }
        public bool HasColor()
        {
            return m_Color.HasValue;
        }

        public Color Color
        {
            // Returns default(Color) while unset.
            get { return !m_Color.HasValue ? default(Color) : m_Color.Value; }
            set
            {
                // While unset, any assignment, even default(Color), is stored and notified.
                if (m_Color.HasValue && m_Color.Value == value)
                    return;

                m_Color = value;
                OnPropertyChanged("Color");
            }
        }

        public System.Windows.Point? Location
        {
            get { return m_Location; }
            set
            {
                // Nullable comparison: null equals null, and a value never equals null.
                if (m_Location == value)
                    return;

                m_Location = value;
                OnPropertyChanged("Location");
            }
        }

        public ValueStates State
        {
            get { return _state; }
            set
            {
                if (value.Equals(_state))
                    return;

                _state = value;
                OnPropertyChanged("State");
            }
        }

        public string UnitLabel
        {
            get { return _strUnit; }
            set
            {
                if (_strUnit == value)
                    return;

                _strUnit = value;
                OnPropertyChanged("UnitLabel");
            }
        }


        /// <summary>
        /// Unit holds a Temperature value, while UnitLabel holds free text; the two are set
        /// separately, and neither is derived from the other.
        /// </summary>
        public Temperature Unit
        {
            get { return _temperatureEnum; }
            set
            {
                if (_temperatureEnum == value)
                    return;

                _temperatureEnum = value;
                OnPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Virtual, with a protected backing field that derived types can also write.
        /// </summary>
        public virtual bool ShowMarker
        {
            get
            {
                return _showMarker;
            }
            set
            {
                if (value == _showMarker)
                    return;

                _showMarker = value;
                OnPropertyChanged("ShowMarker");
            }
        }
        /// <summary>
        /// Setting through these properties notifies at once, unlike Set.
        /// </summary>
        public int LocationX
        {
            get
            {
                return _locationX;
            }
            set
            {
                if (value != _locationX)
                {
                    _locationX = value;
                    OnPropertyChanged("LocationX");
                }
            }
        }
        public int LocationY
        {
            get
            {
                return _locationY;
            }
            set
            {
                if (value != _locationY)
                {
                    _locationY = value;
                    OnPropertyChanged("LocationY");
                }
            }
        }

        /// <summary>
        /// Stores x and y without notifying and returns true when either differs; otherwise it
        /// returns isChanged unchanged. For example, (5, 7) with isChanged false returns false when
        /// already at (5, 7), and true when at (5, 8). Callers call Notify afterwards.
        /// </summary>
        public bool Set(int x, int y, bool isChanged)
        {
            bool changed = isChanged;
            if (LocationX != x || LocationY != y)
            {
                _locationX = x;
                _locationY = y;
                return true;
            }
            return changed;
        }

        /// <summary>
        /// Raises the coordinate notifications that Set held back.
        /// </summary>
        public void Notify()
        {
            OnPropertyChanged("LocationX");
            OnPropertyChanged("LocationY");

        }
    }
}
