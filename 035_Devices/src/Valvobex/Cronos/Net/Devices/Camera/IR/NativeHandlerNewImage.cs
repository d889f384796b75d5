/*
 * Defines an unsafe callback signature that passes image data as a raw byte pointer plus an
 * integer size.
 */
namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    public unsafe delegate void NativeHandlerNewImage(byte* pImageData, int size);
}
