/*
 * Stand-in for the chip vendor's bootloader (DFU) library I3000Dfu.dll that 005's I3000 firmware
 * updater calls (FirmwareUpdate/I3000/NativeMethods.cs); Zalvazo.Devices.dll.config maps the DLL
 * name to libi3000dfu.so, which 005's project file builds with gcc.
 *
 * In the folder named by ZALVAZO_STUB_DIR (the current folder when unset) it appends one line per
 * call to dfu.log: the function's name, then its arguments (LoadProgdata: the image in hex;
 * addresses as 4 hex digits). Each call returns the number in dfu_<function>.txt, 0 where that
 * file is absent; GetTransProgress answers 100, the stand-in's transfers being done at once.
 * LoadProgdata hands back the image as the program buffer and no xdata or user vector.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static FILE *open_file(const char *name, const char *mode)
{
    char path[4096];
    const char *dir = getenv("ZALVAZO_STUB_DIR");
    snprintf(path, sizeof path, "%s/%s", dir ? dir : ".", name);
    return fopen(path, mode);
}

/* Logs one call and returns its answer from dfu_<function>.txt. */
static int call(const char *function, const char *args, const uint8_t *data, size_t n)
{
    char name[64];
    int rc = 0;
    FILE *f = open_file("dfu.log", "a");
    if (f) {
        fprintf(f, "%s%s%s", function, args[0] || data ? " " : "", args);
        for (size_t i = 0; i < n; i++) fprintf(f, "%02x", data[i]);
        fputc('\n', f);
        fclose(f);
    }
    snprintf(name, sizeof name, "dfu_%s.txt", function);
    if ((f = open_file(name, "r"))) {
        if (fscanf(f, "%d", &rc) != 1) rc = 0;
        fclose(f);
    }
    return rc;
}

static int addresses(const char *function, int count, unsigned a, unsigned b, unsigned c)
{
    char args[32];
    const unsigned v[3] = { a, b, c };
    args[0] = 0;
    for (int i = 0; i < count; i++)
        snprintf(args + strlen(args), sizeof args - strlen(args), "%s%04x", i ? " " : "", v[i]);
    return call(function, args, NULL, 0);
}

static uint8_t *program;

int ConnectToBootloader(void) { return call("ConnectToBootloader", "", NULL, 0); }
int DisConnectBootloader(void) { return call("DisConnectBootloader", "", NULL, 0); }

/* The image arrives as a pinned managed byte array; Mono keeps its length just before the data. */
int LoadProgdata(const uint8_t *firmware, uint8_t **buffer, uint8_t **xdata, uint8_t **uvector)
{
    size_t n = firmware ? ((const uintptr_t *)firmware)[-1] : 0;
    free(program);
    program = malloc(n ? n : 1);
    if (n) memcpy(program, firmware, n);
    *buffer = program;
    *xdata = *uvector = NULL;
    return call("LoadProgdata", "", firmware, n);
}

int EraseByAddr(uint16_t start, uint16_t end, uint16_t offset) { return addresses("EraseByAddr", 3, start, end, offset); }
int Program(uint16_t start) { return addresses("Program", 1, start, 0, 0); }
int VerifyByAddr(uint16_t start, uint16_t length, uint16_t offset) { return addresses("VerifyByAddr", 3, start, length, offset); }
int ExecuteProgramFrom(uint16_t address) { return addresses("ExecuteProgramFrom", 1, address, 0, 0); }
int SwitchToUserProgram(void) { return call("SwitchToUserProgram", "", NULL, 0); }
int GetTransProgress(void) { return 100; }
