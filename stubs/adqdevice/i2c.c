/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: the I2C
 * functions of its I2C modules. No hardware: each I2C module (board index, module index) drives the
 * simulated I2C bus of stubs/i2cbus (topology in stubs/i2cbus.topo), where the extension boards'
 * switches and chips answer. A transfer that no chip acknowledges fails with ADQ_ERROR_DEVICE.
 */
#include "sim.h"
#include "i2cbus.h"
#include <string.h>

#define I2C_MAX_BYTES 16                 /* the modules' internal buffer (I2CModule.MaxBufferSize) */
#define E_TOO_MUCH_DATA_REQUESTED 0x31
#define E_TOO_MUCH_DATA_SENT 0x32
#define E_DEVICE 0x33
#define E_RESERVED_ADDRESS 0x39

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct { unsigned b, m, addr; } slaves[64];
static int nslaves;

static uint32_t get(unsigned b, unsigned m, sim_module **pm)
{
    sim_board *pb;
    uint32_t e = sim_check(b, m, &pb, pm);
    if (e) return e;
    return (*pm)->type == SIM_I2C ? 0 : sim_err(2, SIM_E_UNSUPPORTED);
}

static int slave_of(unsigned b, unsigned m)
{
    int a = -1;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nslaves; i++)
        if (slaves[i].b == b && slaves[i].m == m) a = slaves[i].addr;
    pthread_mutex_unlock(&lock);
    return a;
}

EXPORT uint32_t adqI2CSetSlaveAddress(uint32_t b, uint32_t m, uint32_t addr)
{
    sim_module *pm;
    uint32_t e = get(b, m, &pm);
    if (e) return e;
    if (addr > 0x7F) return sim_err(3, SIM_E_INVALID_PARAMETER);
    if (addr < 0x08 || addr > 0x77) return sim_err(3, E_RESERVED_ADDRESS);
    pthread_mutex_lock(&lock);
    int i = 0;
    while (i < nslaves && !(slaves[i].b == b && slaves[i].m == m)) i++;
    if (i < 64) {
        slaves[i].b = b; slaves[i].m = m; slaves[i].addr = addr;
        if (i == nslaves) nslaves++;
    }
    pthread_mutex_unlock(&lock);
    return 0;
}

EXPORT uint32_t adqI2CWrite(uint32_t b, uint32_t m, uint32_t n, const uint8_t *data, uint32_t *written)
{
    sim_module *pm;
    if (written) *written = 0;
    uint32_t e = get(b, m, &pm);
    if (e) return e;
    if (!data || n == 0) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (n > I2C_MAX_BYTES) return sim_err(3, E_TOO_MUCH_DATA_SENT);
    int a = slave_of(b, m);
    if (a < 0 || i2cbus_write(i2cbus_module(b, m), a, data, n)) return sim_err(0, E_DEVICE);
    if (written) *written = n;
    return 0;
}

EXPORT uint32_t adqI2CRead(uint32_t b, uint32_t m, uint32_t n, uint8_t *data, uint32_t *got)
{
    sim_module *pm;
    if (got) *got = 0;
    uint32_t e = get(b, m, &pm);
    if (e) return e;
    if (!data || n == 0) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (n > I2C_MAX_BYTES) return sim_err(3, E_TOO_MUCH_DATA_REQUESTED);
    int a = slave_of(b, m);
    if (a < 0 || i2cbus_read(i2cbus_module(b, m), a, data, n)) return sim_err(0, E_DEVICE);
    if (got) *got = n;
    return 0;
}

/* one combined transfer: write, repeated start, read (the register pointer set by the write) */
EXPORT uint32_t adqI2CWriteThenRead(uint32_t b, uint32_t m, uint32_t nw, const uint8_t *wdata, uint32_t *written,
                                    uint32_t nr, uint8_t *rdata, uint32_t *got)
{
    if (got) *got = 0;
    uint32_t e = adqI2CWrite(b, m, nw, wdata, written);
    if (e) return e;
    return adqI2CRead(b, m, nr, rdata, got);
}
