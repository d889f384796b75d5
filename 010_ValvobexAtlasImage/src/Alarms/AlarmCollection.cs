/*
 * Keeps one wrapper per alarm of the frame behind an IrsdkWrapper and mirrors changes into that
 * frame. Adding asks the frame to create the alarm with a free isotherm identifier, then wraps the
 * frame's new last entry. Update, Remove and ClearAll act on the frame and on the alarm's
 * isotherm, then raise Changed or Removed. The frame is read afresh on each call. When it does not
 * implement alarms, adding returns null and the other calls only touch the local list.
 * LoadFromImage rebuilds the list from the frame without events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Alarms
{
    /// <summary>
    /// Collection of the alarms of a thermal image, over the frame's own alarm list.
    /// </summary>
    public class AlarmCollection : IEnumerable<Alarm>
    {
        private readonly IrsdkWrapper _irsdk;

        private readonly ThermalImage _image;

        private readonly List<Alarm> _alarmList = new List<Alarm>();

        internal AlarmCollection(IrsdkWrapper irsdk, ThermalImage image)
        {
            // Every call goes through this wrapper, so null is refused at once.
            if (irsdk == null)
            {
                throw new ArgumentNullException("irsdk");
            }
            _irsdk = irsdk;
            _image = image;
        }

        public int Count
        {
            get { return _alarmList.Count; }
        }

        public Alarm this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws rather than returning null.
                if (index < 0 || index >= _alarmList.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return _alarmList[index];
            }
        }

        /// <summary>
        /// Adds an insulation alarm; the temperatures are in the current output unit. Returns null
        /// when the frame holds no alarms.
        /// </summary>
        public InsulationAlarm AddInsulationAlarm(string name, double indoorAirTemperature, double outdoorAirTemperature, double insulationFactor)
        {
            IAlarms img = _irsdk.Frame as IAlarms;
            if (img == null)
            {
                return null;
            }
            List<IAlarm> alarms = img.Alarms;
            // The same list object is read again after the add; if its count has not grown, the
            // frame added nothing and null is returned with no wrapper made.
            int count = alarms.Count;
            // The temperatures are converted to kelvin for the frame, and the lowest free isotherm
            // identifier is passed for the alarm's isotherm.
            img.AddInsulationAlarm(name, _irsdk.ConvertToKelvin(indoorAirTemperature), _irsdk.ConvertToKelvin(outdoorAirTemperature), insulationFactor, GetFreeIsothermId());
            if (alarms.Count == count)
            {
                return null;
            }
            // The new alarm is taken to be the last entry of the frame's list.
            var alarm = new InsulationAlarm(alarms[alarms.Count - 1], _irsdk, this);
            Add(alarm);
            return alarm;
        }

        /// <summary>
        /// Adds a humidity alarm; the temperature is in the current output unit, the humidity and
        /// the alarm level are fractions. Returns null when the frame holds no alarms.
        /// </summary>
        public HumidityAlarm AddHumidityAlarms(string name, double atmosphericTemperature, double relativeAirHumidity, double relativeHumidityAlarmLevel)
        {
            IAlarms img = _irsdk.Frame as IAlarms;
            if (img == null)
            {
                return null;
            }
            List<IAlarm> alarms = img.Alarms;
            int count = alarms.Count;
            // Only the temperature is converted; the humidity and the alarm level pass through
            // unchanged.
            img.AddHumidityAlarm(name, _irsdk.ConvertToKelvin(atmosphericTemperature), relativeAirHumidity, relativeHumidityAlarmLevel, GetFreeIsothermId());
            if (alarms.Count == count)
            {
                return null;
            }
            var alarm = new HumidityAlarm(alarms[alarms.Count - 1], _irsdk, this);
            Add(alarm);
            return alarm;
        }

        private void Add(Alarm alarm)
        {
            _alarmList.Add(alarm);
            // Added fires only after the wrapper is in the list, so handlers can already find it
            // through the indexer.
            OnAdded(new AlarmEventArgs(alarm));
        }

        /// <summary>
        /// The smallest isotherm identifier from 1 upward that the frame does not use yet.
        /// </summary>
        private int GetFreeIsothermId()
        {
            IIsotherms isotherms = _irsdk.Frame as IIsotherms;
            // Example: with isotherms 1, 2 and 4 present, the loop stops at 3. When the frame has
            // no isotherm support, the result is 1.
            int id = 1;
            while (isotherms != null && isotherms.IsothermCollection.Any(i => i.Identifier == id))
            {
                id++;
            }
            return id;
        }

        /// <summary>
        /// Recomputes the alarm's isotherm after its values changed.
        /// </summary>
        public void Update(Alarm alarm)
        {
            IAlarms img = _irsdk.Frame as IAlarms;
            if (img != null)
            {
                // Only the two known kinds are recomputed, but Changed is raised for any alarm
                // passed in.
                if (alarm is InsulationAlarm)
                {
                    img.UpdateInsulationAlarm(alarm.TheAlarm.Identifier);
                }
                else if (alarm is HumidityAlarm)
                {
                    img.UpdateHumidityAlarm(alarm.TheAlarm.Identifier);
                }
            }
            OnChanged(new AlarmEventArgs(alarm));
        }

        /// <summary>
        /// Removes the alarm and the isotherm it marks from the frame.
        /// </summary>
        public void Remove(Alarm alarm)
        {
            // Only an alarm held by this collection goes on to the frame, isotherm and event
            // steps, so a second Remove of the same alarm does nothing.
            if (_alarmList.Remove(alarm))
            {
                IAlarms img = _irsdk.Frame as IAlarms;
                if (img != null)
                {
                    // The frame's alarm list is edited directly.
                    img.Alarms.Remove(alarm.TheAlarm);
                }
                RemoveIsotherm(alarm);
                OnRemoved(new AlarmEventArgs(alarm));
            }
        }

        /// <summary>
        /// Removes every alarm and their isotherms.
        /// </summary>
        public void ClearAll()
        {
            // A copy is kept so the isotherms and the events can still reach each alarm after the
            // list is cleared.
            List<Alarm> removed = new List<Alarm>(_alarmList);
            _alarmList.Clear();
            foreach (Alarm alarm in removed)
            {
                // Each alarm's isotherm is looked up through its wrapper and taken out of the
                // frame before the frame's alarms are cleared.
                RemoveIsotherm(alarm);
            }
            IAlarms img = _irsdk.Frame as IAlarms;
            if (img != null)
            {
                img.Clear();
            }
            foreach (Alarm alarm in removed)
            {
                // Removed is raised once per alarm, after the frame is cleared.
                OnRemoved(new AlarmEventArgs(alarm));
            }
        }

        private void RemoveIsotherm(Alarm alarm)
        {
            IIsotherms isotherms = _irsdk.Frame as IIsotherms;
            // Reading Isotherm may build a fresh wrapper; the frame isotherm held inside it is
            // what gets removed.
            Isotherms.Isotherm isotherm = alarm.Isotherm;
            if (isotherms != null && isotherm != null)
            {
                isotherms.IsothermCollection.Remove(isotherm._isotherm);
            }
        }

        /// <summary>
        /// Rebuilds the wrappers from the frame's alarms without raising events.
        /// </summary>
        internal void LoadFromImage()
        {
            // The list is cleared first, so a frame without alarms leaves the collection empty.
            _alarmList.Clear();
            IAlarms img = _irsdk.Frame as IAlarms;
            if (img == null)
            {
                return;
            }
            foreach (IAlarm alarm in img.Alarms)
            {
                // Alarms of any other kind are skipped and get no wrapper.
                if (alarm is IInsulationAlarm)
                {
                    _alarmList.Add(new InsulationAlarm(alarm, _irsdk, this));
                }
                else if (alarm is IHumidityAlarm)
                {
                    _alarmList.Add(new HumidityAlarm(alarm, _irsdk, this));
                }
            }
        }

        public event EventHandler<AlarmEventArgs> Added;

        public event EventHandler<AlarmEventArgs> Changed;

        public event EventHandler<AlarmEventArgs> Removed;

        protected void OnAdded(AlarmEventArgs e)
        {
            Added?.Invoke(this, e);
        }

        protected void OnChanged(AlarmEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        protected void OnRemoved(AlarmEventArgs e)
        {
            Removed?.Invoke(this, e);
        }

        public IEnumerator<Alarm> GetEnumerator()
        {
            return _alarmList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
