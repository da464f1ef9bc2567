/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: the core.
 * Reads the population (stubs/adqsim.conf or env ADQSIM_CONFIG), keeps the persistent state file
 * (env ADQSIM_STATE), and serves open/close, system/board/module info, TTL voltage, resets, stop,
 * frequency, calibration selection, DI filter, DIO direction, single reads and writes, AI channel
 * and range, HW trigger/IRQ info and the PWM maximum frequency. See sim.h for the file format.
 */
#define _GNU_SOURCE
#include "sim.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <math.h>
#include <time.h>
#include <errno.h>
#include <dlfcn.h>
#include <limits.h>
#include <unistd.h>
#include <fcntl.h>
#include <sys/stat.h>
#include <sys/file.h>

/* ---------------------------------------------------------------- structures (Pack=4) */
#pragma pack(push, 4)
typedef struct { uint32_t Size, ID, DLLVersion, NumberOfBoards; } ADQSystemInfo;
typedef struct {
    uint32_t Size, ID; uint16_t VendorID, DeviceID; uint32_t SerialNumber;
    wchar16 BoardName[64]; wchar16 BoardDescription[256]; wchar16 DriverName[16];
    uint32_t DriverVersion, TTLVoltageLevel, BusType; uint8_t Remote; wchar16 RemoteIPAddressOrHostName[256];
    uint32_t FirmwareVersion, NumberOfModules;
} ADQBoardInfo;
typedef struct { uint32_t Size, ID, BusNumber, DeviceNumber, FunctionNumber; } ADQBoardPCIInfo;
typedef struct {
    uint32_t Size, ID; wchar16 ModuleDescription[1024]; uint32_t ModuleType; uint8_t IsIRQSource;
    uint32_t ClockType; double ClockBaseFrequencyHz; uint32_t ClockMinimumDivider, InternalDataBufferSizeValues;
} ADQGeneralModuleInfo;
typedef struct { uint32_t Size, ID, PortWidthBits; uint8_t IsOptoIsolated, IsTTL; uint32_t NumberOfFilters; uint64_t FilterTimePicoseconds[4]; } ADQDIModuleInfo;
typedef struct { uint32_t Size, ID, PortWidthBits; uint8_t IsOptoIsolated, IsTTL; } ADQDOModuleInfo;
typedef struct { uint32_t Size, ID, CounterType, WidthBits, ClockSources; } ADQCNTRModuleInfo;
typedef struct { uint32_t DigitalMin, DigitalMax, PhysicalUnit; double PhysicalMin, PhysicalMax; } ADQAIRange;
typedef struct { uint32_t Size, ID, NumberOfChannels; uint8_t SharedDataRate, RangeInfoPerChannel; uint32_t NumberOfRanges; ADQAIRange Ranges[8]; } ADQAIModuleInfo;
typedef struct { uint32_t Size, ID, NumberOfRanges; ADQAIRange Ranges[8]; } ADQAOModuleInfo;
typedef struct { uint32_t Size, ID, SpeedBitsPerSecond; uint8_t Supports7BitAddresses, Supports10BitAddresses; } ADQI2CModuleInfo;
typedef struct { uint32_t Size, ID; double BaseFrequencyHz; uint32_t MinimumDivider; } ADQPWMModuleInfo;
typedef struct { uint32_t Size, ID, HWTriggerStartSource, HWTriggerStopSource; uint8_t SupportsChannelListPerTrigger; } ADQHWTriggerInfo;
typedef struct {
    uint32_t Size, ID; wchar16 IRQDescription[1024]; uint8_t SupportsBitChange, SupportsBitPatternCompare;
    uint32_t SupportsExternal, SupportsPortStatusError, SupportsFaultRecovery;
} ADQIRQInfo;
#pragma pack(pop)

_Static_assert(sizeof(ADQBoardInfo) == 1224, "BoardInfo");
_Static_assert(sizeof(ADQGeneralModuleInfo) == 2084, "General");
_Static_assert(sizeof(ADQDIModuleInfo) == 52, "DI");
_Static_assert(sizeof(ADQAIModuleInfo) == 244, "AI");
_Static_assert(sizeof(ADQAOModuleInfo) == 236, "AO");
_Static_assert(sizeof(ADQIRQInfo) == 2072, "IRQ");

/* ---------------------------------------------------------------- globals */
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static int g_open;
static sim_board **g_boards;
static unsigned g_nboards;
static sim_conf g_system;
static struct timespec g_t0;

__attribute__((constructor)) static void sim_init(void) { clock_gettime(CLOCK_MONOTONIC, &g_t0); }

double sim_now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (t.tv_sec - g_t0.tv_sec) + (t.tv_nsec - g_t0.tv_nsec) * 1e-9;
}

void sim_wstr(wchar16 *dst, const char *s, int n)
{
    int i = 0;
    for (; s && s[i] && i < n - 1; i++) dst[i] = (unsigned char)s[i];
    for (; i < n; i++) dst[i] = 0;
}

/* ---------------------------------------------------------------- key=value lines */
static const char *conf_get(const sim_conf *c, const char *key)
{
    for (int i = c->n - 1; i >= 0; i--)
        if (strcmp(c->kv[i].key, key) == 0) return c->kv[i].val;
    return NULL;
}

static double parse_num(const char *s, double def)
{
    if (!s || !*s) return def;
    char *end;
    if (s[0] == '0' && (s[1] == 'x' || s[1] == 'X')) return (double)strtoull(s, &end, 16);
    double v = strtod(s, &end);
    return end == s ? def : v;
}

