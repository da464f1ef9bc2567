/*
 * Simulated I2C bus, written for these programs (no hardware access): reads the topology file,
 * keeps the chips of every bus and routes each transfer to the chips that can see it, i.e. those on
 * the bus itself or behind switch channels that are switched on. Several chips answering at one
 * address all take a write, and their read data are AND-ed as on a wired bus; an address where no
 * chip answers is not acknowledged.
 *
 * Topology file (stubs/i2cbus.topo, or env ADQSIM_I2C_TOPOLOGY), '#' starts a comment:
 *   module <board> <module>          starts the bus of an I2C module of the board-driver stand-in
 *   usb <ADQ-153|ADQ-151|ADQ-51> <serial>   starts the bus of a USB box (MCP2221 bridge); the
 *                                    serial number is hexadecimal text
 *   <path> <chip> <address> [key=value ...]   one chip (address in hex) on the current bus:
 *       path "/" is the bus itself; "/70.0/74.2" is behind channel 0 of the switch at 0x70 and
 *       then channel 2 of the switch at 0x74 (declared on an earlier line)
 *       chips: pca9546a m24256 pca9698 ina226 ina228 lm75a mcp9600 ds28cm00 pcf8574 cy8c9520a
 *              pca9536 max9723 mcp4551 tc74 ds1374 ltc2606
 *       keys: vbus= vshunt= (volts, INA226/INA228), temp= (deg C), in= (hex levels of input
 *             pins), serial= (hex, DS28CM00), file= (name of the EEPROM's contents file)
 */
#define _GNU_SOURCE
#include "i2cbus.h"
#include "chips.h"
#include <dlfcn.h>
#include <errno.h>
#include <libgen.h>
#include <limits.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

struct i2cbus {
    int usb;                  /* 0: module of the board driver, else the USB product id */
    unsigned board, module;
    char serial[32];
    char id[64];              /* used in EEPROM file names */
    chip **chips;
    int nchips;
};

static i2cbus **buses;
static int nbuses;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static i2cbus *bus_new(int usb, unsigned board, unsigned module, const char *serial)
{
    i2cbus *b = calloc(1, sizeof *b);
    b->usb = usb; b->board = board; b->module = module;
    snprintf(b->serial, sizeof b->serial, "%s", serial ? serial : "");
    if (usb) snprintf(b->id, sizeof b->id, "usb%04X-%s", usb, b->serial);
    else snprintf(b->id, sizeof b->id, "module%u-%u", board, module);
    buses = realloc(buses, (nbuses + 1) * sizeof *buses);
    buses[nbuses++] = b;
    return b;
}

static int usb_pid(const char *name)
{
    if (!strcasecmp(name, "ADQ-153")) return 0xEC18;
    if (!strcasecmp(name, "ADQ-151")) return 0xEDCE;
    if (!strcasecmp(name, "ADQ-51")) return 0xED93;
    return (int)strtol(name, NULL, 16);
}

/* the topology file: env, else stubs/i2cbus.topo found upwards from this library's folder */
static FILE *open_topology(void)
{
    const char *env = getenv("ADQSIM_I2C_TOPOLOGY");
    if (env && *env) return fopen(env, "r");
    Dl_info info;
    char dir[PATH_MAX], path[PATH_MAX + 32];
    if (!dladdr((void *)open_topology, &info) || !info.dli_fname || !realpath(info.dli_fname, dir)) return NULL;
    for (int up = 0; up < 8; up++) {
        char *slash = strrchr(dir, '/');
        if (!slash) break;
        *slash = 0;
        snprintf(path, sizeof path, "%s/stubs/i2cbus.topo", dir);
        FILE *f = fopen(path, "r");
        if (f) return f;
        snprintf(path, sizeof path, "%s/i2cbus.topo", dir);
        if ((f = fopen(path, "r"))) return f;
    }
    return NULL;
}

static const char *eeprom_dir(void)
{
    static char dir[PATH_MAX];
    const char *env = getenv("ADQSIM_EEPROM_DIR");
    if (env && *env) snprintf(dir, sizeof dir, "%s", env);
    else {
        const char *tmp = getenv("TMPDIR");
        snprintf(dir, sizeof dir, "%s/adqsim-eeprom", tmp && *tmp ? tmp : "/tmp");
    }
    mkdir(dir, 0777);
    return dir;
}

