/*
 * Keeps an initially empty list of external sensors, reachable through an explicit
 * IExternalSensors property, and follows the standard dispose pattern.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class ExternalSensors : IExternalSensors, IDisposable
    {
        public ExternalSensors()
        {
            cif = new List<IExternalSensor>();
        }

        private void ReleaseResources()
        {
        }

        List<IExternalSensor> IExternalSensors.ExternalSensors
        {
            // Returns the stored list itself, not a copy, so callers that add or remove sensors
            // change this object's contents.
            get { return cif; }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
