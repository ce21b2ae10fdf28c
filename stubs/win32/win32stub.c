/*
 * Stand-in for Windows itself (setupapi.dll, hid.dll, kernel32.dll device I/O, user32.dll,
 * gdi32.dll, shell32.dll, winusb.dll, cfgmgr32.dll) for the project's P/Invoke declarations under
 * Mono; Zalvazo.Devices.dll.config, Zalvazo.dll.config (user32, gdi32) and Jalmetro.dll.config
 * (shell32) map those DLL names to this library.
 *
 * It simulates one device, the ProFlight Combat rudder pedals or the device that device.txt
 * names: a HID interface (the pedals: VID 06A3, PID 0764, three 16-bit axes X, Y and Rz in a
 * 7-byte input report) that also offers the profile driver interface of TorontoDevice, the
 * vendor interface of ZalvazoDevice and the group interface of GroupedDevice (all with one
 * serial number); updaters.c adds a HID bootloader after it.
 *
 * All state lives in the folder named by ZALVAZO_STUB_DIR (the current folder when unset):
 *   written by the stand-in: write.log (WriteFile), output.log (HidD_SetOutputReport),
 *     feature.log (HidD_SetFeature), ioctl.log (DeviceIoControl: 3-hex-digit function code, then
 *     the input), one line of hex bytes per call; profile.bin and active.bin hold the profile
 *     the driver was given (SetProfile, Activate, Clear).
 *   read by the stand-in (zeros where absent): read.bin (input reports, consumed by ReadFile),
 *     feature_XX.bin / input_XX.bin (HidD_GetFeature / HidD_GetInputReport of report id XX),
 *     ioctl_XXX.bin (reply to IOCTL function XXX), foreground.txt (process id of the program
 *     whose window is in front), device.txt (another device's ids and name, see device()).
 * The firmware updaters' side (update interfaces, a HID bootloader, WinUSB, device memory) is in
 * updaters.c, which this file includes.
 * Build: gcc -shared -fPIC -o libwin32stub.so win32stub.c -ldl (005's project file does it).
 */
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { uintptr_t Internal, InternalHigh; DWORD Offset, OffsetHigh; void *hEvent; } OVERLAPPED;

#define VID 0x06A3
#define PID 0x0764
#define REV 0x0100
#define PRODUCT "ProFlight Combat Rudder Pedals"
#define HANDLE_BASE 0x7A000000
#define MAX_HANDLES 256
#define INPUT_LEN 7
#define OUTPUT_LEN 9
#define FEATURE_LEN 33
#define HIDP_STATUS_SUCCESS 0x00110000
#define HIDP_STATUS_USAGE_NOT_FOUND 0xC0110004