static unsigned long long fnv(const char *s)
{
    unsigned long long h = 1469598103934665603ULL;
    while (*s) { h ^= (unsigned char)*s++; h *= 1099511628211ULL; }
    return h;
}

static void parse_chip(i2cbus *b, char *path, char *type, char *addr, char *rest, int line)
{
    int t = chip_type_of(type);
    if (t < 0) { fprintf(stderr, "i2cbus.topo:%d: unknown chip %s\n", line, type); return; }
    chip *c = calloc(1, sizeof *c);
    c->type = t;
    c->addr = strtoul(addr, NULL, 16) & 0x7F;
    c->in = ~0ULL; c->vbus = 12.0; c->vshunt = 0.001; c->temp = 25.0;
    /* resolve the path: pairs switch.channel */
    char pathcopy[256], where[256] = "";
    snprintf(pathcopy, sizeof pathcopy, "%s", path);
    for (char *tok = strtok(pathcopy, "/"); tok; tok = strtok(NULL, "/")) {
        unsigned sw = strtoul(tok, NULL, 16), ch = 0;
        char *dot = strchr(tok, '.');
        if (dot) ch = strtoul(dot + 1, NULL, 10);
        chip *found = NULL;
        for (int i = 0; i < b->nchips; i++)
            if (b->chips[i]->type == CHIP_PCA9546A && b->chips[i]->addr == sw &&
                b->chips[i]->parent == c->parent && b->chips[i]->chmask == c->chmask) found = b->chips[i];
        if (!found) { fprintf(stderr, "i2cbus.topo:%d: no switch %s on the path\n", line, tok); free(c); return; }
        c->parent = found;
        c->chmask = 1u << (ch & 3);
        snprintf(where + strlen(where), sizeof where - strlen(where), "%02X.%u-", sw, ch & 3);
    }
    char name[256] = "";
    for (char *kv = strtok(rest, " \t\r\n"); kv; kv = strtok(NULL, " \t\r\n")) {
        char *eq = strchr(kv, '=');
        if (!eq) continue;
        *eq++ = 0;
        if (!strcmp(kv, "vbus")) c->vbus = atof(eq);
        else if (!strcmp(kv, "vshunt")) c->vshunt = atof(eq);
        else if (!strcmp(kv, "temp")) c->temp = atof(eq);
        else if (!strcmp(kv, "in")) c->in = strtoull(eq, NULL, 16);
        else if (!strcmp(kv, "serial")) c->serial = strtoull(eq, NULL, 16);
        else if (!strcmp(kv, "file")) snprintf(name, sizeof name, "%s", eq);
    }
    char key[512];
    snprintf(key, sizeof key, "%s_%s%02X", b->id, where, c->addr);
    if (!c->serial) c->serial = fnv(key) & 0xFFFFFFFFFFFFULL;
    if (t == CHIP_M24256)
        snprintf(c->file, sizeof c->file, "%s/%s", eeprom_dir(), *name ? name : strcat(key, ".bin"));
    chip_init(c);
    b->chips = realloc(b->chips, (b->nchips + 1) * sizeof *b->chips);
    b->chips[b->nchips++] = c;
}

static void load(void)
{
    FILE *f = open_topology();
    if (!f) return;
    char buf[1024];
    i2cbus *cur = NULL;
    int line = 0;
    while (fgets(buf, sizeof buf, f)) {
        line++;
        char *hash = strchr(buf, '#');
        if (hash) *hash = 0;
        char a[256], b2[256], c3[256];
        int n = sscanf(buf, "%255s %255s %255s", a, b2, c3);
        if (n < 3) continue;
        if (!strcmp(a, "module")) cur = bus_new(0, strtoul(b2, NULL, 0), strtoul(c3, NULL, 0), NULL);
        else if (!strcmp(a, "usb")) cur = bus_new(usb_pid(b2), 0, 0, c3);
        else if (cur && a[0] == '/') {
            char *rest = strstr(buf, c3) + strlen(c3);
            parse_chip(cur, a, b2, c3, rest, line);
        }
    }
    fclose(f);
}

i2cbus *i2cbus_module(unsigned board, unsigned module)
{
    pthread_once(&once, load);
    pthread_mutex_lock(&lock);
    i2cbus *r = NULL;
    for (int i = 0; i < nbuses && !r; i++)
        if (!buses[i]->usb && buses[i]->board == board && buses[i]->module == module) r = buses[i];
    if (!r) r = bus_new(0, board, module, NULL);
    pthread_mutex_unlock(&lock);
    return r;
}

