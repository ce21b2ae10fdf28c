/*
 * Stand-in for the device's firmware-update side under Windows (part of libwin32stub.so:
 * win32stub.c includes this file): what 005's firmware updaters (FirmwareUpdate/_505F, _506C,
 * _506F, Hawkeye, I3000) find and talk to.
 *
 * - The vendor-in request (IOCTL af2) reads device memory from memory.bin (the word at index i in
 *   bytes 2i and 2i+1): the updaters check the VID (word 0), PID (1) and revision (10) there.
 * - The pedals are also listed on the update interfaces: the burning device (_505F), the transfer
 *   device (_506C, whose bulk pipes WinUSB opens) and the burning device of _506F.
 * - A HID bootloader (VID 04D9, PID 8022, vendor page 0xFF00, usage 1) is listed on the HID
 *   interface after the pedals. It speaks the feature-report update protocol (Hawkeye): report 1
 *   is the mode, report 2 the data (offset, length, 512 bytes), report 3 the status. It keeps the
 *   mode it is given (COMMIT restarts it in IDLE); its status follows the mode (IDLE, OPEN in
 *   UPDATE); from VERIFY on, the status report (from byte 1) is boot_status.bin, COMPLETE where
 *   that file is absent. It is also the DFU device the I3000 updater waits for.
 * - WinUSB: each device has one interface setting with a bulk-in pipe 0x81 and a bulk-out pipe
 *   0x01 of 64 bytes. WinUsb_WritePipe appends "<pipe> <hex>" to winusb.log; WinUsb_ReadPipe
 *   takes the next bytes of pipe_XX.bin (zeros where it ends).
 * Files in ZALVAZO_STUB_DIR: written: winusb.log, boot_mode.bin (and feature.log, as for the
 * pedals); read: memory.bin and pipe_XX.bin (zeros where absent), boot_status.bin (COMPLETE
 * where absent).
 */

#define BOOT_IDS "VID_04D9&PID_8022"
#define BOOT_INSTANCE_ID "HID\\VID_04D9&PID_8022\\7&1B2C3D4E&0&0000"
#define BOOT_FEATURE_LEN 519

enum { BOOT_MODE_REPORT = 1, BOOT_DATA_REPORT = 2, BOOT_STATUS_REPORT = 3 };
enum { MODE_IDLE, MODE_UPDATE, MODE_VERIFY, MODE_TEST, MODE_COMMIT };
enum { STATUS_IDLE, STATUS_OPEN, STATUS_BUSY, STATUS_COMPLETE };

static const GUID UPDATE_GUIDS[] = {
    { 0x1711692b, 0x5126, 0x40b1, { 0xa0, 0x51, 0x65, 0x67, 0x03, 0xe8, 0x1e, 0xc6 } },
    { 0x98bcb86f, 0xeda9, 0x49b8, { 0x97, 0xdc, 0x2c, 0xd8, 0xa4, 0x4f, 0xec, 0x7f } },
    { 0x0be7f0b5, 0x0423, 0x43b9, { 0x9e, 0x04, 0xde, 0x4c, 0xc0, 0x57, 0x3e, 0xb3 } } };
static const char BOOT_PREPARSED[] = "bootloader";
static const void *boot_preparsed(void) { return BOOT_PREPARSED; }

static char boot[MAX_HANDLES];
static long pipe_offset[MAX_HANDLES][2];

/* The devices listed on g besides the pedals' own interfaces. */
static DWORD updater_devices(const GUID *g)
{
    for (size_t i = 0; i < sizeof UPDATE_GUIDS / sizeof UPDATE_GUIDS[0]; i++)
        if (!memcmp(g, &UPDATE_GUIDS[i], 16)) return 1;
    return !memcmp(g, &HID_GUID, 16);
}

/* 1 for the pedals, 2 for the bootloader (the second device on the HID interface). */
static DWORD device_number(const GUID *g, DWORD index) { return 1 + (!memcmp(g, &HID_GUID, 16) && index == 1); }
static const char *device_instance_id(DWORD number) { return number == 2 ? BOOT_INSTANCE_ID : instance_id(); }
static int boot_link(const char *upper) { return strstr(upper, BOOT_IDS) != NULL; }

static void updater_open(int i, const char *upper)
{
    boot[i] = (char)boot_link(upper);
    pipe_offset[i][0] = pipe_offset[i][1] = 0;
}

static int boot_handle(void *h) { int i = slot(h); return i >= 0 && boot[i]; }

static BOOL boot_attributes(HIDD_ATTRIBUTES *a)
{
    a->vid = 0x04D9;
    a->pid = 0x8022;
    a->version = 0x0100;
    return 1;
}

static int boot_caps(HIDP_CAPS *c)
{
    memset(c, 0, sizeof *c);
    c->usage = 1;
    c->usagePage = 0xff00;
    c->featureLen = BOOT_FEATURE_LEN;
    c->linkNodes = 1;
    c->featValues = 3;
    return HIDP_STATUS_SUCCESS;
}

