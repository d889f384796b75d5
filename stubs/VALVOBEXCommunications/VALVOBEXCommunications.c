/* Stands in for the native UVC camera scanner of VALVOBEXCommunications.dll for 016
   Valvobex.Atlas.Live: the functions UsbScanner imports. 016's build compiles it to
   libVALVOBEXCommunications.so, which Mono loads for that DllImport name.
   The one emulated camera (stubs/VALVOBEXCameraAdapter) is not a USB device and no USB camera is
   attached here, so a scan finds none: it returns 0, and no index resolves or has an id. */
#include <stdlib.h>

typedef struct uvc_scanner { int count; } uvc_scanner;

void *VALVOBEX_UVC_UvcScanner_alloc(void) { return calloc(1, sizeof(uvc_scanner)); }
void VALVOBEX_UVC_UvcScanner_free(void *p) { free(p); }
int VALVOBEX_UVC_UvcScanner_scan(void *p) { return p ? ((uvc_scanner *)p)->count : 0; }
const char *VALVOBEX_UVC_UvcScanner_getDeviceId(void *p, int index) { (void)p; (void)index; return ""; }
const char *VALVOBEX_UVC_UvcScanner_getName(void *p) { (void)p; return ""; }
unsigned char VALVOBEX_UVC_UvcScanner_resolve(void *p, int index) { return p && index >= 0 && index < ((uvc_scanner *)p)->count; }
