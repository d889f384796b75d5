using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Common;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Sensors
{
    /// <summary>
    /// This class represents a collection of sensor data.
    /// </summary>
    /// <remarks>
    /// This is only compatible with IRSDK Plugin 7.3 and above.
    /// </remarks>
    public class SensorsCollection : IEnumerable<SensorData>
    {
        private readonly List<SensorData> _sensordataList = new List<SensorData>();
        private readonly IrsdkWrapper _irsdk;

        internal SensorsCollection(IrsdkWrapper irsdkWrapper)
        {
            _irsdk = irsdkWrapper;
        }

        /// <summary>
        /// Rebuilds the list from the current frame on each call, so the contents follow whichever
        /// frame is loaded.
        /// </summary>
        internal void LoadFromImage()
        {
            _sensordataList.Clear();
            XElement[] sensorlist = null;
            if (_irsdk.Frame is IExternalSensors2)
            {
                // For frames that implement IExternalSensors2, the sensors are taken from the
                // direct children of the metadata. Otherwise the first ExternalSensors element
                // found at any depth is used.
                sensorlist = ((IExternalSensors2)_irsdk.Frame).MetaData().Elements().ToArray();
            }
            else
            {
                // This method of search seems to work for all possible locations of the external sensors
                XElement externalSensors = _irsdk.Frame.MetaData().Descendants(XNames.ExternalSensorsXName).FirstOrDefault();
                if (externalSensors == null)
                {
                    return;
                }

                sensorlist = externalSensors.Elements().ToArray();
            }



            if (sensorlist != null)
            {
                foreach (var qlist in sensorlist)
                {
                    var sensorData = new SensorData(qlist);
                    // A sensor is kept if it has a name or its label resource does not start with
                    // "Invalid". A null LabelResource is treated as not starting with "Invalid".
                    if (!string.IsNullOrWhiteSpace(sensorData.Name) || !(sensorData.LabelResource ?? string.Empty).StartsWith("Invalid"))
                    {
                        _sensordataList.Add(sensorData);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of elements in this collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Count and the indexer reload from the image on each access, so a loop over the
                // index reparses the metadata each time.
                LoadFromImage();
                return _sensordataList.Count;
            }
        }

        /// <summary>
        /// Gets the <see paramref="SensorData"/> at the given index.
        /// </summary>
        /// <param name="index">The index in <see paramref="SensorsCollection"/> where element is located.</param>
        public SensorData this[int index]
        {
            get
            {
                LoadFromImage();
                if (index < 0 || index >= _sensordataList.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return _sensordataList[index];
            }
        }

        /// <summary>
        /// Gets an enumerator that iterates through all available data.
        /// </summary>
        public IEnumerator<SensorData> GetEnumerator()
        {
            // Reloads first, so the enumeration follows the currently loaded frame.
            LoadFromImage();
            return _sensordataList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