static const GUID HID_GUID = { 0x4d1e55b2, 0xf16f, 0x11cf, { 0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };
static const GUID TORONTO_GUID = { 0x0c244c6f, 0x2c78, 0x4f0c, { 0xa0, 0x36, 0x8d, 0xb0, 0xe9, 0x01, 0x2b, 0x27 } };
static const GUID ZALVAZO_GUID = { 0x1493ba78, 0x4807, 0x418c, { 0xa8, 0xca, 0xba, 0xb2, 0xfe, 0x9e, 0xb2, 0x8a } };
static const GUID GROUP_GUID = { 0xefd7041d, 0xd262, 0x4fb8, { 0x94, 0x35, 0x3a, 0xa1, 0x37, 0x00, 0xdf, 0x8f } };
static const GUID HIDCLASS_GUID = { 0x745a17a0, 0x74d3, 0x11d0, { 0xb6, 0xfe, 0x00, 0xa0, 0xc9, 0x0f, 0x57, 0xda } };
static const uint16_t AXES[3] = { 0x30, 0x31, 0x35 };

static struct { int used; long readOffset; } handles[MAX_HANDLES];

static BOOL fail(int error) { errno = error; return 0; }

static const char *path(const char *name)
{
    static __thread char buf[4096];
    const char *dir = getenv("ZALVAZO_STUB_DIR");
    snprintf(buf, sizeof buf, "%s/%s", dir ? dir : ".", name);
    return buf;
}

/* Appends one line: an optional prefix, then the bytes in hex. */
static void record(const char *name, const char *prefix, const uint8_t *data, size_t n)
{
    FILE *f = fopen(path(name), "a");
    if (!f) return;
    if (prefix) fprintf(f, "%s ", prefix);
    for (size_t i = 0; i < n; i++) fprintf(f, "%02x", data[i]);
    fputc('\n', f);
    fclose(f);
}

/* Fills out with up to n bytes of the file from offset, zeros after; returns the bytes found. */
static size_t load(const char *name, long offset, uint8_t *out, size_t n)
{
    size_t got = 0;
    FILE *f = fopen(path(name), "rb");
    if (f) {
        if (fseek(f, offset, SEEK_SET) == 0) got = fread(out, 1, n, f);
        fclose(f);
    }
    memset(out + got, 0, n - got);
    return got;
}

static void save(const char *name, const uint8_t *data, size_t n)
{
    FILE *f = fopen(path(name), "wb");
    if (!f) return;
    fwrite(data, 1, n, f);
    fclose(f);
}

/* ---- the device presented ---- */

/* The pedals, or the device that device.txt gives: its vendor and product ids in hex, then its
 * name, e.g. "0738 2221 X-56 Rhino Stick". */
typedef struct { unsigned vid, pid; char name[128]; } DEVICE;

static DEVICE device(void)
{
    DEVICE d = { VID, PID, PRODUCT };
    FILE *f = fopen(path("device.txt"), "r");
    if (f) {
        if (fscanf(f, "%x %x %127[^\n]", &d.vid, &d.pid, d.name) < 2) d.vid = VID, d.pid = PID;
        fclose(f);
    }
    return d;
}

/* The part of the instance id and link names that names the device: VID_XXXX&PID_XXXX. */
static const char *ids(void)
{
    static __thread char buf[32];
    DEVICE d = device();
    snprintf(buf, sizeof buf, "VID_%04X&PID_%04X", d.vid, d.pid);
    return buf;
}

static const char *instance_id(void)
{
    static __thread char buf[64];
    snprintf(buf, sizeof buf, "HID\\%s\\7&2A7D1B3C&0&0000", ids());
    return buf;
}

static int slot(void *h)
{
    intptr_t i = (intptr_t)h - HANDLE_BASE;
    return (i >= 0 && i < MAX_HANDLES && handles[i].used) ? (int)i : -1;
}

/* Signals a managed wait handle the way Windows signals an OVERLAPPED event, through Mono's own
 * System.Threading.NativeEventCalls.SetEvent_internal. */
static void set_event(void *event)
{
    static void *method;
    static void *(*invoke)(void *, void *, void **, void **);
    if (!event) return;
    if (!method) {
        void *(*corlib)(void) = dlsym(RTLD_DEFAULT, "mono_get_corlib");
        void *(*find_class)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
        void *(*find_method)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        if (!corlib || !find_class || !find_method || !invoke) return;
        method = find_method(find_class(corlib(), "System.Threading", "NativeEventCalls"), "SetEvent_internal", 1);
        if (!method) return;
    }
    void *args[1] = { &event };
    invoke(method, NULL, args, NULL);
}

static BOOL complete(OVERLAPPED *ov, DWORD n)
{
    if (ov) {
        ov->Internal = 0;
        ov->InternalHigh = n;
        set_event(ov->hEvent);
    }
    return 1;
}

/* The firmware updaters' side of the device (updaters.c, included at the end). */
static DWORD updater_devices(const GUID *g);
static DWORD device_number(const GUID *g, DWORD index);
static const char *device_instance_id(DWORD number);
static int boot_link(const char *upper);
static void updater_open(int i, const char *upper);
static int boot_handle(void *h);
static BOOL boot_get_feature(uint8_t *b, DWORD n);
static void boot_set_feature(const uint8_t *b, DWORD n);

/* ---- kernel32 ---- */

void *CreateFile(const char *name, DWORD access, DWORD share, void *security, DWORD disposition, DWORD flags, void *templ)
{
    char upper[1024];
    size_t i;
    for (i = 0; name && name[i] && i < sizeof upper - 1; i++) upper[i] = (char)toupper((unsigned char)name[i]);
    upper[i] = 0;
    if (!strstr(upper, ids()) && !boot_link(upper)) { errno = 2; return (void *)-1; }
    for (i = 0; i < MAX_HANDLES; i++)
        if (!handles[i].used) {
            handles[i].used = 1;
            handles[i].readOffset = 0;
            updater_open((int)i, upper);
            return (void *)(intptr_t)(HANDLE_BASE + i);
        }
    errno = 4;
    return (void *)-1;
}

BOOL CloseHandle(void *h)
{
    int i = slot(h);
    if (i < 0) return fail(6);
    handles[i].used = 0;
    return 1;
}

/* Each read takes the next n bytes of read.bin; with none left an overlapped read stays pending
 * and a plain read waits for more. */
BOOL ReadFile(void *h, uint8_t *buffer, DWORD n, DWORD *bytesRead, OVERLAPPED *ov)
{
    int i = slot(h);
    if (i < 0) return fail(6);
    while (load("read.bin", handles[i].readOffset, buffer, n) == 0) {
        if (ov) return fail(997);
        usleep(20000);
        if (!handles[i].used) return fail(6);
    }
    handles[i].readOffset += n;
    if (bytesRead) *bytesRead = n;
    return complete(ov, n);
}

BOOL WriteFile(void *h, const uint8_t *buffer, DWORD n, DWORD *written, OVERLAPPED *ov)
{
    if (slot(h) < 0) return fail(6);
    record("write.log", NULL, buffer, n);
    if (written) *written = n;
    return complete(ov, n);
}

BOOL GetOverlappedResult(void *h, OVERLAPPED *ov, DWORD *n, BOOL wait)
{
    if (ov->Internal != 0) return fail(996);
    *n = (DWORD)ov->InternalHigh;
    return 1;
}

BOOL CancelIo(void *h) { return slot(h) < 0 ? fail(6) : 1; }

/* The profile driver (TorontoDevice): SetProfile keeps the request from byte 4 on and answers id
 * 1; Activate makes that id active; IsProfileActive answers the active id; GetProfile answers the
 * kept profile; Clear drops it. Every other IOCTL answers from ioctl_XXX.bin. */
BOOL DeviceIoControl(void *h, DWORD code, const uint8_t *in, DWORD inSize, uint8_t *out, DWORD outSize, DWORD *returned, OVERLAPPED *ov)
{
    static const uint8_t ID[4] = { 1, 0, 0, 0 };
    uint8_t active[4];
    char name[32];
    DWORD function = (code >> 2) & 0xfff;
    if (slot(h) < 0) return fail(6);
    snprintf(name, sizeof name, "%03x", function);
    record("ioctl.log", name, in, in ? inSize : 0);
    if (out) memset(out, 0, outSize);
    int driver = (code >> 16) == 0x22;
    if (driver && function == 0xa00 && inSize > 4) {
        save("profile.bin", in + 4, inSize - 4);
        if (outSize >= 4) memcpy(out, ID, 4);
    } else if (driver && (function == 0xa03 || function == 0xa01)) {
        if (inSize < 8 || memcmp(in + 4, ID, 4) != 0 || access(path("profile.bin"), F_OK) != 0) return fail(87);
        if (function == 0xa03) save("active.bin", ID, 4);
        else if (load("active.bin", 0, active, 4) == 0) return fail(87);
        else load("profile.bin", 0, out, outSize);
    } else if (driver && function == 0xa0a) {
        load("active.bin", 0, out, outSize < 4 ? outSize : 4);
    } else if (driver && function == 0xa02) {
        unlink(path("profile.bin"));
        unlink(path("active.bin"));
    } else if (out && function == 0xaf2 && inSize >= 5) {
        load("memory.bin", 2L * (in[3] | in[4] << 8), out, outSize);
    } else if (out) {
        snprintf(name, sizeof name, "ioctl_%03x.bin", function);
        load(name, 0, out, outSize);
    }
    if (returned) *returned = outSize;
    return complete(ov, outSize);
}

/* ---- setupapi ---- */

typedef struct { DWORD cbSize; GUID guid; DWORD flags; uintptr_t reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct { DWORD cbSize; GUID classGuid; DWORD devInst; uintptr_t reserved; } SP_DEVINFO_DATA;
typedef struct { GUID guid; DWORD count; } DEVINFO_SET;

static const char *link_for(const GUID *g, const char *instance, char *buf, size_t n)
{
    char id[128];
    size_t i;
    for (i = 0; instance[i]; i++) id[i] = instance[i] == '\\' ? '#' : instance[i];
    id[i] = 0;
    snprintf(buf, n, "\\\\?\\%s#{%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x}", id, g->d1, g->d2, g->d3,
             g->d4[0], g->d4[1], g->d4[2], g->d4[3], g->d4[4], g->d4[5], g->d4[6], g->d4[7]);
    return buf;
}

void *SetupDiGetClassDevs(const GUID *g, const char *enumerator, void *parent, DWORD flags)
{
    DEVINFO_SET *set = calloc(1, sizeof *set);
    set->guid = *g;
    set->count = (flags & 0x10) && (!memcmp(g, &HID_GUID, 16) || !memcmp(g, &TORONTO_GUID, 16) || !memcmp(g, &ZALVAZO_GUID, 16) || !memcmp(g, &GROUP_GUID, 16));
    if (flags & 0x10) set->count += updater_devices(g);
    return set;
}

void *SetupDiCreateDeviceInfoList(const GUID *g, void *parent) { return calloc(1, sizeof(DEVINFO_SET)); }

BOOL SetupDiDestroyDeviceInfoList(void *set) { free(set); return 1; }

BOOL SetupDiEnumDeviceInterfaces(DEVINFO_SET *set, void *devinfo, const GUID *g, DWORD index, SP_DEVICE_INTERFACE_DATA *data)
{
    if (data->cbSize != sizeof *data) return fail(1784);
    if (index >= set->count) return fail(259);
    data->guid = *g;
    data->flags = 1;
    data->reserved = index;
    return 1;
}

BOOL SetupDiGetDeviceInterfaceDetail(DEVINFO_SET *set, SP_DEVICE_INTERFACE_DATA *data, void *detail, DWORD size, DWORD *required, SP_DEVINFO_DATA *devinfo)
{
    char link[256];
    DWORD number = device_number(&data->guid, (DWORD)data->reserved);
    DWORD need = 4 + (DWORD)strlen(link_for(&data->guid, device_instance_id(number), link, sizeof link)) + 1;
    if (devinfo) {
        if (devinfo->cbSize != sizeof *devinfo) return fail(1784);
        devinfo->classGuid = HIDCLASS_GUID;
        devinfo->devInst = number;
    }
    if (required) *required = need;
    if (!detail || size < need) return fail(122);
    strcpy((char *)detail + 4, link);
    return 1;
}

BOOL SetupDiGetDeviceInstanceId(void *set, SP_DEVINFO_DATA *devinfo, char *buffer, DWORD size, DWORD *required)
{
    const char *id = device_instance_id(devinfo ? devinfo->devInst : 1);
    DWORD need = (DWORD)strlen(id) + 1;
    if (required) *required = need;
    if (!buffer || size < need) return fail(122);
    strcpy(buffer, id);
    return 1;
}

/* No driver packages are installed. */
BOOL SetupDiSetDeviceInstallParams(void) { return 1; }
BOOL SetupDiBuildDriverInfoList(void) { return 1; }
BOOL SetupDiDestroyDriverInfoList(void) { return 1; }
BOOL SetupDiEnumDriverInfo(void) { return fail(259); }
BOOL SetupDiGetDriverInfoDetail(void) { return fail(259); }

/* ---- hid ---- */

typedef struct { uint32_t size; uint16_t vid, pid, version; } HIDD_ATTRIBUTES;
typedef struct {
    uint16_t usage, usagePage, inputLen, outputLen, featureLen, reserved[17], linkNodes;
    uint16_t inButtons, inValues, inIndices, outButtons, outValues, outIndices, featButtons, featValues, featIndices;
} HIDP_CAPS;
typedef struct {
    uint16_t usagePage; uint8_t reportId, isAlias; uint16_t bitField, linkCollection, linkUsage, linkUsagePage;
    uint8_t isRange, isStringRange, isDesignatorRange, isAbsolute, hasNull, reserved;
    uint16_t bitSize, reportCount, reserved2[5]; uint32_t unitsExp, units; int32_t logicalMin, logicalMax, physicalMin, physicalMax;
    uint16_t usage, reserved1, stringIndex, reserved3, designatorIndex, reserved4, dataIndex, reserved5;
} HIDP_VALUE_CAPS;

static const char PREPARSED[] = "pedals";
static const void *boot_preparsed(void);
static BOOL boot_attributes(HIDD_ATTRIBUTES *a);
static int boot_caps(HIDP_CAPS *c);
static int boot_value_caps(int type, HIDP_VALUE_CAPS *caps, uint16_t *length);

void HidD_GetHidGuid(GUID *g) { *g = HID_GUID; }

BOOL HidD_GetAttributes(void *h, HIDD_ATTRIBUTES *a)
{
    if (slot(h) < 0) return fail(6);
    if (boot_handle(h)) return boot_attributes(a);
    a->vid = (uint16_t)device().vid;
    a->pid = (uint16_t)device().pid;
    a->version = REV;
    return 1;
}

BOOL HidD_GetPreparsedData(void *h, const void **p) { if (slot(h) < 0) return fail(6); *p = boot_handle(h) ? boot_preparsed() : PREPARSED; return 1; }
BOOL HidD_FreePreparsedData(const void *p) { return p == PREPARSED || p == boot_preparsed(); }

int HidP_GetCaps(const void *p, HIDP_CAPS *c)
{
    if (p == boot_preparsed()) return boot_caps(c);
    memset(c, 0, sizeof *c);
    c->usage = 4;
    c->usagePage = 1;
    c->inputLen = INPUT_LEN;
    c->outputLen = OUTPUT_LEN;
    c->featureLen = FEATURE_LEN;
    c->linkNodes = 1;
    c->inValues = 3;
    c->inIndices = 3;
    return HIDP_STATUS_SUCCESS;
}

/* Input values: report id 0, then X, Y and Rz as 16-bit little-endian values of 0 to 1023. */
int HidP_GetValueCaps(int type, HIDP_VALUE_CAPS *caps, uint16_t *length, const void *p)
{
    if (p == boot_preparsed()) return boot_value_caps(type, caps, length);
    uint16_t n = type == 0 ? 3 : 0;
    if (n > *length) n = *length;
    for (uint16_t i = 0; i < n; i++) {
        memset(&caps[i], 0, sizeof caps[i]);
        caps[i].usagePage = 1;
        caps[i].isAbsolute = 1;
        caps[i].bitSize = 16;
        caps[i].reportCount = 1;
        caps[i].logicalMax = caps[i].physicalMax = 1023;
        caps[i].usage = AXES[i];
        caps[i].dataIndex = i;
    }
    *length = n;
    return HIDP_STATUS_SUCCESS;
}

int HidP_GetUsageValue(int type, uint16_t page, uint16_t link, uint16_t usage, uint32_t *value, const void *p, const uint8_t *report, uint32_t length)
{
    for (int i = 0; i < 3; i++)
        if (type == 0 && page == 1 && usage == AXES[i] && length >= INPUT_LEN && report[0] == 0) {
            *value = report[1 + 2 * i] | (report[2 + 2 * i] << 8);
            return HIDP_STATUS_SUCCESS;
        }
    return (int)HIDP_STATUS_USAGE_NOT_FOUND;
}

static BOOL wide(void *h, const char *text, WCHAR *buffer, DWORD bytes)
{
    DWORD i;
    if (slot(h) < 0) return fail(6);
    if (bytes < 2 * (strlen(text) + 1)) return fail(122);
    for (i = 0; text[i]; i++) buffer[i] = (WCHAR)text[i];
    buffer[i] = 0;
    return 1;
}

BOOL HidD_GetProductString(void *h, WCHAR *b, DWORD n) { return wide(h, device().name, b, n); }
BOOL HidD_GetManufacturerString(void *h, WCHAR *b, DWORD n) { return wide(h, "Zalvazo", b, n); }
BOOL HidD_GetSerialNumberString(void *h, WCHAR *b, DWORD n) { return wide(h, "00000001", b, n); }

static BOOL get_report(void *h, const char *kind, uint8_t *buffer, DWORD n)
{
    char name[32];
    uint8_t id = buffer[0];
    if (slot(h) < 0) return fail(6);
    snprintf(name, sizeof name, "%s_%02x.bin", kind, id);
    load(name, 0, buffer, n);
    buffer[0] = id;
    return 1;
}

static BOOL set_report(void *h, const char *log, const uint8_t *buffer, DWORD n)
{
    if (slot(h) < 0) return fail(6);
    record(log, NULL, buffer, n);
    return 1;
}

BOOL HidD_GetFeature(void *h, uint8_t *b, DWORD n) { return boot_handle(h) ? boot_get_feature(b, n) : get_report(h, "feature", b, n); }
BOOL HidD_GetInputReport(void *h, uint8_t *b, DWORD n) { return get_report(h, "input", b, n); }
BOOL HidD_SetFeature(void *h, const uint8_t *b, DWORD n) { if (boot_handle(h)) boot_set_feature(b, n); return set_report(h, "feature.log", b, n); }
BOOL HidD_SetOutputReport(void *h, const uint8_t *b, DWORD n) { return set_report(h, "output.log", b, n); }

/* ---- user32 ---- */

void *RegisterDeviceNotification(void *recipient, const void *filter, DWORD flags) { return malloc(1); }
BOOL UnregisterDeviceNotification(void *h) { free(h); return 1; }

/* The device is read through its HID handle, so raw input lists no devices and sends no data. */
BOOL RegisterRawInputDevices(const void *devices, DWORD n, DWORD size) { return 1; }
DWORD GetRawInputDeviceList(void *list, DWORD *n, DWORD size) { *n = 0; return 0; }
DWORD GetRawInputDeviceInfo(void *h, DWORD command, void *data, DWORD *size) { return fail(6) - 1; }
int GetRawInputData(void *h, DWORD command, void *data, int *size, int header) { return fail(6) - 1; }
int GetRawInputBuffer(void *data, int *size, int header) { *size = 0; return 0; }
int DefRawInputProc(void **raw, int n, DWORD header) { return 0; }

/* Hooks are accepted but never called: no input events come from this stand-in. */
void *SetWindowsHookEx(int id, void *proc, void *module, DWORD thread) { return malloc(1); }
BOOL UnhookWindowsHookEx(void *hook) { free(hook); return 1; }
intptr_t CallNextHookEx(void *hook, int code, uintptr_t w, intptr_t l) { return 0; }

/* Windows of the Mono toolkit are not user32 windows, so their scroll bars cannot be queried. */
BOOL GetScrollInfo(void *wnd, int bar, void *info) { return fail(1400); }
BOOL GetScrollBarInfo(void *wnd, DWORD id, void *info) { return fail(1400); }

void *FindWindow(const char *cls, const char *title) { return NULL; }
intptr_t SendMessage(void *wnd, DWORD msg, uintptr_t w, intptr_t l) { return 0; }
/* Key names of a US keyboard, by scan code (bits 16-23 of lParam; bit 24 marks an extended key). */
static const char *const key_names[0x59] = {
    0, "Esc", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", "=", "Backspace", "Tab",
    "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", "[", "]", "Enter", "Ctrl", "A", "S",
    "D", "F", "G", "H", "J", "K", "L", ";", "'", "`", "Shift", "\\", "Z", "X", "C", "V",
    "B", "N", "M", ",", ".", "/", "Right Shift", "Num *", "Alt", "Space", "Caps Lock", "F1", "F2", "F3",
    "F4", "F5", "F6", "F7", "F8", "F9", "F10", "Pause", "Scroll Lock", "Num 7", "Num 8", "Num 9", "Num -", "Num 4", "Num 5", "Num 6",
    "Num +", "Num 1", "Num 2", "Num 3", "Num 0", "Num Del", 0, 0, 0, "F11", "F12" };
static const struct { int code; const char *name; } extended_names[] = {
    {0x1C, "Num Enter"}, {0x1D, "Right Ctrl"}, {0x35, "Num /"}, {0x37, "Prnt Scrn"}, {0x38, "Right Alt"},
    {0x45, "Num Lock"}, {0x47, "Home"}, {0x48, "Up"}, {0x49, "Page Up"}, {0x4B, "Left"}, {0x4D, "Right"},
    {0x4F, "End"}, {0x50, "Down"}, {0x51, "Page Down"}, {0x52, "Insert"}, {0x53, "Delete"},
    {0x5B, "Left Windows"}, {0x5C, "Right Windows"}, {0x5D, "Application"} };

int GetKeyNameTextW(int32_t lParam, WCHAR *buffer, int n)
{
    int code = (lParam >> 16) & 0xFF, i;
    const char *name = 0;
    if (lParam & 0x1000000) {
        for (i = 0; i < (int)(sizeof extended_names / sizeof extended_names[0]); i++)
            if (extended_names[i].code == code) name = extended_names[i].name;
    } else if (code < 0x59)
        name = key_names[code];
    if (n <= 0) return 0;
    for (i = 0; name && name[i] && i < n - 1; i++) buffer[i] = (WCHAR)name[i];
    buffer[i] = 0;
    return i;
}

/* Scan codes of a US keyboard by virtual key (MapVirtualKeyW MAPVK_VK_TO_VSC_EX: 0xE0 in the high byte marks an
 * extended key); letters and digits are the keys named so, F1-F10 follow in order; 0 for a key it does not know. */
static const struct { int vk, code; } vk_codes[] = {
    {0x08, 0x0E}, {0x09, 0x0F}, {0x0D, 0x1C}, {0x10, 0x2A}, {0x11, 0x1D}, {0x12, 0x38}, {0x14, 0x3A}, {0x1B, 0x01},
    {0x20, 0x39}, {0x21, 0xE049}, {0x22, 0xE051}, {0x23, 0xE04F}, {0x24, 0xE047}, {0x25, 0xE04B}, {0x26, 0xE048},
    {0x27, 0xE04D}, {0x28, 0xE050}, {0x2C, 0xE037}, {0x2D, 0xE052}, {0x2E, 0xE053}, {0x5B, 0xE05B}, {0x5C, 0xE05C},
    {0x5D, 0xE05D}, {0x60, 0x52}, {0x61, 0x4F}, {0x62, 0x50}, {0x63, 0x51}, {0x64, 0x4B}, {0x65, 0x4C}, {0x66, 0x4D},
    {0x67, 0x47}, {0x68, 0x48}, {0x69, 0x49}, {0x6A, 0x37}, {0x6B, 0x4E}, {0x6D, 0x4A}, {0x6E, 0x53}, {0x6F, 0xE035},
    {0x7A, 0x57}, {0x7B, 0x58}, {0x90, 0xE045}, {0x91, 0x46}, {0xA0, 0x2A}, {0xA1, 0x36}, {0xA2, 0x1D}, {0xA3, 0xE01D},
    {0xA4, 0x38}, {0xA5, 0xE038}, {0xBA, 0x27}, {0xBB, 0x0D}, {0xBC, 0x33}, {0xBD, 0x0C}, {0xBE, 0x34}, {0xBF, 0x35},
    {0xC0, 0x29}, {0xDB, 0x1A}, {0xDC, 0x2B}, {0xDD, 0x1B}, {0xDE, 0x28} };

unsigned MapVirtualKeyW(unsigned vk, unsigned type)
{
    int i;
    if (type != 4) return 0;
    if (vk >= 0x70 && vk <= 0x79) return 0x3B + vk - 0x70;
    for (i = 0; i < (int)(sizeof vk_codes / sizeof vk_codes[0]); i++)
        if (vk_codes[i].vk == (int)vk) return vk_codes[i].code;
    for (i = 0; vk < 0x80 && isalnum((int)vk) && i < 0x59; i++)
        if (key_names[i] && key_names[i][0] == (char)vk && !key_names[i][1]) return i;
    return 0;
}

/* The window in front belongs to the process whose id foreground.txt holds. */
static DWORD foreground_pid(void)
{
    unsigned pid = 0;
    FILE *f = fopen(path("foreground.txt"), "r");
    if (f) {
        if (fscanf(f, "%u", &pid) != 1) pid = 0;
        fclose(f);
    }
    return pid;
}

void *GetForegroundWindow(void) { return foreground_pid() ? (void *)(intptr_t)foreground_pid() : NULL; }
DWORD GetWindowThreadProcessId(void *wnd, DWORD *pid) { if (pid) *pid = (DWORD)(intptr_t)wnd; return wnd ? 1 : 0; }
BOOL SetForegroundWindow(void *wnd) { return 1; }

/* ---- gdi32, shell32, cfgmgr32 ---- */

BOOL DeleteObject(void *object) { return object != NULL; }
void SHChangeNotify(int event, unsigned flags, const void *item1, const void *item2) { }
DWORD CMP_WaitNoPendingInstallEvents(DWORD timeout) { return 0; }

#include "updaters.c"
