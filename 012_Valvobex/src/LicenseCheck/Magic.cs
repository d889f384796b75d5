namespace Valvobex.LicenseCheck
{
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// The Magic (for the License).
    /// </summary>
    internal static class Magic
    {
        /// <summary>
        /// The Demo Magic Number.
        /// </summary>
        public const int Demo = 67;

        /// <summary>
        /// The Valid Magic Number.
        /// </summary>
        public const int Valid = 313;

        /// <summary>
        /// The Not Valid Magic Number.
        /// </summary>
        public const int NotValid = 7;

        /// <summary>
        /// The machine identifier.
        /// </summary>
        private static string _machineId;

        #region Utils

        /// <summary>
        /// Return the valid magic number.
        /// </summary>
        /// <returns>The magic number with a valid license.</returns>
        internal static int ValidMagicNumber()
        {
            // The checker and this library must compute the same value for each status, which
            // needs the same status constants, the same machine identifier and the same text
            // layout.
            return MagicNumber(Magic.Valid);
        }

        /// <summary>
        /// Return the demo magic number.
        /// </summary>
        /// <returns>The demo magic number.</returns>
        internal static int DemoMagicNumber()
        {
            return MagicNumber(Magic.Demo);
        }

        /// <summary>
        /// Return the not valid magic number.
        /// </summary>
        /// <returns>The not valid magic number.</returns>
        internal static int NotValidMagicNumber()
        {
            return MagicNumber(Magic.NotValid);
        }

        /// <summary>
        /// Computes the magic number.
        /// </summary>
        /// <param name="licenseStatus">The license status.</param>
        /// <returns>The magic number to be reported.</returns>
        public static int MagicNumber(int licenseStatus)
        {
            // Hashes the text formed by the status, then the machine identifier, then a fixed
            // line. Changing the order, the content or the encoding changes every result and
            // breaks agreement with the checker.
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(licenseStatus);
                    writer.Write(MachineId());
                    writer.WriteLine("TAKE ME THERE!");
                    // Flush is needed before rewinding; otherwise the buffered text is not yet in
                    // the stream and the hash covers fewer bytes.
                    writer.Flush();
                    stream.Seek(0, SeekOrigin.Begin);

                    byte[] data;
                    using (var sha512 = new SHA512Managed())
                    {
                        data = sha512.ComputeHash(stream);
                    }

                    // The 64-byte SHA-512 digest is folded into a single int, because a process
                    // exit code is an int.
                    return ComputeHash(data);
                }
            }
        }

        /// <summary>
        /// Machines the identifier.
        /// </summary>
        /// <returns>The machine identifier string.</returns>
        private static string MachineId()
        {
            // Cached after the first non-empty result. An empty identifier is not cached, so every
            // call then queries WMI again.
            if (!string.IsNullOrWhiteSpace(_machineId))
            {
                return _machineId;
            }

            var builder = new StringBuilder();

            try
            {
                ManagementClass processorManagementClass = new ManagementClass("win32_processor");
                ManagementObjectCollection processors = processorManagementClass.GetInstances();
                foreach (ManagementObject processor in processors)
                {
                    var processorId = processor.Properties["processorID"];
                    if (processorId != null && processorId.Value != null)
                    {
                        builder.Append(processorId.Value.ToString());
                        // Only the first processor with an identifier is used, so machines with
                        // several processors give one stable value.
                        break;
                    }
                }
            }
            catch
            {
            }

            // Falls back to disk serial numbers only when no processor identifier was found. All
            // serials are concatenated in the order WMI returns them.
            if (builder.Length == 0)
            {
                try
                {
                    ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                    foreach (ManagementObject processor in mos.Get())
                    {
                        var serial = processor["SerialNumber"];
                        if (serial != null)
                        {
                            builder.Append(serial.ToString());
                        }
                    }
                }
                catch
                {
                }
            }

            // The last fallback concatenates the MAC addresses of adapters that are up, so the
            // result can change when adapters go up or down.
            if (builder.Length == 0)
            {
                try
                {
                    var adapters = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up).Select(x => x.GetPhysicalAddress().ToString());
                    foreach (var adapter in adapters)
                    {
                        builder.Append(adapter);
                    }
                }
                catch
                {
                }
            }

            // Can be empty if every source failed. The hash is then still computed, from the
            // status and the fixed text alone.
            _machineId = builder.ToString();

            return _machineId;
        }

        /// <summary>
        /// Computes the hash of an array of bytes as an integer.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The integer hash.</returns>
        private static int ComputeHash(params byte[] data)
        {
            unchecked
            {
                // FNV-1a 32-bit offset basis. The cast needs unchecked because the value exceeds
                // int.MaxValue.
                int hash = (int)2166136261;

                for (int i = 0; i < data.Length; i++)
                {
                    // FNV-1a step: XOR with the byte, then multiply by the FNV prime; overflow
                    // wraps by design.
                    hash = unchecked((hash ^ data[i]) * 16777619);
                }

                // Final shift and mix steps spread the bits over the whole int. The right shifts
                // are arithmetic on int, so the sign bit is copied in; any reimplementation must
                // do the same.
                hash += (hash << 13);
                hash ^= (hash >> 7);
                hash += (hash << 3);
                hash ^= (hash >> 17);
                hash += (hash << 5);

                return hash;
            }
        }

        #endregion
    }
}
