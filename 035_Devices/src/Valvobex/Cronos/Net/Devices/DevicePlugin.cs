using System;
using System.Text;
using System.Reflection;
using Valvobex.Cronos.Net.Devices.Camera.IR;

namespace Valvobex.Cronos.Net.Devices
{
    public class DevicePlugin : IDevicePlugin
    {
        #region Constructor
        public DevicePlugin()
            : base()
        {
           InitIDsAndFormats();
        }
        #endregion

        #region Destructor
        /// <summary>
        /// The finalizer passes false so only unmanaged cleanup would run here.
        /// </summary>
        ~DevicePlugin()
        {
            Dispose(false);
        }
        #endregion

        // Strings used to hold ID's and formats given to the DeviceFrameWork
        public void InitIDsAndFormats()
        {
            System.Resources.ResourceManager resMan = null;

            Assembly assembly = null;
            string[] cfilename = null;
            resMan = null;

            assembly=System.Reflection.Assembly.GetExecutingAssembly();
            cfilename = assembly.GetManifestResourceNames();
            // The resource base name comes from the first manifest resource only, so this plug-in
            // assumes a single embedded resource; with none, indexing the empty array throws.
            resMan=new System.Resources.ResourceManager(System.IO.Path.GetFileNameWithoutExtension(cfilename[0]), assembly);

            // Both values are pipe-separated lists; a missing key makes GetString return null and
            // Split then throws, so the constructor fails.
            m_identifiers = resMan.GetString("ID").Split('|');
            m_format = resMan.GetString("FORMAT").Split('|');

        }

        #region Identifiers

        public virtual string[] Identifiers
        {
            get
            {
                return m_identifiers;
            }
        }

        private string[] m_identifiers;
        #endregion
        
     
        #region Formats
        public virtual string[] Formats
        {
            get
            {
                return m_format;
            }
        }

        private string[] m_format;

        #endregion

        #region Initialize

        public virtual void Initialize()
        {
        }

        #endregion

        //Should create the correct device implementing the given ID
        #region Create

        public virtual IDevice Create(string ID)
        {
            IDevice device = null;

            device = null;
            // Matching is exact and case-sensitive; an unknown ID returns null rather than
            // throwing.
            for (int i = 0; i < m_identifiers.Length; i++)
            {
                if (m_identifiers[i] == ID)
                {
                    // Every listed identifier maps to the same camera type, which receives the
                    // requested ID.
                    device = new Camera.IR.RTSPCamera(ID);
                    break;
                }
            }
            return device;
        }
        #endregion


        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
        }

        ///<summary>
        ///Releases resources held by this object.
        ///</summary>
        public void Dispose()
        {
            // Call protected Dispose method and let GC know
            // the object should be cleaned up when you dispose it.
            Dispose(true);

            //Let the GC know there is no need to call the destructor.
            System.GC.SuppressFinalize(this);
        }


        #endregion

    }
}
