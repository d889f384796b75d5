using System;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Versions gathered from the engine's command responses after <see cref="FIFEngine.GetVersions"/>.
    /// A response line is "name: value", e.g. "Serial Number: 1234"; the name is compared without
    /// case and spaces. Kit lines name a kit: "Appkit", "Confkit", "OsImgkit" or "Prodkit".
    /// </summary>
    public class VersionsResponseEventArgs : EventArgs
    {
        public string ProductIdentification { get; set; }
        public string SwCombination { get; set; }
        public string AppKit { get; set; }
        public string Bootloader { get; set; }
        public string ConfKit { get; set; }
        public string OsImgKit { get; set; }
        public string ProdKit { get; set; }
        public string SerialNumber { get; set; }
        public string UpStatus { get; set; }

        public void Clear()
        {
            ProductIdentification = SwCombination = AppKit = Bootloader = ConfKit = null;
            OsImgKit = ProdKit = SerialNumber = UpStatus = null;
        }

        /// <summary>
        /// Takes a kit line; returns false (and keeps nothing) for any other line.
        /// </summary>
        public bool ParseKitsAndAdd(string response)
        {
            string name, value;
            if (!Split(response, out name, out value))
                return false;
            switch (name)
            {
                case "appkit": AppKit = value; return true;
                case "confkit": ConfKit = value; return true;
                case "osimgkit": OsImgKit = value; return true;
                case "prodkit": ProdKit = value; return true;
                default: return false;
            }
        }

        /// <summary>
        /// Takes a version line; lines of other names are ignored.
        /// </summary>
        public void ParseAndAdd(string response)
        {
            string name, value;
            if (!Split(response, out name, out value))
                return;
            switch (name)
            {
                case "productidentification": ProductIdentification = value; break;
                case "swcombination": SwCombination = value; break;
                case "bootloader": Bootloader = value; break;
                case "serialnumber": SerialNumber = value; break;
                case "upstatus": UpStatus = value; break;
            }
        }

        private static bool Split(string response, out string name, out string value)
        {
            name = value = null;
            int colon = response == null ? -1 : response.IndexOf(':');
            if (colon < 0)
                return false;
            name = response.Substring(0, colon).Replace(" ", "").ToLowerInvariant();
            value = response.Substring(colon + 1).Trim();
            return true;
        }
    }
}
