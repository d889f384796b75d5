/* Stands in for the native GigE camera wrapper Valvobex.Atlas.SpinnakerWrapper.dll (the maker's C
   wrapper around a GigE camera SDK) for 011 Valvobex.Atlas.Gigevision: the functions that
   NativeSpinnakerWrapper and NativeDiscovery import. 011's build compiles it to
   libValvobex.Atlas.SpinnakerWrapper.so, which Mono loads for that DllImport name.
   It holds one emulated GigE camera; no network traffic is sent. Its address is the environment
   variable GIGEVISION_CAMERA_IP, else 127.0.0.1. Discovery lists it; connect succeeds for its
   address only (else 1 = CameraNotFound). The camera keeps the nodes written to it (integer,
   float, bool, enumeration; one table for the process) and answers them back; a node it does not
   hold, or of another type, gives 3. Grabbing delivers frames at about 30 per second, each an FFF
   container as 009's ImgProc.ValvobexFileFormat describes it (header "FFF\0" "II", one index entry
   FFF_TAGID_Pixels with sub tag FFF_Pixels_PNG) holding a 16-bit grey PNG (stored deflate blocks) of
   Width x Height samples of a diagonal ramp that moves one step a frame. Return codes: 0 OK,
   1 CameraNotFound (not connected / wrong address), 2 Timeout (grab while not grabbing), 3 no such
   node. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define ERR_OK 0
#define ERR_CAMERA_NOT_FOUND 1
#define ERR_TIMEOUT 2
#define ERR_NO_NODE 3

enum node_type { NODE_INT, NODE_FLOAT, NODE_BOOL, NODE_ENUM, NODE_CMD };

typedef struct node {
    char name[64];
    int type;
    int ivalue;     /* int, bool, enum value; times executed for a command */
    float fvalue;
    struct node *next;
} node;

typedef struct case_t { int enabled; float low, high; } case_t;

/* The camera: one per process, shared by every handle. */
static pthread_mutex_t cam_lock = PTHREAD_MUTEX_INITIALIZER;
static node *nodes;
static int cam_initialized;
static const case_t cases[] = { { 1, -20.0f, 120.0f }, { 1, 0.0f, 650.0f }, { 0, 300.0f, 2000.0f } };
#define NUM_CASES ((int)(sizeof(cases) / sizeof(cases[0])))

typedef struct handle {
    int connected;
    int grabbing;
    unsigned frame_no;
    uint8_t *frame;
    int frame_capacity;
} handle;

typedef struct discovery { int count; } discovery;

static const char *camera_ip(void)
{
    const char *ip = getenv("GIGEVISION_CAMERA_IP");
    return ip && *ip ? ip : "127.0.0.1";
}

static node *find_node(const char *name)
{
    node *n;
    for (n = nodes; n; n = n->next)
        if (strcmp(n->name, name) == 0)
            return n;
    return NULL;
}

static node *add_node(const char *name, int type, int ivalue, float fvalue)
{
    node *n = (node *)calloc(1, sizeof(node));
    strncpy(n->name, name, sizeof(n->name) - 1);
    n->type = type;
    n->ivalue = ivalue;
    n->fvalue = fvalue;
    n->next = nodes;
    nodes = n;
    return n;
}

/* The nodes the camera has when switched on (called with cam_lock held). */
static void init_camera(void)
{
    if (cam_initialized)
        return;
    cam_initialized = 1;
    add_node("Width", NODE_INT, 160, 0);
    add_node("Height", NODE_INT, 120, 0);
    add_node("CameraCapabilities", NODE_INT, 0x100, 0);
    add_node("CurrentFOV", NODE_ENUM, 0, 0);
    add_node("NUCMode", NODE_ENUM, 1, 0);
    add_node("NUCAction", NODE_CMD, 0, 0);
    add_node("NumCases", NODE_INT, NUM_CASES, 0);
    add_node("QueryCase", NODE_INT, 0, 0);
    add_node("CurrentCase", NODE_INT, 0, 0);
    add_node("FocusPos", NODE_INT, 0, 0);
    add_node("FocusDistance", NODE_FLOAT, 0, 1.0f);
    add_node("FocusSpeed", NODE_INT, 50, 0);
    add_node("FocusDirection", NODE_ENUM, 0, 0);
    add_node("AutoFocus", NODE_CMD, 0, 0);
}