const char *sim_conf_str(sim_module *m, const char *key, const char *def) { const char *v = m ? conf_get(&m->conf, key) : NULL; return v ? v : def; }
double sim_conf_num(sim_module *m, const char *key, double def) { return parse_num(m ? conf_get(&m->conf, key) : NULL, def); }
const char *sim_bconf_str(sim_board *b, const char *key, const char *def) { const char *v = b ? conf_get(&b->conf, key) : NULL; return v ? v : def; }
double sim_bconf_num(sim_board *b, const char *key, double def) { return parse_num(b ? conf_get(&b->conf, key) : NULL, def); }

int sim_conf_list_len(sim_module *m, const char *key)
{
    const char *s = sim_conf_str(m, key, NULL);
    if (!s || !*s) return 0;
    int n = 1;
    for (; *s; s++) if (*s == ',') n++;
    return n;
}

double sim_conf_list(sim_module *m, const char *key, int n, double def)
{
    const char *s = sim_conf_str(m, key, NULL);
    if (!s) return def;
    for (int i = 0; i < n; i++) { s = strchr(s, ','); if (!s) return def; s++; }
    while (*s == ' ') s++;
    return parse_num(s, def);
}

static void conf_add(sim_conf *c, const char *k, const char *v)
{
    c->kv = realloc(c->kv, sizeof(sim_kv) * (c->n + 1));
    c->kv[c->n].key = strdup(k);
    c->kv[c->n].val = strdup(v);
    c->n++;
}

/* splits "word key=value key="a b" ..." into c; returns the first word */
static char *parse_line(char *line, sim_conf *c)
{
    char *p = line, *first = NULL;
    while (*p) {
        while (isspace((unsigned char)*p)) p++;
        if (!*p || *p == '#') break;
        char *tok = p, *eq = NULL, *val = NULL;
        while (*p && !isspace((unsigned char)*p) && *p != '=') p++;
        if (*p == '=') {
            eq = p; *eq = 0; p++;
            if (*p == '"') { val = ++p; while (*p && *p != '"') p++; if (*p) *p++ = 0; }
            else { val = p; while (*p && !isspace((unsigned char)*p)) p++; if (*p) *p++ = 0; }
            conf_add(c, tok, val);
        } else {
            if (*p) *p++ = 0;
            if (!first) first = tok;
        }
    }
    return first;
}

static unsigned type_from_name(const char *s)
{
    static const char *names[] = { "DI", "DO", "DIO", "CNTR", "IRQ", "AI", "AO", "I2C", "PWM", "FIN", "I2SO" };
    if (!s) return 0;
    for (unsigned i = 0; i < sizeof names / sizeof *names; i++)
        if (strcasecmp(s, names[i]) == 0) return SIM_DI + i;
    if (strcasecmp(s, "EXTINT") == 0) return SIM_IRQ;
    return (unsigned)parse_num(s, 0);
}

/* ---------------------------------------------------------------- population */
typedef struct { sim_conf conf; sim_conf *mods; int nmods; } pop_board;

static int find_config(char *out, size_t n)
{
    const char *env = getenv("ADQSIM_CONFIG");
    if (env && *env) { snprintf(out, n, "%s", env); return access(out, R_OK) == 0; }
    Dl_info info;
    char dir[PATH_MAX];
    if (!dladdr((void *)sim_now, &info) || !info.dli_fname || !realpath(info.dli_fname, dir)) return 0;
    for (;;) {
        char *slash = strrchr(dir, '/');
        if (!slash) return 0;
        *slash = 0;
        if (snprintf(out, n, "%s/adqsim.conf", dir) < (int)n && access(out, R_OK) == 0) return 1;
        if (snprintf(out, n, "%s/stubs/adqsim.conf", dir) < (int)n && access(out, R_OK) == 0) return 1;
        if (!*dir) return 0;
    }
}

static int load_population(pop_board **pb, int *pn)
{
    char path[PATH_MAX], line[4096];
    if (!find_config(path, sizeof path)) return 0;
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    pop_board *b = NULL;
    int n = 0;
    for (g_system.n = 0; fgets(line, sizeof line, f);) {
        sim_conf c = { 0 };
        char *word = parse_line(line, &c);
        if (!word) { free(c.kv); continue; }
        if (strcmp(word, "system") == 0) g_system = c;
        else if (strcmp(word, "board") == 0) {
            b = realloc(b, sizeof *b * (n + 1));
            memset(&b[n], 0, sizeof *b);
            b[n++].conf = c;
        } else if (strcmp(word, "module") == 0 && n > 0) {
            pop_board *cb = &b[n - 1];
            cb->mods = realloc(cb->mods, sizeof(sim_conf) * (cb->nmods + 1));
            cb->mods[cb->nmods++] = c;
        }
    }
    fclose(f);
    *pb = b; *pn = n;
    return 1;
}

static sim_board *make_board(pop_board *p, unsigned idx, const char *host)
{
    sim_board *b = calloc(1, sizeof *b);
    b->conf_index = idx;
    b->conf = p->conf;
    b->serial = (unsigned)parse_num(conf_get(&p->conf, "serial"), 1000 + idx);
    if (host) { b->remote = 1; snprintf(b->host, sizeof b->host, "%s", host); }
    b->nmodules = p->nmods;
    b->modules = calloc(p->nmods ? p->nmods : 1, sizeof(sim_module));
    for (int i = 0; i < p->nmods; i++) {
        sim_module *m = &b->modules[i];
        m->board = b;
        m->index = i;
        m->conf = p->mods[i];
        m->type = type_from_name(conf_get(&m->conf, "type"));
        pthread_mutex_init(&m->lock, NULL);
        pthread_condattr_t a;
        pthread_condattr_init(&a);
        pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
        pthread_cond_init(&m->cond, &a);
    }
    return b;
}

