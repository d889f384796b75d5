/* Stands in for the native camera discovery of the thermal camera SDK c_thermal_sdk.dll for
   016 Valvobex.Atlas.Live: the functions AtlasCoreDiscovery imports. 016's build compiles it to
   libc_thermal_sdk.so, which Mono loads for that DllImport name.
   The one camera on the network is the camera emulator of the SDK wrapper stand-in
   (stubs/VALVOBEXCameraAdapter): device id EMULATOR_1, name "Camera Emulator", at the address in
   the environment variable VALVOBEX_EMULATOR_IP, else 127.0.0.1 (the wrapper's Find answers
   that address with the same identity). No network traffic is sent. A scan runs on its own
   thread until stopped: on the network interface (2) it reports the camera once through the
   found callback; on any other interface it finds nothing. Stop ends the thread; no callback
   runs after stop returns. Strings are UTF-8. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

#define INTERFACE_NETWORK 2

typedef void (*found_fn)(void *discovered_camera, void *context);
typedef void (*error_fn)(void *adapter, void *error, void *context);
typedef void (*lost_fn)(void *identity, void *context);
typedef void (*finished_fn)(void *adapter, void *context);

typedef struct identity { char device_id[32]; char ip_address[64]; } identity;
typedef struct discovered_camera { identity id; char display_name[32]; } discovered_camera;

typedef struct discovery {
    pthread_mutex_t lock;
    pthread_cond_t wake;
    pthread_t thread;
    int running, stop, comm_interface;
    found_fn on_found;
    void *context;
    discovered_camera camera;
} discovery;

static const char *camera_ip(void)
{
    const char *ip = getenv("VALVOBEX_EMULATOR_IP");
    return ip && *ip ? ip : "127.0.0.1";
}

void *CTS_Discovery_alloc(void)
{
    discovery *d = (discovery *)calloc(1, sizeof(discovery));
    pthread_mutex_init(&d->lock, NULL);
    pthread_cond_init(&d->wake, NULL);
    return d;
}

static void *scan_thread(void *p)
{
    discovery *d = (discovery *)p;
    if ((d->comm_interface & INTERFACE_NETWORK) && d->on_found)
        d->on_found(&d->camera, d->context);
    pthread_mutex_lock(&d->lock);
    while (!d->stop)
        pthread_cond_wait(&d->wake, &d->lock);
    pthread_mutex_unlock(&d->lock);
    return NULL;
}

void CTS_Discovery_stop(void *p)
{
    discovery *d = (discovery *)p;
    if (!d || !d->running)
        return;
    pthread_mutex_lock(&d->lock);
    d->stop = 1;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    pthread_join(d->thread, NULL);
    d->running = 0;
}

void CTS_Discovery_free(void *p)
{
    discovery *d = (discovery *)p;
    if (!d)
        return;
    CTS_Discovery_stop(d);
    pthread_cond_destroy(&d->wake);
    pthread_mutex_destroy(&d->lock);
    free(d);
}

void CTS_Discovery_scan(void *p, int comm_interface, found_fn on_found, error_fn on_error,
                        lost_fn on_lost, finished_fn on_finished, void *context)
{
    discovery *d = (discovery *)p;
    (void)on_error; (void)on_lost; (void)on_finished; /* the emulated camera never fails or goes */
    if (!d)
        return;
    CTS_Discovery_stop(d);
    strcpy(d->camera.id.device_id, "EMULATOR_1");
    strncpy(d->camera.id.ip_address, camera_ip(), sizeof(d->camera.id.ip_address) - 1);
    strcpy(d->camera.display_name, "Camera Emulator");
    d->comm_interface = comm_interface;
    d->on_found = on_found;
    d->context = context;
    d->stop = 0;
    d->running = pthread_create(&d->thread, NULL, scan_thread, d) == 0;
}

unsigned char CTS_Discovery_isScanning(void *p)
{
    discovery *d = (discovery *)p;
    return d && d->running;
}

void *CTS_DiscoveredCamera_getIdentity(void *p) { return p ? &((discovered_camera *)p)->id : NULL; }
const char *CTS_DiscoveredCamera_getDisplayName(void *p) { return p ? ((discovered_camera *)p)->display_name : ""; }
const char *CTS_Identity_getDeviceId(void *p) { return p ? ((identity *)p)->device_id : ""; }
const char *CTS_Identity_getIpAddress(void *p) { return p ? ((identity *)p)->ip_address : ""; }
