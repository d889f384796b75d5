using System;
using System.Collections.Generic;
using Valvobex.Cronos.Common.PlugIns;
using Valvobex.Cronos.Common;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Represents a collection of external sensor objects. 
    /// </summary>
    public class ExternalSensors:IExternalSensors, IDisposable
    {
        private List<IExternalSensor> _externalSensors;

        #region ctor and other stuff

        /// <summary>
        /// Creates a external sensors collection.
        /// </summary>
        public ExternalSensors()
        {
            // Created here so the property never returns null; a new collection starts empty.
            _externalSensors = new List<IExternalSensor>();
        }

        private void DisposeMethod()
        {
        }

        /// <summary>
        /// Releases all resources used by this <see cref=" ExternalSensors"/>.
        /// </summary>
        /// <param name="disposing">if <c>true</c>, dispose managed objects.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing) DisposeMethod();
        }
        /// <summary>
        /// Releases all resources used by this <see cref=" ExternalSensors"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            // Stops a finalizer in a derived class from repeating cleanup after Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of external sensors.
        /// </summary>
        List<IExternalSensor> IExternalSensors.ExternalSensors
        {
            // Reachable only through the IExternalSensors interface, because the property is
            // implemented explicitly.
            get
            {
                // The live list is returned rather than a copy, so callers add and remove sensors
                // through this property and see each other's changes.
                return _externalSensors;
            }
        }

        #endregion
    }
}