static void add_board(sim_board *b)
{
    g_boards = realloc(g_boards, sizeof *g_boards * (g_nboards + 1));
    g_boards[g_nboards++] = b;
}

static void state_reload(void);

/* opens the local boards (hosts == NULL) or those served for the given hosts */
static uint32_t sim_open(const wchar16 *const *hosts)
{
    pop_board *pop = NULL;
    int n = 0;
    pthread_mutex_lock(&g_lock);
    if (g_open) { pthread_mutex_unlock(&g_lock); return sim_err(0, SIM_E_ALREADY_OPEN); }
    if (!load_population(&pop, &n)) { pthread_mutex_unlock(&g_lock); return sim_err(0, SIM_E_NO_DEVICES); }
    g_boards = NULL; g_nboards = 0;   /* boards of an earlier open stay allocated for late threads */
    if (!hosts) {
        for (int i = 0; i < n; i++)
            if (!conf_get(&pop[i].conf, "host")) add_board(make_board(&pop[i], i, NULL));
    } else {
        int nh = 0;
        for (; hosts[nh] && hosts[nh][0]; nh++) {
            char host[256];
            int k = 0;
            for (; hosts[nh][k] && k < 255; k++) host[k] = hosts[nh][k] < 128 ? (char)hosts[nh][k] : '?';
            host[k] = 0;
            for (int i = 0; i < n; i++) {
                const char *h = conf_get(&pop[i].conf, "host");
                if (!h || strcmp(h, "*") == 0 || strcmp(h, host) == 0) add_board(make_board(&pop[i], i, host));
            }
        }
        if (nh == 0) { pthread_mutex_unlock(&g_lock); return sim_err(1, SIM_E_INVALID_PARAMETER); }
    }
    g_open = 1;
    pthread_mutex_unlock(&g_lock);
    state_reload();
    return 0;
}

EXPORT uint32_t adqOpen(void) { return sim_open(NULL); }
EXPORT uint32_t adqOpenEx(const wchar16 *const *hosts) { return hosts ? sim_open(hosts) : sim_err(1, SIM_E_INVALID_PARAMETER); }

EXPORT uint32_t adqClose(void)
{
    pthread_mutex_lock(&g_lock);
    int was = g_open;
    if (was)
        for (unsigned b = 0; b < g_nboards; b++)
            for (unsigned m = 0; m < g_boards[b]->nmodules; m++) sim_stop(&g_boards[b]->modules[m]);
    g_open = 0;
    g_nboards = 0;
    pthread_mutex_unlock(&g_lock);
    return was ? 0 : sim_err(0, SIM_E_NOT_OPEN);
}

sim_board *sim_board_get(unsigned b)
{
    pthread_mutex_lock(&g_lock);
    sim_board *r = g_open && b < g_nboards ? g_boards[b] : NULL;
    pthread_mutex_unlock(&g_lock);
    return r;
}

sim_module *sim_module_get(unsigned b, unsigned m)
{
    sim_board *bd = sim_board_get(b);
    return bd && m < bd->nmodules ? &bd->modules[m] : NULL;
}

uint32_t sim_check_board(unsigned b, sim_board **pb)
{
    pthread_mutex_lock(&g_lock);
    int open = g_open;
    pthread_mutex_unlock(&g_lock);
    if (!open) return sim_err(0, SIM_E_NOT_OPEN);
    sim_board *bd = sim_board_get(b);
    if (!bd) return sim_err(1, SIM_E_INVALID_BOARD);
    if (pb) *pb = bd;
    return 0;
}

uint32_t sim_check(unsigned b, unsigned m, sim_board **pb, sim_module **pm)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    if (m >= bd->nmodules) return sim_err(2, SIM_E_INVALID_MODULE);
    if (pb) *pb = bd;
    if (pm) *pm = &bd->modules[m];
    return 0;
}

/* ---------------------------------------------------------------- persistent state */
typedef struct { char *key; unsigned long long val; } st_item;
static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static st_item *s_items;
static int s_n;
static struct stat s_stat;
static int s_loaded;

static const char *state_path(void)
{
    static char path[PATH_MAX];
    const char *env = getenv("ADQSIM_STATE");
    if (env && *env) return env;
    const char *tmp = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/adqsim.state", tmp && *tmp ? tmp : "/tmp");
    return path;
}

/* (re)reads the file when it changed since the last read; caller holds s_lock */
static void state_refresh(int force)
{
    struct stat st;
    const char *path = state_path();
    if (stat(path, &st) != 0) memset(&st, 0, sizeof st);
    if (!force && s_loaded && st.st_ino == s_stat.st_ino && st.st_size == s_stat.st_size &&
        st.st_mtim.tv_sec == s_stat.st_mtim.tv_sec && st.st_mtim.tv_nsec == s_stat.st_mtim.tv_nsec) return;
    for (int i = 0; i < s_n; i++) free(s_items[i].key);
    s_n = 0;
    s_stat = st;
    s_loaded = 1;
    FILE *f = fopen(path, "r");
    if (!f) return;
    char key[512];
    unsigned long long v;
    while (fscanf(f, "%511s %llu", key, &v) == 2) {
        s_items = realloc(s_items, sizeof *s_items * (s_n + 1));
        s_items[s_n].key = strdup(key);
        s_items[s_n++].val = v;
    }
    fclose(f);
}

static void state_reload(void) { pthread_mutex_lock(&s_lock); state_refresh(1); pthread_mutex_unlock(&s_lock); }

