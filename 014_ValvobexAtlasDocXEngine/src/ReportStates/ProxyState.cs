/*
 * Holds an image's typed data in one of three properties, and only those three are serialized.
 * Specific and GetProxyObjectType give type-neutral access to them.
 */
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    public class ProxyState
    {
        public IR Thermal { get; set; }

        public Photo Photo { get; set; }

        public Profile Profile { get; set; }

        /// <summary>
        /// No-serialize, just a wrapper to give access to the proper object
        /// </summary>
        [JsonIgnore]
        public BaseProxyObject Specific {
            get
            {
                // When several are set, Thermal takes precedence over Photo, and Photo over
                // Profile.
                if (Thermal != null)
                    return Thermal;

                if (Photo != null)
                    return Photo;

                if (Profile != null)
                    return Profile;

                return null;
            }
        }

        public static string GetProxyObjectType(object proxyObject)
        {
            // Returns the same "IR" tag that ImageState compares against to pick a width. Null or
            // unknown objects give null.
            if (proxyObject is IR)
                return "IR";
            if (proxyObject is Photo)
                return "PHOTO";
            if (proxyObject is Profile)
                return "PROFILE";
            return null;
        }
    }
}
