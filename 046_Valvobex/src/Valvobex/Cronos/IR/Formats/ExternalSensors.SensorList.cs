/*
 * Holds a list of external sensors that starts empty and is reachable only through the explicit
 * IExternalSensors property, alongside the standard dispose pattern.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IR.Formats
{
    public class ExternalSensors : IExternalSensors, IDisposable
    {
        private List<IExternalSensor> sensors;

        private void Cleanup()
        {
        }

        public ExternalSensors()
        {
            sensors = new List<IExternalSensor>();
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so callers that add or remove entries
        /// change this object's contents.
        /// </summary>
        List<IExternalSensor> IExternalSensors.ExternalSensors
        {
            get
            {
                return sensors;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Cleanup();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