static unsigned long long state_get(const char *key, unsigned long long def)
{
    pthread_mutex_lock(&s_lock);
    state_refresh(0);
    unsigned long long r = def;
    for (int i = 0; i < s_n; i++) if (strcmp(s_items[i].key, key) == 0) { r = s_items[i].val; break; }
    pthread_mutex_unlock(&s_lock);
    return r;
}

static void state_set(const char *key, unsigned long long v)
{
    const char *path = state_path();
    char lockpath[PATH_MAX], tmp[PATH_MAX];
    snprintf(lockpath, sizeof lockpath, "%s.lock", path);
    snprintf(tmp, sizeof tmp, "%s.%d.tmp", path, (int)getpid());
    pthread_mutex_lock(&s_lock);
    int lfd = open(lockpath, O_CREAT | O_RDWR, 0666);
    if (lfd >= 0) flock(lfd, LOCK_EX);
    state_refresh(1);      /* another program may have changed it */
    int i = 0;
    for (; i < s_n; i++) if (strcmp(s_items[i].key, key) == 0) break;
    if (i == s_n) { s_items = realloc(s_items, sizeof *s_items * (s_n + 1)); s_items[s_n++].key = strdup(key); }
    s_items[i].val = v;
    FILE *f = fopen(tmp, "w");
    if (f) {
        for (int k = 0; k < s_n; k++) fprintf(f, "%s %llu\n", s_items[k].key, s_items[k].val);
        fclose(f);
        rename(tmp, path);
    }
    stat(path, &s_stat);
    if (lfd >= 0) { flock(lfd, LOCK_UN); close(lfd); }
    pthread_mutex_unlock(&s_lock);
}

unsigned long long sim_state_get(sim_module *m, const char *key, unsigned long long def)
{
    char k[512];
    snprintf(k, sizeof k, "%u.%u.%s", m->board->serial, m->index, key);
    return state_get(k, def);
}
void sim_state_set(sim_module *m, const char *key, unsigned long long v)
{
    char k[512];
    snprintf(k, sizeof k, "%u.%u.%s", m->board->serial, m->index, key);
    state_set(k, v);
}
unsigned long long sim_bstate_get(sim_board *b, const char *key, unsigned long long def)
{
    char k[512];
    snprintf(k, sizeof k, "%u.board.%s", b->serial, key);
    return state_get(k, def);
}
void sim_bstate_set(sim_board *b, const char *key, unsigned long long v)
{
    char k[512];
    snprintf(k, sizeof k, "%u.board.%s", b->serial, key);
    state_set(k, v);
}

/* ---------------------------------------------------------------- runtime */
void sim_begin(sim_module *m)
{
    pthread_mutex_lock(&m->lock);
    m->running = 1;
    m->stop = 0;
    pthread_mutex_unlock(&m->lock);
}

void sim_end(sim_module *m)
{
    pthread_mutex_lock(&m->lock);
    m->running = 0;
    pthread_cond_broadcast(&m->cond);
    pthread_mutex_unlock(&m->lock);
}

int sim_wait(sim_module *m, double seconds)
{
    struct timespec dl;
    clock_gettime(CLOCK_MONOTONIC, &dl);
    if (seconds < 0) seconds = 0;
    long long ns = dl.tv_nsec + (long long)(seconds * 1e9);
    dl.tv_sec += ns / 1000000000LL;
    dl.tv_nsec = ns % 1000000000LL;
    pthread_mutex_lock(&m->lock);
    while (!m->stop && pthread_cond_timedwait(&m->cond, &m->lock, &dl) != ETIMEDOUT) {}
    int r = m->stop;
    pthread_mutex_unlock(&m->lock);
    return r;
}

void sim_stop(sim_module *m)
{
    pthread_mutex_lock(&m->lock);
    if (m->running) m->stop = 1;
    pthread_cond_broadcast(&m->cond);
    pthread_mutex_unlock(&m->lock);
}

/* what a module reset does: ends running operations, forgets its configuration, sets DIO back to
   input and outputs to 0 (stored settings — TTL level, calibration, filter — stay) */
static void module_reset(sim_module *m)
{
    sim_stop(m);
    pthread_mutex_lock(&m->lock);
    m->frequency = 0;
    m->ai_channel = m->ai_range = 0;
    m->cntr_configured = 0;
    pthread_mutex_unlock(&m->lock);
    if (m->type == SIM_DIO) sim_state_set(m, "direction", SIM_DIO_INPUT);
    if (m->type == SIM_DO || m->type == SIM_DIO || m->type == SIM_AO) sim_state_set(m, "out", 0);
}

/* ---------------------------------------------------------------- signal model */
unsigned sim_port_mask(sim_module *m)
{
    unsigned w = (unsigned)sim_conf_num(m, "width", 8);
    return w >= 32 ? 0xFFFFFFFFu : (1u << w) - 1;
}

int sim_range_count(sim_module *m)
{
    int n = 0;
    char k[32];
    for (; n < 8; n++) { snprintf(k, sizeof k, "range%d", n); if (!sim_conf_str(m, k, NULL)) break; }
    return n;
}

int sim_range_get(sim_module *m, unsigned r, unsigned *dmin, unsigned *dmax, unsigned *unit, double *pmin, double *pmax)
{
    char k[32];
    snprintf(k, sizeof k, "range%u", r);
    const char *s = sim_conf_str(m, k, NULL);
    if (!s) return 0;
    *dmin = (unsigned)sim_conf_list(m, k, 0, 0);
    *dmax = (unsigned)sim_conf_list(m, k, 1, 65535);
    const char *u = strchr(s, ',');
    u = u ? strchr(u + 1, ',') : NULL;
    u = u ? u + 1 : "V";
    *unit = strncasecmp(u, "A", 1) == 0 ? 0xA0001 : strncasecmp(u, "Ohm", 3) == 0 ? 0xA0002
          : strncasecmp(u, "V", 1) == 0 ? 0xA0000 : (unsigned)parse_num(u, 0xA0000);
    *pmin = sim_conf_list(m, k, 3, -10);
    *pmax = sim_conf_list(m, k, 4, 10);
    return 1;
}

