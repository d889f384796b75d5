/// <summary>
/// Reads the state code of a native error and, when it is nonzero, throws a ValvobexIRException
/// built from that error.
/// </summary>
internal static unsafe class ErrorHandler
{
    public static void ThrowIfFailed(NativeError* d)
    {
        if ((int)Module1.ReadStateCode(d) != 0)
        {
            //Throw error
            throw new Valvobex.Cronos.IRSdk.Adapter.ValvobexIRException(d);
        }
    }
}