/* The QueryCase* nodes describe the case selected by QueryCase. */
static const case_t *query_case(void)
{
    node *q = find_node("QueryCase");
    if (!q || q->ivalue < 0 || q->ivalue >= NUM_CASES)
        return NULL;
    return &cases[q->ivalue];
}

static int get_value(handle *h, const char *name, int type, int *ivalue, float *fvalue)
{
    int err = ERR_OK;
    node *n;
    const case_t *c;
    if (!h || !h->connected || !name)
        return ERR_CAMERA_NOT_FOUND;
    pthread_mutex_lock(&cam_lock);
    if (type == NODE_BOOL && strcmp(name, "QueryCaseEnabled") == 0 && (c = query_case()) != NULL)
        *ivalue = c->enabled;
    else if (type == NODE_FLOAT && strcmp(name, "QueryCaseLowLimit") == 0 && (c = query_case()) != NULL)
        *fvalue = c->low;
    else if (type == NODE_FLOAT && strcmp(name, "QueryCaseHighLimit") == 0 && (c = query_case()) != NULL)
        *fvalue = c->high;
    else if ((n = find_node(name)) == NULL || n->type != type)
        err = ERR_NO_NODE;
    else if (type == NODE_FLOAT)
        *fvalue = n->fvalue;
    else
        *ivalue = n->ivalue;
    pthread_mutex_unlock(&cam_lock);
    return err;
}

static int set_value(handle *h, const char *name, int type, int ivalue, float fvalue)
{
    int err = ERR_OK;
    node *n;
    if (!h || !h->connected || !name)
        return ERR_CAMERA_NOT_FOUND;
    pthread_mutex_lock(&cam_lock);
    n = find_node(name);
    if (n && n->type != type)
        err = ERR_NO_NODE;
    else if (strcmp(name, "CurrentCase") == 0 && (ivalue < 0 || ivalue >= NUM_CASES || !cases[ivalue].enabled))
        err = ERR_NO_NODE;
    else if (!n)
        add_node(name, type, ivalue, fvalue);
    else
    {
        n->ivalue = ivalue;
        n->fvalue = fvalue;
    }
    pthread_mutex_unlock(&cam_lock);
    return err;
}

/* ---- camera wrapper ---- */

void *VALVOBEX_Spinnaker_alloc(void)
{
    pthread_mutex_lock(&cam_lock);
    init_camera();
    pthread_mutex_unlock(&cam_lock);
    return calloc(1, sizeof(handle));
}

void VALVOBEX_Spinnaker_free(void *p)
{
    handle *h = (handle *)p;
    if (!h)
        return;
    free(h->frame);
    free(h);
}

int VALVOBEX_Spinnaker_connect(void *p, const char *ip)
{
    handle *h = (handle *)p;
    if (!h || !ip || strcmp(ip, camera_ip()) != 0)
        return ERR_CAMERA_NOT_FOUND;
    h->connected = 1;
    return ERR_OK;
}

void VALVOBEX_Spinnaker_disconnect(void *p)
{
    handle *h = (handle *)p;
    if (!h)
        return;
    h->grabbing = 0;
    h->connected = 0;
}

unsigned char VALVOBEX_Spinnaker_heartbeat(void *p)
{
    handle *h = (handle *)p;
    return h && h->connected ? 1 : 0;
}

/* The emulated frames carry no calibration table, so there is none to refresh. */
void VALVOBEX_Spinnaker_updateRbfo(void *p)
{
    (void)p;
}

int VALVOBEX_Spinnaker_startGrabbing(void *p)
{
    handle *h = (handle *)p;
    if (!h || !h->connected)
        return ERR_CAMERA_NOT_FOUND;
    h->grabbing = 1;
    h->frame_no = 0;
    return ERR_OK;
}

void VALVOBEX_Spinnaker_stopGrabbing(void *p)
{
    handle *h = (handle *)p;
    if (h)
        h->grabbing = 0;
}