unsigned sim_ai_code(sim_module *m, unsigned ch, unsigned range, double t)
{
    unsigned dmin = 0, dmax = 65535, unit;
    double pmin, pmax;
    sim_range_get(m, range, &dmin, &dmax, &unit, &pmin, &pmax);
    double mid = (dmin + (double)dmax) / 2, half = (dmax - (double)dmin) / 2;
    double f = sim_conf_num(m, "signal_hz", 5) * (1 + ch);
    double v = mid + 0.8 * half * sin(2 * M_PI * f * t + ch * 0.7) + 0.05 * half * sin(2 * M_PI * 7 * f * t);
    long c = lround(v);
    if (c < (long)dmin) c = dmin;
    if (c > (long)dmax) c = dmax;
    return (unsigned)c;
}

unsigned sim_di_value(sim_module *m, double t)
{
    sim_board *b = m->board;
    unsigned mask = sim_port_mask(m), driven = 0, value = 0;
    if (m->type == SIM_DIO && sim_state_get(m, "direction", SIM_DIO_INPUT) == SIM_DIO_OUTPUT)
        return (unsigned)sim_state_get(m, "out", 0) & mask;
    for (unsigned i = 0; i < b->nmodules; i++) {
        sim_module *o = &b->modules[i];
        if (o == m) continue;
        if (o->type == SIM_DO || (o->type == SIM_DIO && sim_state_get(o, "direction", SIM_DIO_INPUT) == SIM_DIO_OUTPUT)) {
            driven = sim_port_mask(o);
            value = (unsigned)sim_state_get(o, "out", 0);
            break;
        }
    }
    unsigned free_bits = (unsigned)(t * sim_conf_num(m, "toggle_hz", 2));  /* undriven inputs: a slow binary count */
    if (driven && driven != 0xFFFFFFFFu) {
        unsigned w = 0;
        while (w < 32 && (driven >> w) & 1) w++;
        free_bits <<= w;
    } else if (driven) free_bits = 0;
    return ((value & driven) | (free_bits & ~driven)) & mask;
}

unsigned long long sim_cntr_value(sim_module *m, double t)
{
    if (!m->cntr_configured) return 0;
    unsigned src = m->cntr_clock_source;
    double rate = src == 0x50002 ? sim_conf_num(m, "clk2_hz", 1e6) : src == 0x50004 ? sim_conf_num(m, "clk4_hz", 1e5)
                : sim_conf_num(m, "clk1_hz", 1000);
    unsigned long long counts = (unsigned long long)((t - m->cntr_t0) * rate);
    unsigned w = (unsigned)sim_conf_num(m, "width", 16);
    unsigned long long mask = w >= 64 ? ~0ULL : (1ULL << w) - 1;
    return ((unsigned long long)m->cntr_start_value - counts) & mask;   /* counts down, wraps */
}

/* ---------------------------------------------------------------- system and board */
EXPORT uint32_t adqGetSystemInfo(ADQSystemInfo *si)
{
    uint32_t e = sim_check_board(0, NULL);
    if (e && e == sim_err(0, SIM_E_NOT_OPEN)) return e;
    if (!si) return sim_err(1, SIM_E_INVALID_PARAMETER);
    pthread_mutex_lock(&g_lock);
    si->DLLVersion = (uint32_t)parse_num(conf_get(&g_system, "dllversion"), 0x01000000);
    si->NumberOfBoards = g_nboards;
    pthread_mutex_unlock(&g_lock);
    return 0;
}

EXPORT uint32_t adqGetNumberOfBoards(uint32_t *n)
{
    pthread_mutex_lock(&g_lock);
    int open = g_open;
    if (open && n) *n = g_nboards;
    pthread_mutex_unlock(&g_lock);
    return open ? 0 : sim_err(0, SIM_E_NOT_OPEN);
}

EXPORT uint32_t adqGetBoardInfo(uint32_t b, ADQBoardInfo *bi)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    bi->VendorID = (uint16_t)sim_bconf_num(bd, "vendor", 0x1A5A);
    bi->DeviceID = (uint16_t)sim_bconf_num(bd, "device", 1);
    bi->SerialNumber = bd->serial;
    sim_wstr(bi->BoardName, sim_bconf_str(bd, "name", "CYNOTEC ADQ-SIM"), 64);
    sim_wstr(bi->BoardDescription, sim_bconf_str(bd, "desc", "simulated board"), 256);
    sim_wstr(bi->DriverName, sim_bconf_str(bd, "driver", "adqsim"), 16);
    bi->DriverVersion = (uint32_t)sim_bconf_num(bd, "driverversion", 0x01000000);
    bi->TTLVoltageLevel = (uint32_t)sim_bconf_num(bd, "ttlmask", 0);
    const char *bus = sim_bconf_str(bd, "bus", "pci");
    bi->BusType = strcasecmp(bus, "usb") == 0 ? SIM_BUS_USB : SIM_BUS_PCI;
    bi->Remote = (uint8_t)bd->remote;
    sim_wstr(bi->RemoteIPAddressOrHostName, bd->remote ? bd->host : "", 256);
    bi->FirmwareVersion = (uint32_t)sim_bconf_num(bd, "firmware", 0x00010000);
    bi->NumberOfModules = bd->nmodules;
    return 0;
}

