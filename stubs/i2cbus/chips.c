/*
 * Simulated I2C bus (stand-in written for these programs): what each simulated chip answers. A
 * transfer is a write (register pointer, then data) or a read (from the pointer); the pointer is
 * kept between transfers as in the real chips. Measured values (bus/shunt voltage, temperature,
 * input levels) come from the chip's line in the topology file; conversion-ready flags become set
 * shortly after a conversion was started or the flag was last read.
 */
#include "chips.h"
#include <fcntl.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>

static const char *names[CHIP_COUNT] = {
    "pca9546a", "m24256", "pca9698", "ina226", "ina228", "lm75a", "mcp9600", "ds28cm00", "pcf8574",
    "cy8c9520a", "pca9536", "max9723", "mcp4551", "tc74", "ds1374", "ltc2606"
};

#define CONVERSION_S 0.001

double chip_now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec * 1e-9;
}

int chip_type_of(const char *name)
{
    for (int i = 0; i < CHIP_COUNT; i++)
        if (!strcasecmp(name, names[i])) return i;
    return -1;
}

/* bytes per register */
static unsigned width(chip *c, unsigned r)
{
    switch (c->type) {
    case CHIP_INA226: return 2;
    case CHIP_INA228: return (r == 4 || r == 5 || r == 7 || r == 8) ? 3 : (r == 9 || r == 10) ? 5 : 2;
    case CHIP_LM75A: return r == 1 ? 1 : 2;
    case CHIP_MCP9600: return (r <= 2 || (r >= 0x10 && r <= 0x13) || r == 0x20) ? 2 : r == 3 ? 3 : 1;
    case CHIP_MCP4551: return 2;
    default: return 1;
    }
}

static void set16(chip *c, unsigned r, unsigned v) { c->reg[r][0] = v >> 8; c->reg[r][1] = v; }
static unsigned get16(chip *c, unsigned r) { return c->reg[r][0] << 8 | c->reg[r][1]; }
static long clampl(double v, long lo, long hi) { long x = lround(v); return x < lo ? lo : x > hi ? hi : x; }

void chip_init(chip *c)
{
    memset(c->reg, 0, sizeof c->reg);
    c->t_ready = chip_now() + CONVERSION_S;
    c->t_base = chip_now();
    switch (c->type) {
    case CHIP_PCA9698:
        for (int i = 0; i < 5; i++) { c->reg[0x18 + i][0] = 0xFF; c->reg[0x20 + i][0] = 0xFF; }
        c->reg[0x2A][0] = 0x02;
        break;
    case CHIP_INA226: set16(c, 0, 0x4127); break;
    case CHIP_INA228: set16(c, 1, 0xFB68); set16(c, 2, 0x1000); set16(c, 0x0B, 0x0001); break;
    case CHIP_LM75A: set16(c, 2, 0x4B00); set16(c, 3, 0x5000); break;
    case CHIP_CY8C9520A:
        for (int i = 0; i < 3; i++) { c->reg[8 + i][0] = 0xFF; c->dir[i] = 0xFF; }
        break;
    case CHIP_PCA9536: c->reg[1][0] = 0xFF; c->reg[3][0] = 0xFF; break;
    case CHIP_PCF8574: c->mask = 0xFF; break;
    case CHIP_MCP4551: set16(c, 0, 0x80); set16(c, 4, 0x1FF); break;
    }
}

static int ready(chip *c, int consume)
{
    double t = chip_now();
    int r = t >= c->t_ready;
    if (r && consume) c->t_ready = t + CONVERSION_S;
    return r;
}

static uint8_t crc8(const uint8_t *d, int n)
{
    uint8_t crc = 0;
    for (int i = 0; i < n; i++) {
        uint8_t b = d[i];
        for (int j = 0; j < 8; j++) {
            uint8_t mix = (crc ^ b) & 1;
            crc >>= 1;
            if (mix) crc ^= 0x8C;
            b >>= 1;
        }
    }
    return crc;
}

