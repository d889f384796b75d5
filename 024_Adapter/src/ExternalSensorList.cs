/// <summary>
/// Keeps the native image pointer passed to the internal constructor; Measurements can be set only
/// inside this class and starts null.
/// </summary>
public class ExternalSensorList
{
    //Instance of unmanaged class
    private unsafe NativeImage* _externalSensorCollection;

    public ExternalSensorInfo[] Measurements
    {
        get;
        private set; 
    }

    internal unsafe ExternalSensorList(NativeImage* externalSensorCollection)
    {
        _externalSensorCollection = externalSensorCollection;
    }
}