EXPORT uint32_t adqGetBoardPCIInfo(uint32_t b, ADQBoardPCIInfo *pi)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    if (strcasecmp(sim_bconf_str(bd, "bus", "pci"), "usb") == 0) return sim_err(1, SIM_E_UNSUPPORTED);
    pi->BusNumber = (uint32_t)sim_bconf_num(bd, "pcibus", 1 + b);
    pi->DeviceNumber = (uint32_t)sim_bconf_num(bd, "pcidevice", 0);
    pi->FunctionNumber = (uint32_t)sim_bconf_num(bd, "pcifunction", 0);
    return 0;
}

EXPORT uint32_t adqGetBoardTTLVoltage(uint32_t b, uint32_t *v)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    unsigned mask = (unsigned)sim_bconf_num(bd, "ttlmask", 0);
    if (!mask) return sim_err(1, SIM_E_UNSUPPORTED);
    *v = (uint32_t)sim_bstate_get(bd, "ttl", (unsigned)sim_bconf_num(bd, "ttl", mask & 1 ? 1 : 2));
    return 0;
}

EXPORT uint32_t adqSetBoardTTLVoltage(uint32_t b, uint32_t v)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    unsigned mask = (unsigned)sim_bconf_num(bd, "ttlmask", 0);
    if (!mask) return sim_err(1, SIM_E_UNSUPPORTED);
    if ((v != 1 && v != 2) || !(mask & v)) return sim_err(2, SIM_E_INVALID_PARAMETER);
    sim_bstate_set(bd, "ttl", v);
    return 0;
}

EXPORT uint32_t adqResetBoard(uint32_t b)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    for (unsigned m = 0; m < bd->nmodules; m++) module_reset(&bd->modules[m]);
    return 0;
}

EXPORT uint32_t adqGetNumberOfModules(uint32_t b, uint32_t *n)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    *n = bd->nmodules;
    return 0;
}

EXPORT uint32_t adqGetModuleType(uint32_t b, uint32_t m, uint32_t *t)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    *t = md->type;
    return 0;
}

/* ---------------------------------------------------------------- module info */
int sim_is_clocked(sim_module *m) { return (unsigned)sim_conf_num(m, "clock", SIM_CLOCK_NONE) != SIM_CLOCK_NONE; }

static void fill_ranges(sim_module *m, ADQAIRange *r, uint32_t *n)
{
    *n = sim_range_count(m);
    for (unsigned i = 0; i < *n; i++)
        sim_range_get(m, i, &r[i].DigitalMin, &r[i].DigitalMax, &r[i].PhysicalUnit, &r[i].PhysicalMin, &r[i].PhysicalMax);
}

EXPORT uint32_t adqGetModuleInfo(uint32_t b, uint32_t m, ADQGeneralModuleInfo *g, uint32_t size, void *info, uint32_t *infoSize)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (g) {
        sim_wstr(g->ModuleDescription, sim_conf_str(md, "desc", "simulated module"), 1024);
        g->ModuleType = md->type;
        g->IsIRQSource = (uint8_t)(sim_conf_num(md, "irq", md->type == SIM_IRQ) != 0);
        g->ClockType = (uint32_t)sim_conf_num(md, "clock", SIM_CLOCK_NONE);
        g->ClockBaseFrequencyHz = sim_conf_num(md, "base_hz", 0);
        g->ClockMinimumDivider = (uint32_t)sim_conf_num(md, "min_div", 0);
        g->InternalDataBufferSizeValues = (uint32_t)sim_conf_num(md, "bufsize", 0);
    }
    uint32_t need = 0;
    switch (md->type) {
    case SIM_DI: need = sizeof(ADQDIModuleInfo); break;
    case SIM_DO: case SIM_DIO: need = sizeof(ADQDOModuleInfo); break;
    case SIM_CNTR: need = sizeof(ADQCNTRModuleInfo); break;
    case SIM_AI: need = sizeof(ADQAIModuleInfo); break;
    case SIM_AO: need = sizeof(ADQAOModuleInfo); break;
    case SIM_I2C: need = sizeof(ADQI2CModuleInfo); break;
    case SIM_PWM: need = sizeof(ADQPWMModuleInfo); break;
    }
    if (infoSize) *infoSize = need;
    if (!info || !need) return 0;
    if (size < need) return sim_err(4, SIM_E_BUFFER_TOO_SMALL);
    uint32_t id = ((uint32_t *)info)[1];
    memset(info, 0, need);
    ((uint32_t *)info)[0] = need;
    ((uint32_t *)info)[1] = id;
    switch (md->type) {
    case SIM_DI: {
        ADQDIModuleInfo *d = info;
        d->PortWidthBits = (uint32_t)sim_conf_num(md, "width", 8);
        d->IsOptoIsolated = (uint8_t)sim_conf_num(md, "opto", 0);
        d->IsTTL = (uint8_t)sim_conf_num(md, "ttl", 1);
        d->NumberOfFilters = sim_conf_list_len(md, "filters");
        if (d->NumberOfFilters > 4) d->NumberOfFilters = 4;
        for (unsigned i = 0; i < d->NumberOfFilters; i++) d->FilterTimePicoseconds[i] = (uint64_t)sim_conf_list(md, "filters", i, 0);
        break; }
    case SIM_DO: case SIM_DIO: {
        ADQDOModuleInfo *d = info;
        d->PortWidthBits = (uint32_t)sim_conf_num(md, "width", 8);
        d->IsOptoIsolated = (uint8_t)sim_conf_num(md, "opto", 0);
        d->IsTTL = (uint8_t)sim_conf_num(md, "ttl", 1);
        break; }
    case SIM_CNTR: {
        ADQCNTRModuleInfo *c = info;
        c->CounterType = (uint32_t)sim_conf_num(md, "counter_type", 0x90000);
        c->WidthBits = (uint32_t)sim_conf_num(md, "width", 16);
        c->ClockSources = (uint32_t)sim_conf_num(md, "clock_sources", 0x50003);
        break; }
    case SIM_AI: {
        ADQAIModuleInfo *a = info;
        a->NumberOfChannels = (uint32_t)sim_conf_num(md, "channels", 8);
        a->SharedDataRate = (uint8_t)sim_conf_num(md, "shared_rate", 1);
        a->RangeInfoPerChannel = (uint8_t)sim_conf_num(md, "range_per_channel", 0);
        fill_ranges(md, a->Ranges, &a->NumberOfRanges);
        break; }
    case SIM_AO: {
        ADQAOModuleInfo *a = info;
        fill_ranges(md, a->Ranges, &a->NumberOfRanges);
        break; }
    case SIM_I2C: {
        ADQI2CModuleInfo *c = info;
        c->SpeedBitsPerSecond = (uint32_t)sim_conf_num(md, "speed", 100000);
        c->Supports7BitAddresses = (uint8_t)sim_conf_num(md, "addr7", 1);
        c->Supports10BitAddresses = (uint8_t)sim_conf_num(md, "addr10", 0);
        break; }
    case SIM_PWM: {
        ADQPWMModuleInfo *p = info;
        p->BaseFrequencyHz = sim_conf_num(md, "pwm_base_hz", sim_conf_num(md, "base_hz", 1e6));
        p->MinimumDivider = (uint32_t)sim_conf_num(md, "pwm_min_div", sim_conf_num(md, "min_div", 2));
        break; }
    }
    return 0;
}