/* current value of register r, most significant byte first, into v (5 bytes) */
static void value(chip *c, unsigned r, uint8_t *v, int consume)
{
    memcpy(v, c->reg[r], 5);
    unsigned long long in = c->in;
    switch (c->type) {
    case CHIP_PCA9698:
        if (r <= 4) {
            uint8_t op = c->reg[8 + r][0], ioc = c->reg[0x18 + r][0], pi = c->reg[0x10 + r][0];
            v[0] = (((op & ~ioc) | ((in >> (8 * r)) & ioc)) ^ (pi & ioc)) & 0xFF;
        }
        break;
    case CHIP_CY8C9520A:
        if (r <= 2) v[0] = ((c->reg[8 + r][0] & ~c->dir[r]) | ((in >> (8 * r)) & c->dir[r])) & 0xFF;
        else if (r == 0x18) v[0] = c->port;
        else if (r == 0x1C) v[0] = c->dir[c->port % 3];
        else if (r == 0x2E) v[0] = 0x20;
        break;
    case CHIP_PCA9536:
        if (r == 0) {
            uint8_t out = c->reg[1][0], cfg = c->reg[3][0], pol = c->reg[2][0];
            v[0] = 0xF0 | ((((out & ~cfg) | (in & cfg)) ^ (pol & cfg)) & 0x0F);
        }
        break;
    case CHIP_INA226: {
        long shunt = clampl(c->vshunt / 2.5e-6, -32768, 32767);
        long bus = clampl(c->vbus / 1.25e-3, 0, 0x7FFF);
        long cur = shunt * (long)get16(c, 5) / 2048;
        if (r == 1) { v[0] = (shunt >> 8) & 0xFF; v[1] = shunt & 0xFF; }
        else if (r == 2) { v[0] = bus >> 8; v[1] = bus; }
        else if (r == 3) { long p = labs(cur) * bus / 20000; v[0] = p >> 8; v[1] = p; }
        else if (r == 4) { v[0] = (cur >> 8) & 0xFF; v[1] = cur & 0xFF; }
        else if (r == 6) { if (ready(c, consume)) v[1] |= 0x08; }
        else if (r == 0xFE) { v[0] = 0x54; v[1] = 0x49; }
        else if (r == 0xFF) { v[0] = 0x22; v[1] = 0x60; }
        break;
    }
    case CHIP_INA228: {
        int adcrange = (get16(c, 0) >> 4) & 1;
        long shunt = clampl(c->vshunt / (adcrange ? 78.125e-9 : 312.5e-9), -524288, 524287);
        long bus = clampl(c->vbus / 195.3125e-6, 0, 0x7FFFF);
        unsigned cal = get16(c, 2) & 0x7FFF;
        long cur = cal ? clampl(c->vshunt * 13107.2e6 * (adcrange ? 4 : 1) / cal, -524288, 524287) : 0;
        long x = 0;
        if (r == 4) x = shunt; else if (r == 5) x = bus; else if (r == 7) x = cur;
        if (r == 4 || r == 5 || r == 7) {
            unsigned long u = ((unsigned long)x << 4) & 0xFFFFFF;
            v[0] = u >> 16; v[1] = u >> 8; v[2] = u;
        } else if (r == 8) {
            unsigned long p = (unsigned long)(labs(cur) * (double)bus * 195.3125e-6 / 3.2) & 0xFFFFFF;
            v[0] = p >> 16; v[1] = p >> 8; v[2] = p;
        } else if (r == 6) {
            long t = clampl(c->temp / 7.8125e-3, -32768, 32767);
            v[0] = (t >> 8) & 0xFF; v[1] = t & 0xFF;
        } else if (r == 0x0B) { if (ready(c, consume)) v[1] |= 0x02; }
        else if (r == 0x3E) { v[0] = 0x54; v[1] = 0x49; }
        else if (r == 0x3F) { v[0] = 0x22; v[1] = 0x81; }
        break;
    }
    case CHIP_LM75A:
        if (r == 0) {
            long t = clampl(c->temp / 0.125, -1024, 1023) << 5;
            v[0] = (t >> 8) & 0xFF; v[1] = t & 0xE0;
        }
        break;
    case CHIP_TC74:
        if (r == 0) v[0] = (uint8_t)(int8_t)clampl(c->temp, -65, 127);
        else if (r == 1) v[0] = (c->reg[1][0] & 0x80) | 0x40;
        break;
    case CHIP_MCP9600: {
        double t = r == 0 ? c->temp : r == 1 ? c->temp - 25.0 : 25.0;
        if (r <= 2) { long x = clampl(t * 16, -32768, 32767); v[0] = (x >> 8) & 0xFF; v[1] = x & 0xFF; }
        else if (r == 4) v[0] |= 0xC0;
        else if (r == 0x20) { v[0] = 0x40; v[1] = 0x14; }
        break;
    }
    case CHIP_DS28CM00: {
        uint8_t rom[8];
        rom[0] = 0x70;
        for (int i = 0; i < 6; i++) rom[1 + i] = c->serial >> (8 * i);
        rom[7] = crc8(rom, 7);
        if (r < 8) v[0] = rom[r];
        break;
    }
    case CHIP_DS1374:
        if (r <= 3) {
            uint32_t tod = (uint32_t)c->reg[0][0] | c->reg[1][0] << 8 | c->reg[2][0] << 16 | (uint32_t)c->reg[3][0] << 24;
            tod += (uint32_t)(chip_now() - c->t_base);
            v[0] = tod >> (8 * r);
        }
        break;
    }
}

static unsigned next(chip *c, unsigned r)
{
    switch (c->type) {
    case CHIP_PCA9698: return c->ai ? (r + 1) & 0x3F : r;
    case CHIP_CY8C9520A: return (r + 1) & 0xFF;
    case CHIP_DS28CM00: return (r + 1) % 9;
    case CHIP_DS1374: return (r + 1) & 0xFF;
    default: return r;
    }
}

