/*
 * Publishes the identifiers and formats listed in the assembly's embedded resources, and creates a
 * CaptureDevice for any listed identifier. The lists are loaded once, in the constructor. Create
 * returns null for unknown identifiers, and disposal does nothing.
 */
using System;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.Devices {
    public class DevicePlugin : IDevicePlugin {

        private string[] identifiers;
        private string[] formats;

        private void ReleaseUnmanaged() {
        }

        public DevicePlugin() {
            InitIDsAndFormats();
        }

        private void DisposeManaged() {
            ReleaseUnmanaged();
        }

        public void InitIDsAndFormats() {
            ResourceManager resources;
            Assembly assembly = null;
            char[] formatSeparators;
            char[] idSeparators;
            string[] resourceNames = null;
            resources = null;
            assembly = Assembly.GetExecutingAssembly();
            resourceNames = assembly.GetManifestResourceNames();
            // Uses the first manifest resource name without its last extension as the base name,
            // so "X.Strings.resources" becomes "X.Strings". An assembly without resources makes
            // the [0] index throw.
            resources = new ResourceManager(Path.GetFileNameWithoutExtension(resourceNames[0]), assembly);

            idSeparators = new char[1];
            idSeparators[0] = '|';
            // A value such as "A|B" becomes ["A", "B"]; a missing ID string yields null from
            // GetString, so Split throws.
            identifiers = (resources.GetString("ID")).Split(idSeparators);
            formatSeparators = new char[1];
            formatSeparators[0] = '|';
            formats = (resources.GetString("FORMAT")).Split(formatSeparators);
        }

        public virtual string[] Identifiers {
            get {
                return identifiers;
            }
        }

        public virtual string[] Formats {
            get {
                return formats;
            }
        }

        public virtual void Initialize() {
        }

        public virtual IDevice Create(string ID) {
            int index;
            IDevice device = null;
            device = null;
            // Matching uses ordinal, case-sensitive string equality, and the first hit ends the
            // search.
            for (index = 0; index < identifiers.Length; index++) {
                if (identifiers[index] == ID) {
                    device = new Valvobex.Cronos.Net.Devices.Camera.IR.CaptureDevice(ID);
                    break;
                }
            }

            return device;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing == true) {
                DisposeManaged();
            } else {
                ReleaseUnmanaged();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