EXPORT uint32_t adqResetModule(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    module_reset(md);
    return 0;
}

EXPORT uint32_t adqStop(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    sim_stop(md);
    return 0;
}

/* ---------------------------------------------------------------- frequency */
EXPORT uint32_t adqSetFrequency(uint32_t b, uint32_t m, double nominal, double *actual)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (!sim_is_clocked(md)) return sim_err(2, SIM_E_MODULE_HAS_NO_CLOCK);
    double base = sim_conf_num(md, "base_hz", 1e6);
    double mindiv = sim_conf_num(md, "min_div", 1), maxdiv = sim_conf_num(md, "max_div", 4294967295.0);
    if (!(nominal > 0)) return sim_err(3, SIM_E_FREQUENCY_INVALID);
    double div = floor(base / nominal + 0.5);
    if (div < mindiv) return sim_err(3, SIM_E_FREQUENCY_INVALID);
    if (div > maxdiv) div = maxdiv;
    pthread_mutex_lock(&md->lock);
    md->frequency = base / div;
    pthread_mutex_unlock(&md->lock);
    if (actual) *actual = base / div;
    return 0;
}

EXPORT uint32_t adqGetMaximumSampleFrequency(uint32_t b, uint32_t m, uint32_t nch, double *maxf)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (!sim_is_clocked(md)) return sim_err(2, SIM_E_MODULE_HAS_NO_CLOCK);
    double f = sim_conf_num(md, "base_hz", 1e6) / sim_conf_num(md, "min_div", 1);
    if (md->type == SIM_AI) {
        unsigned chans = (unsigned)sim_conf_num(md, "channels", 8);
        if (nch == 0 || nch > chans) return sim_err(3, SIM_E_INVALID_PARAMETER);
        if (sim_conf_num(md, "shared_rate", 1)) f /= nch;
    }
    *maxf = f;
    return 0;
}

/* ---------------------------------------------------------------- calibration, filter, direction */
static int is_analog(sim_module *m) { return m->type == SIM_AI || m->type == SIM_AO; }

EXPORT uint32_t adqAnalogGetSelectedCalibration(uint32_t b, uint32_t m, uint32_t *id)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (!is_analog(md)) return sim_err(2, SIM_E_UNSUPPORTED);
    *id = (uint32_t)sim_state_get(md, "calibration", SIM_CAL_FACTORY);
    return 0;
}

EXPORT uint32_t adqAnalogSelectCalibration(uint32_t b, uint32_t m, uint32_t id)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (!is_analog(md)) return sim_err(2, SIM_E_UNSUPPORTED);
    unsigned users = (unsigned)sim_conf_num(md, "user_cals", 1);
    if (id < SIM_CAL_FACTORY || id > SIM_CAL_FACTORY + users) return sim_err(3, SIM_E_INVALID_CALIBRATION);
    sim_state_set(md, "calibration", id);
    return 0;
}

EXPORT uint32_t adqDIOGetFilterPicoseconds(uint32_t b, uint32_t m, uint64_t *ps)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (sim_conf_list_len(md, "filters") == 0) return sim_err(2, SIM_E_UNSUPPORTED);
    *ps = sim_state_get(md, "filter", (unsigned long long)sim_conf_list(md, "filters", 0, 0));
    return 0;
}

EXPORT uint32_t adqDIOSetFilterPicoseconds(uint32_t b, uint32_t m, uint64_t ps)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    int n = sim_conf_list_len(md, "filters");
    if (n == 0) return sim_err(2, SIM_E_UNSUPPORTED);
    for (int i = 0; i < n && i < 4; i++)
        if ((uint64_t)sim_conf_list(md, "filters", i, 0) == ps) { sim_state_set(md, "filter", ps); return 0; }
    return sim_err(3, SIM_E_INVALID_PARAMETER);
}