static i2cbus *usb_nth(unsigned pid, unsigned index, unsigned *count)
{
    pthread_once(&once, load);
    unsigned k = 0;
    i2cbus *r = NULL;
    for (int i = 0; i < nbuses; i++)
        if (buses[i]->usb == (int)pid) { if (k == index) r = buses[i]; k++; }
    if (count) *count = k;
    return r;
}

unsigned i2cbus_usb_count(unsigned pid) { unsigned n; usb_nth(pid, 0, &n); return n; }
i2cbus *i2cbus_usb(unsigned pid, unsigned index) { return usb_nth(pid, index, NULL); }
const char *i2cbus_usb_serial(unsigned pid, unsigned index)
{
    i2cbus *b = usb_nth(pid, index, NULL);
    return b ? b->serial : NULL;
}

static int visible(chip *c)
{
    for (; c->parent; c = c->parent)
        if (!(c->parent->mask & c->chmask)) return 0;
    return 1;
}

static int transfer(i2cbus *b, unsigned addr, uint8_t *data, unsigned n, int write)
{
    if (!b) return -1;
    int acked = 0;
    uint8_t tmp[4096];
    chip *hit[64];
    int nhit = 0;
    pthread_mutex_lock(&lock);
    /* decide who sees the transfer before any switch changes its channels */
    for (int i = 0; i < b->nchips && nhit < 64; i++)
        if (b->chips[i]->addr == (addr & 0x7F) && visible(b->chips[i])) hit[nhit++] = b->chips[i];
    for (int i = 0; i < nhit; i++) {
        if (write) chip_write(hit[i], data, n);
        else {
            unsigned k = n < sizeof tmp ? n : sizeof tmp;
            chip_read(hit[i], tmp, k);
            if (!acked) memset(data, 0xFF, n);
            for (unsigned j = 0; j < k; j++) data[j] &= tmp[j];
        }
        acked = 1;
    }
    pthread_mutex_unlock(&lock);
    return acked ? 0 : -1;
}

int i2cbus_write(i2cbus *b, unsigned addr, const uint8_t *data, unsigned n)
{
    return transfer(b, addr, (uint8_t *)data, n, 1);
}

int i2cbus_read(i2cbus *b, unsigned addr, uint8_t *data, unsigned n)
{
    return transfer(b, addr, data, n, 0);
}

void i2cbus_reset_switches(i2cbus *b)
{
    if (!b) return;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < b->nchips; i++)
        if (b->chips[i]->type == CHIP_PCA9546A) b->chips[i]->mask = 0;
    pthread_mutex_unlock(&lock);
}

/* for tests: n (<= 5) bytes of register reg (a chip without registers: its latch) of the chip at
 * addr behind path ("/71.1/74.0", "/" the bus itself) on bus id ("module1-2", "usbEC18-<serial>");
 * 0 = found */
int i2cbus_peek(const char *id, const char *path, unsigned addr, unsigned reg, uint8_t *out, unsigned n)
{
    pthread_once(&once, load);
    pthread_mutex_lock(&lock);
    int r = -1;
    for (int i = 0; i < nbuses && r; i++) {
        if (strcmp(buses[i]->id, id)) continue;
        for (int j = 0; j < buses[i]->nchips && r; j++) {
            chip *c = buses[i]->chips[j];
            char where[256] = "", step[16];
            for (chip *p = c; p->parent; p = p->parent) {
                unsigned ch = 0;
                while (!(p->chmask >> ch & 1)) ch++;
                snprintf(step, sizeof step, "/%02X.%u", p->parent->addr, ch);
                memmove(where + strlen(step), where, strlen(where) + 1);
                memcpy(where, step, strlen(step));
            }
            if (c->addr != (addr & 0x7F) || strcasecmp(*where ? where : "/", path)) continue;
            if (c->type == CHIP_PCA9546A || c->type == CHIP_PCF8574 || c->type == CHIP_MAX9723)
                memset(out, c->mask, n > 5 ? 5 : n);   /* chips without registers: their latch */
            else memcpy(out, c->reg[reg & 0xFF], n > 5 ? 5 : n);
            r = 0;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}
