/*
 * Stand-in for the MCP2221 USB-to-I2C bridge library (mcp2221_dll_um_x64.dll), written for these
 * programs; built as libmcp2221_dll_um_x64.so, which Mono loads for that name. No USB access: the
 * connected bridges are the USB boxes (ADQ-153, ADQ-151, ADQ-51) that the simulated I2C bus's
 * topology file lists (stubs/i2cbus.topo), and their I2C transfers go to that simulated bus. Only
 * the functions PELRERIO calls are here. GP2 of an ADQ-153 drives the reset line of its I2C switch.
 * Return codes as the library's: 0 success, negative errors (-101 no such index, -407 address NACK ...).
 */
#include "i2cbus.h"
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

#define E_NO_ERR 0
#define E_INVALID_HANDLE (-3)
#define E_INVALID_PARAMETER (-4)
#define E_NULL (-10)
#define E_NO_SUCH_INDEX (-101)
#define E_DEVICE_NOT_FOUND (-103)
#define E_INVALID_SPEED (-401)
#define E_INVALID_BYTE_NUMBER (-403)
#define E_INVALID_ADDRESS (-404)
#define E_ADDRESS_NACK (-407)
#define E_NO_EFFECT (-411)
#define VID_MICROCHIP 0x04D8
#define NOT_GPIO 0xEE
#define NO_CHANGE 0xFF

typedef struct handle {
    uint32_t magic;
    unsigned pid, index;
    i2cbus *bus;
} handle;

#define MAGIC 0x4D435032u
#define INVALID ((void *)(intptr_t)-1)

static __thread int last_error;
/* GPIO values per box (process-wide, as the bridge's pins are) */
static struct { unsigned pid, index; uint8_t gp[4]; } gpio[64];
static int ngpio;
static pthread_mutex_t gpio_lock = PTHREAD_MUTEX_INITIALIZER;

static handle *check(void *h)
{
    handle *p = h;
    return (h && h != INVALID && p->magic == MAGIC) ? p : NULL;
}

static const char *box_name(unsigned pid)
{
    return pid == 0xEC18 ? "ADQ-153" : pid == 0xEDCE ? "ADQ-151" : pid == 0xED93 ? "ADQ-51" : "MCP2221";
}

static uint8_t *gp_of(handle *h)
{
    for (int i = 0; i < ngpio; i++)
        if (gpio[i].pid == h->pid && gpio[i].index == h->index) return gpio[i].gp;
    if (ngpio == 64) return gpio[63].gp;
    gpio[ngpio].pid = h->pid; gpio[ngpio].index = h->index;
    /* the ADQ-153 uses GP2 as output for its switch's reset line (high = running); the other
       boxes do not use GP2 as a GPIO */
    uint8_t def[4] = { 0, 0, h->pid == 0xEC18 ? 1 : NOT_GPIO, 0 };
    memcpy(gpio[ngpio].gp, def, 4);
    return gpio[ngpio++].gp;
}

static void wstr(uint16_t *dst, const char *s, int n)
{
    int i = 0;
    for (; s[i] && i < n - 1; i++) dst[i] = (unsigned char)s[i];
    dst[i] = 0;
}

EXPORT int Mcp2221_GetLibraryVersion(uint16_t *version)
{
    if (!version) return E_NULL;
    wstr(version, "2.2.1", 10);
    return E_NO_ERR;
}

EXPORT int Mcp2221_GetConnectedDevices(unsigned vid, unsigned pid, unsigned *count)
{
    if (!count) return E_NULL;
    *count = vid == VID_MICROCHIP ? i2cbus_usb_count(pid) : 0;
    return E_NO_ERR;
}

EXPORT void *Mcp2221_OpenByIndex(unsigned vid, unsigned pid, unsigned index)
{
    i2cbus *bus = vid == VID_MICROCHIP ? i2cbus_usb(pid, index) : NULL;
    if (!bus) { last_error = vid == VID_MICROCHIP && i2cbus_usb_count(pid) ? E_NO_SUCH_INDEX : E_DEVICE_NOT_FOUND; return INVALID; }
    handle *h = calloc(1, sizeof *h);
    h->magic = MAGIC; h->pid = pid; h->index = index; h->bus = bus;
    last_error = E_NO_ERR;
    return h;
}

EXPORT int Mcp2221_Close(void *h)
{
    handle *p = check(h);
    if (!p) return E_INVALID_HANDLE;
    p->magic = 0;
    free(p);
    return E_NO_ERR;
}