EXPORT uint32_t adqDIOGetDirection(uint32_t b, uint32_t m, uint32_t *dir)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_DIO) return sim_err(2, SIM_E_UNSUPPORTED);
    *dir = (uint32_t)sim_state_get(md, "direction", SIM_DIO_INPUT);
    return 0;
}

EXPORT uint32_t adqDIOSetDirection(uint32_t b, uint32_t m, uint32_t dir)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type == SIM_DI && dir == SIM_DIO_INPUT) return 0;
    if (md->type == SIM_DO && dir == SIM_DIO_OUTPUT) return 0;
    if (md->type != SIM_DIO) return sim_err(2, SIM_E_UNSUPPORTED);
    if (dir != SIM_DIO_INPUT && dir != SIM_DIO_OUTPUT) return sim_err(3, SIM_E_INVALID_PARAMETER);
    sim_state_set(md, "direction", dir);
    return 0;
}

/* ---------------------------------------------------------------- single read / write, AI channel */
EXPORT uint32_t adqReadSingle(uint32_t b, uint32_t m, uint32_t *value)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    double t = sim_now();
    switch (md->type) {
    case SIM_DI: case SIM_DIO: *value = sim_di_value(md, t); return 0;
    case SIM_DO: *value = (uint32_t)sim_state_get(md, "out", 0) & sim_port_mask(md); return 0;
    case SIM_AI: *value = sim_ai_code(md, md->ai_channel, md->ai_range, t); return 0;
    case SIM_CNTR:
        if (!md->cntr_configured) return sim_err(2, SIM_E_COUNTER_NOT_ENABLED);
        *value = (uint32_t)sim_cntr_value(md, t);
        return 0;
    }
    return sim_err(2, SIM_E_NOT_INPUT_MODULE);
}

EXPORT uint32_t adqWriteSingle(uint32_t b, uint32_t m, uint32_t value)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type == SIM_DO || md->type == SIM_DIO) {
        if (value & ~sim_port_mask(md)) return sim_err(3, SIM_E_INVALID_PARAMETER);
        sim_state_set(md, "out", value);
        return 0;
    }
    if (md->type == SIM_AO) { sim_state_set(md, "out", value); return 0; }
    return sim_err(2, SIM_E_NOT_OUTPUT_MODULE);
}

EXPORT uint32_t adqAISetChannelAndRange(uint32_t b, uint32_t m, uint32_t ch, uint32_t range)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_AI) return sim_err(2, SIM_E_UNSUPPORTED);
    if (ch >= (unsigned)sim_conf_num(md, "channels", 8)) return sim_err(3, SIM_E_AI_INVALID_CHANNEL);
    if ((int)range >= sim_range_count(md)) return sim_err(4, SIM_E_AI_INVALID_RANGE);
    pthread_mutex_lock(&md->lock);
    md->ai_channel = ch;
    md->ai_range = range;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

/* hardware range of a channel: only modules with hw_ranges=1 (their state "hwrangeN") */
EXPORT uint32_t adqAIGetChannelHardwareRange(uint32_t b, uint32_t m, uint32_t ch, uint32_t *range)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_AI || !sim_conf_num(md, "hw_ranges", 0)) return sim_err(2, SIM_E_UNSUPPORTED);
    if (ch >= (unsigned)sim_conf_num(md, "channels", 8)) return sim_err(3, SIM_E_AI_INVALID_CHANNEL);
    char k[32];
    snprintf(k, sizeof k, "hwrange%u", ch);
    *range = (uint32_t)sim_state_get(md, k, 0);
    return 0;
}

/* ---------------------------------------------------------------- trigger, IRQ, PWM info */
EXPORT uint32_t adqGetHWTriggerInfo(uint32_t b, uint32_t m, ADQHWTriggerInfo *ti)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    ti->HWTriggerStartSource = (uint32_t)sim_conf_num(md, "trig_start", 0);
    ti->HWTriggerStopSource = (uint32_t)sim_conf_num(md, "trig_stop", 0);
    ti->SupportsChannelListPerTrigger = (uint8_t)sim_conf_num(md, "trig_chlist", 0);
    return 0;
}

EXPORT uint32_t adqGetIRQInfo(uint32_t b, uint32_t m, ADQIRQInfo *ii)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_IRQ && !sim_conf_num(md, "irq", 0)) return sim_err(2, SIM_E_NOT_IRQ_SOURCE);
    sim_wstr(ii->IRQDescription, sim_conf_str(md, "irq_desc", "simulated interrupt"), 1024);
    ii->SupportsBitChange = (uint8_t)sim_conf_num(md, "irq_bitchange", md->type == SIM_DI || md->type == SIM_DIO);
    ii->SupportsBitPatternCompare = (uint8_t)sim_conf_num(md, "irq_pattern", 0);
    ii->SupportsExternal = (uint32_t)sim_conf_num(md, "irq_external", md->type == SIM_IRQ ? 1 : 0);
    ii->SupportsPortStatusError = (uint32_t)sim_conf_num(md, "irq_portstatus", 0);
    ii->SupportsFaultRecovery = (uint32_t)sim_conf_num(md, "irq_faultrecovery", 0);
    return 0;
}

EXPORT uint32_t adqPWMGetMaximumFrequency(uint32_t b, uint32_t m, double *maxf)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_PWM) return sim_err(2, SIM_E_UNSUPPORTED);
    *maxf = sim_conf_num(md, "pwm_base_hz", sim_conf_num(md, "base_hz", 1e6)) / sim_conf_num(md, "pwm_min_div", sim_conf_num(md, "min_div", 2));
    return 0;
}
