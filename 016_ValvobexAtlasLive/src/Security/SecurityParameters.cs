/*
 * Holds certificate settings: a storage directory, a base name, a common name and a timeout that
 * defaults to ten seconds. The path constructor turns backslashes into forward slashes, ends the
 * path with a slash and creates the directory if it is missing. It then builds the base name from
 * the entry assembly name, or the executing assembly name when there is none, plus the machine
 * name. The parameterless constructor passes a certs folder under application data to the path
 * constructor. The four-argument constructor stores its values as given and keeps the default
 * timeout when the timeout is null.
 */
using System;
using System.IO;
using System.Reflection;

namespace Valvobex.Atlas.Live.Security
{
    /// <summary>
    /// Required parameters for security.
    /// </summary>
    public class SecurityParameters
    {
        /// <summary>
        /// For timeout.
        /// </summary>
        public TimeSpan? Timeout { get; set; } = TimeSpan.FromSeconds(10);

        public SecurityParameters(string path)
        {
            this.CertificatePath = path.Replace('\\', '/');
            this.CertificatePath += "/";
            if (!Directory.Exists(CertificatePath))
            {
                Directory.CreateDirectory(CertificatePath);
            }
            try
            {
                string name = string.Empty;
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    name += entryAssembly.GetName().Name;
                }
                else
                {
                    name = Assembly.GetExecutingAssembly().GetName().Name;
                }

                // For example, assembly "My.App" on machine "HOST1" becomes "My-App-HOST1" after
                // the dot replacement below.
                name += "-" + Environment.MachineName;

                this.BaseName = name.Replace('.', '-');
                this.CommonName = this.BaseName;

            }
            catch
            {
                // If name building throws, CommonName stays unset.
                this.BaseName = "atlas-cronos";
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public SecurityParameters()
            : this($"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\certs")
        {
        }

        public SecurityParameters(string pathToStoreCertificates, string baseName, string commonName, TimeSpan? timeout)
        {
            CertificatePath = pathToStoreCertificates;
            BaseName = baseName;
            CommonName = commonName;
            if (timeout.HasValue)
            {
                Timeout = timeout.Value;
            }
        }

        /// <summary>
        /// Gets or sets crt path. Defaults to %appdata%/certs
        /// </summary>
        public string CertificatePath { get; set; }

        /// <summary>
        /// Gets and sets the base name
        /// </summary>
        public string BaseName { get; set; }

        /// <summary>
        /// Gets or sets the target DN.
        /// </summary>
        public string CommonName { get; set; }
    }
}