static uint8_t *put16(uint8_t *b, uint16_t v) { b[0] = (uint8_t)v; b[1] = (uint8_t)(v >> 8); return b + 2; }
static uint8_t *put32(uint8_t *b, uint32_t v) { put16(b, (uint16_t)v); return put16(b + 2, (uint16_t)(v >> 16)); }
static uint8_t *put32be(uint8_t *b, uint32_t v)
{
    b[0] = (uint8_t)(v >> 24); b[1] = (uint8_t)(v >> 16); b[2] = (uint8_t)(v >> 8); b[3] = (uint8_t)v;
    return b + 4;
}

static uint32_t crc32(const uint8_t *p, size_t n)
{
    uint32_t c = 0xFFFFFFFFu;
    int k;
    while (n--)
        for (c ^= *p++, k = 0; k < 8; k++)
            c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1)));
    return ~c;
}

/* Closes a PNG chunk whose type starts at t: writes its CRC and returns the end. */
static uint8_t *end_chunk(uint8_t *t, uint8_t *end)
{
    return put32be(end, crc32(t, end - t));
}

void *VALVOBEX_Spinnaker_grabImage(void *p, int *error, int *size)
{
    enum { HEADER = 20, INDEX = 32, BLOCK = 65535 };
    handle *h = (handle *)p;
    int width = 0, height = 0, x, y, stride, rawsize, blocks, png, total, left;
    uint32_t a = 1, bsum = 0;
    uint8_t *b, *start, *t, *raw;
    float dummy;

    if (!h || !h->connected)
    {
        *error = ERR_CAMERA_NOT_FOUND;
        return NULL;
    }
    if (!h->grabbing)
    {
        *error = ERR_TIMEOUT;
        return NULL;
    }
    usleep(33000);
    get_value(h, "Width", NODE_INT, &width, &dummy);
    get_value(h, "Height", NODE_INT, &height, &dummy);
    if (width <= 0 || height <= 0 || width > 4096 || height > 4096)
    {
        *error = ERR_NO_NODE;
        return NULL;
    }
    stride = 1 + width * 2;
    rawsize = stride * height;
    blocks = (rawsize + BLOCK - 1) / BLOCK;
    png = 8 + 25 + 12 + 2 + blocks * 5 + rawsize + 4 + 12;
    total = HEADER + INDEX + png;
    if (total > h->frame_capacity)
    {
        free(h->frame);
        h->frame = (uint8_t *)malloc(total);
        h->frame_capacity = total;
    }
    b = h->frame;
    memset(b, 0, HEADER + INDEX);
    memcpy(b, "FFF\0II", 6);
    put32(b + 8, 100);                /* Version */
    put32(b + 12, HEADER);            /* IndexOffset */
    put32(b + 16, 1);                 /* NumUsedIndex */
    put16(b + HEADER, 1);             /* Tag: FFF_TAGID_Pixels */
    put16(b + HEADER + 2, 3);         /* SubTag: FFF_Pixels_PNG */
    put32(b + HEADER + 4, 100);       /* Version */
    put32(b + HEADER + 8, HEADER + INDEX);
    put32(b + HEADER + 12, png);
    b += HEADER + INDEX;

    memcpy(b, "\x89PNG\r\n\x1a\n", 8);
    b = put32be(b + 8, 13);
    t = b;
    memcpy(b, "IHDR", 4);
    b = put32be(b + 4, width);
    b = put32be(b, height);
    b[0] = 16; b[1] = 0; b[2] = 0; b[3] = 0; b[4] = 0; /* 16-bit grey, no interlace */
    b = end_chunk(t, b + 5);

    b = put32be(b, png - 8 - 25 - 12 - 12);
    t = b;
    memcpy(b, "IDAT\x78\x01", 6);
    b += 6;
    /* The rows (filter byte 0, big-endian samples) go in as stored deflate blocks. */
    raw = b + blocks * 5 + rawsize;    /* build the rows at the end, then move them into blocks */
    start = raw - rawsize;
    for (y = 0; y < height; y++)
    {
        uint8_t *row = start + y * stride;
        row[0] = 0;
        for (x = 0; x < width; x++)
        {
            uint16_t v = (uint16_t)(((x + y + h->frame_no) % 256) * 64);
            row[1 + 2 * x] = (uint8_t)(v >> 8);
            row[2 + 2 * x] = (uint8_t)v;
        }
    }
    for (x = 0; x < rawsize; x++)
    {
        a = (a + start[x]) % 65521;
        bsum = (bsum + a) % 65521;
    }
    for (left = rawsize; left > 0; left -= BLOCK)
    {
        int n = left < BLOCK ? left : BLOCK;
        b[0] = left <= BLOCK ? 1 : 0;
        put16(b + 1, (uint16_t)n);
        put16(b + 3, (uint16_t)~n);
        memmove(b + 5, start, n);
        start += n;
        b += 5 + n;
    }
    b = put32be(b, (bsum << 16) | a);
    b = end_chunk(t, b);
    b = put32be(b, 0);
    t = b;
    memcpy(b, "IEND", 4);
    end_chunk(t, b + 4);

    h->frame_no++;
    *size = total;
    *error = ERR_OK;
    return h->frame;
}