static void store(chip *c, unsigned r, unsigned bi, uint8_t b)
{
    switch (c->type) {
    case CHIP_CY8C9520A:
        if (r == 0x18) { c->port = b % 3; return; }
        if (r == 0x1C) { c->dir[c->port] = b; return; }
        break;
    case CHIP_DS1374:
        if (r <= 3) {   /* time of day: keep the running value in the other bytes */
            uint8_t v[5];
            for (int i = 0; i < 4; i++) { value(c, i, v, 0); c->reg[i][0] = v[0]; }
            c->t_base = chip_now();
        }
        break;
    case CHIP_INA226:
        if (r == 0) c->t_ready = chip_now() + CONVERSION_S;
        break;
    case CHIP_INA228:
        if (r == 0 || r == 1) c->t_ready = chip_now() + CONVERSION_S;
        break;
    }
    c->reg[r][bi] = b;
}

static void eeprom_io(chip *c, unsigned addr, uint8_t *d, unsigned n, int write)
{
    int fd = open(c->file, write ? O_RDWR | O_CREAT : O_RDONLY, 0666);
    if (fd < 0) { if (!write) memset(d, 0xFF, n); return; }
    if (write) {
        off_t size = lseek(fd, 0, SEEK_END);
        if (size < 0x8000) {   /* a new EEPROM is blank (all 0xFF) */
            uint8_t ff[4096];
            memset(ff, 0xFF, sizeof ff);
            for (off_t o = size; o < 0x8000; o += sizeof ff)
                if (pwrite(fd, ff, 0x8000 - o < (off_t)sizeof ff ? 0x8000 - o : sizeof ff, o) < 0) break;
        }
        if (pwrite(fd, d, n, addr) < 0) { }
    } else {
        ssize_t got = pread(fd, d, n, addr);
        if (got < (ssize_t)n) memset(d + (got > 0 ? got : 0), 0xFF, n - (got > 0 ? got : 0));
    }
    close(fd);
}

void chip_write(chip *c, const uint8_t *d, unsigned n)
{
    if (n == 0) return;
    switch (c->type) {
    case CHIP_PCA9546A: c->mask = d[n - 1] & 0x0F; return;
    case CHIP_PCF8574: case CHIP_MAX9723: c->mask = d[n - 1]; return;
    case CHIP_M24256:
        if (n < 2) { if (n == 1) c->ptr = (d[0] << 8) & 0x7FFF; return; }
        c->ptr = (d[0] << 8 | d[1]) & 0x7FFF;
        for (unsigned i = 2; i < n; i++) {   /* within one 64-byte page the address wraps */
            unsigned a = (c->ptr & ~63u) | ((c->ptr + i - 2) & 63u);
            eeprom_io(c, a, (uint8_t *)&d[i], 1, 1);
        }
        return;
    case CHIP_LTC2606:   /* command 0 (write input) or 3 (write and update), then the code */
        if (n >= 3 && (d[0] >> 4 == 0 || d[0] >> 4 == 3)) { c->reg[0][0] = d[1]; c->reg[0][1] = d[2]; }
        return;
    case CHIP_MCP4551:
        for (unsigned i = 0; i < n; i++) {
            unsigned a = d[i] >> 4, cmd = (d[i] >> 2) & 3;
            c->ptr = a;
            if (cmd == 0 && i + 1 < n) { set16(c, a, ((d[i] & 1) << 8) | d[i + 1]); i++; }
            else if (cmd == 1 && get16(c, a) < 0x100) set16(c, a, get16(c, a) + 1);
            else if (cmd == 2 && get16(c, a) > 0) set16(c, a, get16(c, a) - 1);
        }
        return;
    }
    c->ptr = d[0];
    c->bi = 0;
    if (c->type == CHIP_PCA9698) { c->ai = (d[0] & 0x80) != 0; c->ptr = d[0] & 0x3F; }
    for (unsigned i = 1; i < n; i++) {
        store(c, c->ptr, c->bi, d[i]);
        if (++c->bi >= width(c, c->ptr)) { c->bi = 0; c->ptr = next(c, c->ptr); }
    }
    c->bi = 0;
}

void chip_read(chip *c, uint8_t *d, unsigned n)
{
    switch (c->type) {
    case CHIP_PCA9546A: case CHIP_MAX9723: memset(d, c->mask, n); return;
    case CHIP_PCF8574: memset(d, c->mask & (c->in & 0xFF), n); return;
    case CHIP_M24256:
        for (unsigned done = 0; done < n; ) {   /* sequential read rolls over at the end */
            unsigned k = n - done < 0x8000 - c->ptr ? n - done : 0x8000 - c->ptr;
            eeprom_io(c, c->ptr, d + done, k, 0);
            done += k;
            c->ptr = (c->ptr + k) & 0x7FFF;
        }
        return;
    }
    uint8_t v[5];
    unsigned bi = 0, r = c->ptr;
    value(c, r, v, 1);
    for (unsigned i = 0; i < n; i++) {
        d[i] = v[bi];
        if (++bi >= width(c, r)) {
            bi = 0;
            r = next(c, r);
            if (i + 1 < n) value(c, r, v, 0);
        }
    }
    c->ptr = r;
}