/* Feature values: the mode (usage 1), the data (usages 2 to 4) and the status (usages 5, 6). */
static int boot_value_caps(int type, HIDP_VALUE_CAPS *caps, uint16_t *length)
{
    static const uint16_t first[3] = { 1, 2, 5 }, last[3] = { 1, 4, 6 };
    uint16_t n = type == 2 ? 3 : 0;
    if (n > *length) n = *length;
    for (uint16_t i = 0; i < n; i++) {
        memset(&caps[i], 0, sizeof caps[i]);
        caps[i].usagePage = 0xff00;
        caps[i].reportId = (uint8_t)(BOOT_MODE_REPORT + i);
        caps[i].isRange = first[i] != last[i];
        caps[i].usage = first[i];
        caps[i].reserved1 = last[i];
        caps[i].bitSize = 8;
        caps[i].reportCount = 1;
        caps[i].dataIndex = i;
    }
    *length = n;
    return HIDP_STATUS_SUCCESS;
}

static uint8_t boot_mode(void)
{
    uint8_t mode;
    load("boot_mode.bin", 0, &mode, 1);
    return mode;
}

static BOOL boot_get_feature(uint8_t *b, DWORD n)
{
    static const uint8_t status[5] = { STATUS_IDLE, STATUS_OPEN, STATUS_COMPLETE, STATUS_COMPLETE, STATUS_COMPLETE };
    uint8_t id = b[0], mode = boot_mode();
    memset(b, 0, n);
    b[0] = id;
    if (n < 2) return 1;
    if (id == BOOT_MODE_REPORT) b[1] = mode;
    else if (id == BOOT_STATUS_REPORT && (mode < MODE_VERIFY || !load("boot_status.bin", 0, b + 1, n - 1)))
        b[1] = mode < 5 ? status[mode] : STATUS_IDLE;
    return 1;
}

static void boot_set_feature(const uint8_t *b, DWORD n)
{
    uint8_t mode;
    if (n < 2 || b[0] != BOOT_MODE_REPORT) return;
    mode = b[1] == MODE_COMMIT ? MODE_IDLE : b[1];
    save("boot_mode.bin", &mode, 1);
}

/* ---- winusb: the WinUSB handle is the device handle ---- */

typedef struct { uint8_t length, type, number, alternate, endpoints, cls, subclass, protocol, name; } USB_INTERFACE_DESCRIPTOR;
typedef struct { int type; uint8_t id; uint16_t maxPacket; uint8_t interval; } WINUSB_PIPE_INFORMATION;

BOOL WinUsb_Initialize(void *device, void **winusb)
{
    if (slot(device) < 0) return fail(6);
    *winusb = device;
    return 1;
}

BOOL WinUsb_Free(void *winusb) { return slot(winusb) < 0 ? fail(6) : 1; }

BOOL WinUsb_QueryInterfaceSettings(void *h, uint8_t alternate, USB_INTERFACE_DESCRIPTOR *d)
{
    if (slot(h) < 0) return fail(6);
    if (alternate != 0) return fail(259);
    memset(d, 0, sizeof *d);
    d->length = 9;
    d->type = 4;
    d->endpoints = 2;
    d->cls = 0xff;
    return 1;
}

BOOL WinUsb_QueryPipe(void *h, uint8_t alternate, uint8_t index, WINUSB_PIPE_INFORMATION *p)
{
    if (slot(h) < 0) return fail(6);
    if (alternate != 0 || index > 1) return fail(259);
    p->type = 2;
    p->id = index == 0 ? 0x81 : 0x01;
    p->maxPacket = 64;
    p->interval = 0;
    return 1;
}

BOOL WinUsb_SetPipePolicy(void *h, uint8_t pipe, DWORD policy, DWORD length, const void *value) { return slot(h) < 0 ? fail(6) : 1; }

BOOL WinUsb_WritePipe(void *h, uint8_t pipe, const uint8_t *buffer, DWORD n, DWORD *sent, OVERLAPPED *ov)
{
    char name[8];
    if (slot(h) < 0) return fail(6);
    snprintf(name, sizeof name, "%02x", pipe);
    record("winusb.log", name, buffer, n);
    *sent = n;
    return complete(ov, n);
}

BOOL WinUsb_ReadPipe(void *h, uint8_t pipe, uint8_t *buffer, DWORD n, DWORD *got, OVERLAPPED *ov)
{
    char name[16];
    int i = slot(h);
    if (i < 0) return fail(6);
    snprintf(name, sizeof name, "pipe_%02x.bin", pipe);
    load(name, pipe_offset[i][pipe >> 7], buffer, n);
    pipe_offset[i][pipe >> 7] += n;
    *got = n;
    return complete(ov, n);
}

BOOL WinUsb_GetOverlappedResult(void *h, OVERLAPPED *ov, DWORD *n, BOOL wait) { return GetOverlappedResult(h, ov, n, wait); }