EXPORT int Mcp2221_Reset(void *h)
{
    handle *p = check(h);
    /* the bridge restarts; the chips on its bus keep their state (the switch has GP2 for that) */
    return p ? E_NO_ERR : E_INVALID_HANDLE;
}

EXPORT int Mcp2221_GetLastError(void) { return last_error; }

static int descriptor(void *h, uint16_t *dst, const char *text)
{
    if (!check(h)) return E_INVALID_HANDLE;
    if (!dst) return E_NULL;
    wstr(dst, text, 30);
    return E_NO_ERR;
}

EXPORT int Mcp2221_GetManufacturerDescriptor(void *h, uint16_t *s) { return descriptor(h, s, "CYNOTEC"); }
EXPORT int Mcp2221_GetProductDescriptor(void *h, uint16_t *s)
{
    handle *p = check(h);
    return descriptor(h, s, p ? box_name(p->pid) : "");
}
EXPORT int Mcp2221_GetSerialNumberDescriptor(void *h, uint16_t *s)
{
    handle *p = check(h);
    return descriptor(h, s, p ? i2cbus_usb_serial(p->pid, p->index) : "");
}

EXPORT int Mcp2221_GetHwFwRevisions(void *h, uint16_t *hw, uint16_t *fw)
{
    if (!check(h)) return E_INVALID_HANDLE;
    if (!hw || !fw) return E_NULL;
    wstr(hw, "A6", 30);
    wstr(fw, "12", 30);
    return E_NO_ERR;
}

EXPORT int Mcp2221_SetSpeed(void *h, unsigned speed)
{
    if (!check(h)) return E_INVALID_HANDLE;
    return (speed < 46875 || speed > 500000) ? E_INVALID_SPEED : E_NO_ERR;
}

EXPORT int Mcp2221_SetAdvancedCommParams(void *h, unsigned char timeout, unsigned char retries)
{
    return check(h) ? E_NO_ERR : E_INVALID_HANDLE;
}

EXPORT int Mcp2221_I2cCancelCurrentTransfer(void *h)
{
    /* transfers here end within the call, so there is never one to cancel */
    return check(h) ? E_NO_EFFECT : E_INVALID_HANDLE;
}

static int transfer(void *h, unsigned n, unsigned char addr, unsigned char use7bit, unsigned char *data, int write)
{
    handle *p = check(h);
    if (!p) return E_INVALID_HANDLE;
    if (!data) return E_NULL;
    if (n < 1 || n > 65535) return E_INVALID_BYTE_NUMBER;
    if (use7bit && addr > 127) return E_INVALID_ADDRESS;
    if (!use7bit) addr >>= 1;   /* 8-bit form: address in the upper bits */
    int r = write ? i2cbus_write(p->bus, addr, data, n) : i2cbus_read(p->bus, addr, data, n);
    return r ? E_ADDRESS_NACK : E_NO_ERR;
}

EXPORT int Mcp2221_I2cWrite(void *h, unsigned n, unsigned char addr, unsigned char use7bit, unsigned char *data)
{
    return transfer(h, n, addr, use7bit, data, 1);
}

EXPORT int Mcp2221_I2cRead(void *h, unsigned n, unsigned char addr, unsigned char use7bit, unsigned char *data)
{
    return transfer(h, n, addr, use7bit, data, 0);
}

EXPORT int Mcp2221_GetGpioValues(void *h, unsigned char *values)
{
    handle *p = check(h);
    if (!p) return E_INVALID_HANDLE;
    if (!values) return E_NULL;
    pthread_mutex_lock(&gpio_lock);
    memcpy(values, gp_of(p), 4);
    pthread_mutex_unlock(&gpio_lock);
    return E_NO_ERR;
}

EXPORT int Mcp2221_SetGpioValues(void *h, unsigned char *values)
{
    handle *p = check(h);
    if (!p) return E_INVALID_HANDLE;
    if (!values) return E_NULL;
    pthread_mutex_lock(&gpio_lock);
    uint8_t *gp = gp_of(p);
    int r = E_NO_ERR;
    for (int i = 0; i < 4; i++)
        if (values[i] != NO_CHANGE && gp[i] == NOT_GPIO) r = E_INVALID_PARAMETER;
    for (int i = 0; i < 4 && r == E_NO_ERR; i++)
        if (values[i] != NO_CHANGE) gp[i] = values[i] ? 1 : 0;
    /* GP2 low holds the ADQ-153's switch in reset: all channels off */
    int reset = r == E_NO_ERR && p->pid == 0xEC18 && gp[2] == 0;
    pthread_mutex_unlock(&gpio_lock);
    if (reset) i2cbus_reset_switches(p->bus);
    return r;
}
