/// <summary>
/// The engine's image layouts that IRSDKFactory hands to IRSDK_Format.
/// </summary>
public enum MTX_IRIMG
{
    MTX_IRIMG_NULL,
    MTX_IRIMG_VALVOBEX,
    MTX_IRIMG_THV400,
    MTX_IRIMG_THV500,
    MTX_IRIMG_THV9XX,
    MTX_IRIMG_THV1000,
    MTX_IRIMG_TIFF
}
