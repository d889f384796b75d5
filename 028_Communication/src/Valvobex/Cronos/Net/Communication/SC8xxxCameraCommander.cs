using Valvobex.Cronos.Net.Communication;

namespace Valvobex.Cronos.Net.Communication
{
  
    /// <summary>
    /// This class implement some of the methods needed to configure a
    /// LU SU SC cameras.
    /// </summary>
    /// <remarks>
    /// Each method return zero in case of success.
    /// Use GetLastError() to get the error-message in case of failed method.
    /// </remarks>
    public class SC8xxxCameraCommander
        : RTreeCommunication
    {

        public SC8xxxCameraCommander( )
			: base()
        {            
		}

		public int GetChannelMaxLimit()
		{
			// The limit is fixed at zero, so callers get no usable channel range from this class.
			const int kChannelMaxLimit = 0;
			return kChannelMaxLimit;
		}

		}
}