int VALVOBEX_Spinnaker_getInteger(void *p, const char *name, int *value)
{
    float f;
    return get_value((handle *)p, name, NODE_INT, value, &f);
}

int VALVOBEX_Spinnaker_setInteger(void *p, const char *name, int value)
{
    return set_value((handle *)p, name, NODE_INT, value, 0);
}

int VALVOBEX_Spinnaker_getFloat(void *p, const char *name, float *value)
{
    int i;
    return get_value((handle *)p, name, NODE_FLOAT, &i, value);
}

int VALVOBEX_Spinnaker_setFloat(void *p, const char *name, float value)
{
    return set_value((handle *)p, name, NODE_FLOAT, 0, value);
}

int VALVOBEX_Spinnaker_getBool(void *p, const char *name, int *value)
{
    float f;
    return get_value((handle *)p, name, NODE_BOOL, value, &f);
}

int VALVOBEX_Spinnaker_setBool(void *p, const char *name, int value)
{
    return set_value((handle *)p, name, NODE_BOOL, value != 0, 0);
}

int VALVOBEX_Spinnaker_getEnumInt(void *p, const char *name, int *value)
{
    float f;
    return get_value((handle *)p, name, NODE_ENUM, value, &f);
}

int VALVOBEX_Spinnaker_setEnumInt(void *p, const char *name, int value)
{
    return set_value((handle *)p, name, NODE_ENUM, value, 0);
}

/* Runs a command node the camera holds; it counts how often it ran. */
int VALVOBEX_Spinnaker_executeCmd(void *p, const char *name)
{
    handle *h = (handle *)p;
    node *n;
    int err = ERR_OK;
    if (!h || !h->connected || !name)
        return ERR_CAMERA_NOT_FOUND;
    pthread_mutex_lock(&cam_lock);
    n = find_node(name);
    if (!n || n->type != NODE_CMD)
        err = ERR_NO_NODE;
    else
        n->ivalue++;
    pthread_mutex_unlock(&cam_lock);
    return err;
}

/* ---- discovery ---- */

void *VALVOBEX_SpinnakerDiscovery_alloc(void)
{
    return calloc(1, sizeof(discovery));
}

void VALVOBEX_SpinnakerDiscovery_free(void *p)
{
    free(p);
}

/* The emulated camera is the one device on the network. */
int VALVOBEX_SpinnakerDiscovery_scan(void *p)
{
    discovery *d = (discovery *)p;
    if (!d)
        return 0;
    d->count = 1;
    return d->count;
}

static const char *device_field(void *p, int index, const char *value)
{
    discovery *d = (discovery *)p;
    return d && index >= 0 && index < d->count ? value : NULL;
}

const char *VALVOBEX_SpinnakerDiscovery_getDeviceId(void *p, int index) { return device_field(p, index, "EMU-GIGE-0001"); }
const char *VALVOBEX_SpinnakerDiscovery_getName(void *p, int index) { return device_field(p, index, "Emulated GigE camera"); }
const char *VALVOBEX_SpinnakerDiscovery_getModel(void *p, int index) { return device_field(p, index, "GigE stand-in"); }
const char *VALVOBEX_SpinnakerDiscovery_getIp(void *p, int index) { return device_field(p, index, camera_ip()); }
const char *VALVOBEX_SpinnakerDiscovery_getSubnetMask(void *p, int index) { return device_field(p, index, "255.0.0.0"); }
const char *VALVOBEX_SpinnakerDiscovery_getMac(void *p, int index) { return device_field(p, index, "02:00:00:00:00:01"); }
