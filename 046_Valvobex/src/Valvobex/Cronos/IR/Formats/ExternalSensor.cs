/*
 * Describes one external sensor reading: label, time, name, state, identifiers, loop counter,
 * index and a value object the instance disposes of. The label comes from the stored text when
 * that text holds any letter a–z in either case. Otherwise the label is built from the value
 * object's abbreviated label plus the sensor index. Disposing releases the value object and clears
 * the reference, so a repeated dispose finds nothing to release.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using Valvobex.Cronos.Metadata;
    using Valvobex.IRSdk;
    using System;
    using System.Runtime.InteropServices;

    public class ExternalSensor : IExternalSensor, IDisposable
    {
        private unsafe IImage* _image;
        private string _label;
        private TimeSpan _time;
        private string _name;
        private ExternalSensorGeneralState _state;
        private ulong _id;
        private ulong _loopCounter;
        private int _index;
        private ExternalSensorValue _externalSensorValue;
        private static string lowercaseLettersStr = "abcdefghijklmnopqrstuvwxyz";
        private static char[] lowercaseLetters = lowercaseLettersStr.ToCharArray();

        /// <summary>
        /// Disposes the value through IDisposable and then nulls the field, so a second call sees
        /// null and does nothing.
        /// </summary>
        private void ReleaseValue()
        {
            ExternalSensorValue e = this._externalSensorValue;
            if (e != null)
            {
                ((IDisposable)e).Dispose();
                this._externalSensorValue = null;
            }
        }

        /// <summary>
        /// _label must be non-null, and when it has no letter the value object must be present. For
        /// example, a _label of "12" has no letter, so the result is GetLabel(true) plus a space
        /// plus the index: "T 3" if GetLabel gives "T" and Index is 3.
        /// </summary>
        public virtual string Label
        {
            get
            {
                string label;
                if (ContainsLetters(this._label))
                {
                    label = this._label;
                }
                else
                {
                    label = this.ResolveLabel(true);
                }
                return label;
            }
        }

        public virtual TimeSpan Time
        {
            get
            {
                return this._time;
            }
        }

        public virtual string Name
        {
            get
            {
                return this._name;
            }
        }

        public virtual ExternalSensorGeneralState State
        {
            get
            {
                return this._state;
            }
        }

        public virtual ulong Id
        {
            get
            {
                return this._id;
            }
        }

        public virtual ulong LoopCounter
        {
            get
            {
                return this._loopCounter;
            }
        }

        /// <summary>
        /// Reports a fixed count of one.
        /// </summary>
        public virtual int Count
        {
            get
            {
                return 1;
            }
        }

        public virtual int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        public virtual IExternalSensorValue Value
        {
            get
            {
                return this._externalSensorValue;
            }
        }

        /// <summary>
        /// Always reports Kelvin; the setter discards whatever is assigned.
        /// </summary>
        public virtual OutputUnit OutputUnit
        {
            get
            {
                return OutputUnit.Kelvin;
            }
            set
            {
            }
        }

        /// <summary>
        /// The abbreviation flag is passed straight to GetLabel, and the index is appended in its
        /// default ToString form after a single space.
        /// </summary>
        private string ResolveLabel([MarshalAs(UnmanagedType.U1)] bool abbreviation)
        {
            string label = this._externalSensorValue.GetLabel(abbreviation);
            return (label + " " + this._index.ToString());
        }

        /// <summary>
        /// Lowercases the text first so that upper-case letters also match the a–z set. Digits,
        /// punctuation and letters outside a–z do not count.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool ContainsLetters(string text)
        {
            string lowerText = text.ToLower();
            char[] letters = lowercaseLetters;
            return (lowerText.IndexOfAny(letters) >= 0);
        }

        /// <summary>
        /// Only the disposing path releases the value object; with disposing false nothing is done.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseValue();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }        
    }
}
