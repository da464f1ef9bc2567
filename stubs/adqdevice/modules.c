/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: the module
 * functions the PELRERIO library calls beyond the other files.
 *   - continuous writes (DO, DIO set to output, AO): a buffer of bufsize values that a thread of its
 *     own outputs at the module's frequency (setting the output state that the board's inputs read
 *     back); adqWriteContinuous tops it up, the stdcall callback handed to adqWriteContinuousStart is
 *     called from that thread whenever notifyAfterValues values fit. Output ends when the buffer runs
 *     empty (or on adqStop / adqResetModule).
 *   - continuous reads handed a stdcall callback (AI in ai.c, DI/DIO in dio.c pass them here): a
 *     thread reads notify-sized blocks through the polling functions and calls the callback with
 *     reason START, then DATA for each block, then STOP.
 *   - AI: single frame, continuous status, values transferred, averaging factors, zero calibration;
 *     analog calibration: temporary calibrations, number of user calibrations, factor and constant,
 *     calibration dates; AO pulses (adqAOSendPulse).
 *   - counters: adqCNTRConfigEx (8254 and 32-bit count-down), enable and disable.
 *   - PWM (config, enable with an optional hardware start trigger, disable); frequency input
 *     (adqFINRead measures the board's running PWM output, else the module's fin_hz= signal, else
 *     times out); I2S sine output (config, start, modify, stop).
 *   - board synchronous start: a module of a configured group starts its continuous operation
 *     (callback read, continuous write) only on adqBoardSynchronStart of the group.
 *   - adqGetBoardHandle and the ADQ-300 channel calibration registers (two nominal/actual code pairs
 *     per calibration, gain and channel; saved to the persistent state with the calibration date).
 * Module keys read here: channels, bufsize, width, range0.., user_cals, pwm_trigger, trig_delay_ms,
 * fin_hz, fin_duty, i2s_base_hz, i2s_min_div; board key sync_groups.
 */
#include "sim.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <math.h>
#include <time.h>

#define MOD_SLOT 3                       /* m->ext[3] */
#define MAX_CH 64
#define MAX_RANGES 8
#define MAX_CALS 5                       /* factory + 4 user calibrations */

#define E_SYNC_INVALID_GROUP   0x1B
#define E_SYNC_INVALID_MODULES 0x1C
#define E_OUTPUT_NOT_RUNNING   0x2C
#define E_WRITE_PENDING        0x2D
#define E_PWM_ENABLE_PENDING   0x34
#define E_INVALID_AVERAGING    0x36
#define E_AVERAGING_TOO_LARGE  0x37
#define CALLED_FOR_START 1
#define CALLED_FOR_DATA  2
#define CALLED_FOR_STOP  4
#define TIMEOUT_INFINITE 0xFFFFFFFFu
#define CAL_ID(i) (SIM_CAL_FACTORY + (i))

typedef uint32_t (*read_cb)(uint32_t b, uint32_t m, uint32_t n, uint32_t *values, uint32_t err, void *ctx, uint32_t reason);
typedef uint32_t (*write_cb)(uint32_t b, uint32_t m, uint32_t acceptable, uint32_t *values, uint32_t *written,
                             uint32_t err, void *ctx, uint32_t reason);

typedef struct { int set; double f, c; } temp_cal;
typedef struct { int set, dirty; uint32_t v[4]; } adj_cal;   /* nominal1, actual1, nominal2, actual2 */

typedef struct {
    /* continuous write */
    uint32_t *q;
    unsigned cap, head, len;
    int wc_active;
    /* AI */
    unsigned avg[MAX_CH], avg_hw;
    temp_cal tcal[MAX_CALS][MAX_CH][MAX_RANGES];
    adj_cal adj[MAX_CALS][MAX_RANGES][MAX_CH];
    /* PWM */
    int pwm_cfg, pwm_on, pwm_inv, pwm_trig, pwm_waiting;
    double pwm_f, pwm_t;
    /* I2SO */
    int i2s_cfg;
    double i2s_f, lf, la, rf, ra;
} mod_state;

static pthread_mutex_t g_mod_lock = PTHREAD_MUTEX_INITIALIZER;

static mod_state *st(sim_module *m)
{
    pthread_mutex_lock(&g_mod_lock);
    if (!m->ext[MOD_SLOT]) m->ext[MOD_SLOT] = calloc(1, sizeof(mod_state));
    pthread_mutex_unlock(&g_mod_lock);
    return m->ext[MOD_SLOT];
}

static uint32_t get(uint32_t b, uint32_t m, sim_module **pm, unsigned type)
{
    uint32_t e = sim_check(b, m, NULL, pm);
    if (e) return e;
    return type && (*pm)->type != type ? sim_err(2, SIM_E_UNSUPPORTED) : 0;
}

static unsigned channels(sim_module *m) { return (unsigned)sim_conf_num(m, "channels", m->type == SIM_AI ? 8 : 1); }

/* ---------------------------------------------------------------- board synchronous start */
typedef struct sync_board { struct sync_board *next; sim_board *b; uint32_t map[32]; unsigned gen[32]; } sync_board;
static sync_board *g_sync;

static sync_board *sync_of(sim_board *b)
{
    pthread_mutex_lock(&g_mod_lock);
    sync_board *s = g_sync;
    while (s && s->b != b) s = s->next;
    if (!s) { s = calloc(1, sizeof *s); s->b = b; s->next = g_sync; g_sync = s; }
    pthread_mutex_unlock(&g_mod_lock);
    return s;
}

static unsigned sync_groups(sim_board *b) { unsigned n = (unsigned)sim_bconf_num(b, "sync_groups", 2); return n > 32 ? 32 : n; }

static uint32_t sync_modules(sim_board *b)
{
    uint32_t map = 0;
    for (unsigned i = 0; i < b->nmodules && i < 32; i++)
        if (sim_is_clocked(&b->modules[i])) map |= 1u << i;
    return map;
}

/* the group that holds module m and its start count, or -1 */
static int sync_group(sim_module *m, unsigned *gen)
{
    sync_board *s = sync_of(m->board);
    int g = -1;
    pthread_mutex_lock(&g_mod_lock);
    for (unsigned i = 0; i < 32 && g < 0; i++)
        if (m->index < 32 && (s->map[i] >> m->index) & 1) { g = i; *gen = s->gen[i]; }
    pthread_mutex_unlock(&g_mod_lock);
    return g;
}

/* waits until the group is started (non-zero when stopped meanwhile); the caller has sim_begin'd */
static int sync_wait(sim_module *m, int g, unsigned gen)
{
    sync_board *s = sync_of(m->board);
    for (;;) {
        pthread_mutex_lock(&g_mod_lock);
        int started = s->gen[g] != gen || !((s->map[g] >> m->index) & 1);
        pthread_mutex_unlock(&g_mod_lock);
        if (started) return 0;
        if (sim_wait(m, 0.002)) return 1;
    }
}

#pragma pack(push, 4)
typedef struct { uint32_t Size, ID, NumberOfGroups, SizeOfGroup, ModuleMap; } ADQBoardSynchronStartInfo;
#pragma pack(pop)

EXPORT uint32_t adqGetBoardSynchronStartInfo(uint32_t b, ADQBoardSynchronStartInfo *info)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    if (!info) return sim_err(2, SIM_E_INVALID_PARAMETER);
    info->NumberOfGroups = sync_groups(bd);
    info->SizeOfGroup = bd->nmodules;
    info->ModuleMap = sync_modules(bd);
    return 0;
}

EXPORT uint32_t adqConfigBoardSynchronStart(uint32_t b, uint32_t group, uint32_t moduleMap)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    if (group >= sync_groups(bd)) return sim_err(2, E_SYNC_INVALID_GROUP);
    if (moduleMap & ~sync_modules(bd)) return sim_err(3, E_SYNC_INVALID_MODULES);
    sync_board *s = sync_of(bd);
    pthread_mutex_lock(&g_mod_lock);
    for (unsigned g = 0; g < 32; g++)
        if (g != group) s->map[g] &= ~moduleMap;      /* a module belongs to one group */
    s->map[group] = moduleMap;
    pthread_mutex_unlock(&g_mod_lock);
    return 0;
}

EXPORT uint32_t adqBoardSynchronStart(uint32_t b, uint32_t group)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    if (group >= sync_groups(bd)) return sim_err(2, E_SYNC_INVALID_GROUP);
    sync_board *s = sync_of(bd);
    pthread_mutex_lock(&g_mod_lock);
    uint32_t map = s->map[group];
    if (map) s->gen[group]++;
    pthread_mutex_unlock(&g_mod_lock);
    return map ? 0 : sim_err(2, E_SYNC_INVALID_MODULES);
}

/* ---------------------------------------------------------------- continuous reads with a callback */
uint32_t adqAIReadContinuousStart(uint32_t b, uint32_t m, uint32_t notify, uint64_t stop, void *cb, void *ctx);
uint32_t adqAIReadContinuous(uint32_t b, uint32_t m, uint32_t frameLength, uint32_t n, uint32_t *frames, int32_t wait, uint32_t *got);
uint32_t adqReadContinuousStart(uint32_t b, uint32_t m, uint32_t notify, uint64_t stop, void *cb, void *ctx);
uint32_t adqReadContinuous(uint32_t b, uint32_t m, uint32_t n, uint32_t *values, int32_t wait, uint32_t *got);

typedef struct {
    sim_module *m;
    unsigned b, mi, notify, framelen, gen;
    unsigned long long stop;
    int ai, group;
    read_cb cb;
    void *ctx;
} read_job;

static uint32_t poll_start(read_job *j)
{
    return j->ai ? adqAIReadContinuousStart(j->b, j->mi, j->notify, j->stop, NULL, NULL)
                 : adqReadContinuousStart(j->b, j->mi, j->notify, j->stop, NULL, NULL);
}

static void *read_thread(void *arg)
{
    read_job *j = arg;
    uint32_t e = 0, n = 0;
    unsigned long long total = 0;
    if (j->group >= 0) {                     /* armed: starts with the group's synchronous start */
        int stopped = sync_wait(j->m, j->group, j->gen);
        sim_end(j->m);
        e = stopped ? sim_err(0, SIM_E_NO_DATA) : poll_start(j);
        if (e) { j->cb(j->b, j->mi, 0, NULL, e, j->ctx, CALLED_FOR_STOP); free(j); return NULL; }
    }
    j->cb(j->b, j->mi, 0, NULL, 0, j->ctx, CALLED_FOR_START);
    uint32_t *buf = malloc(sizeof(uint32_t) * j->notify * j->framelen);
    do {
        e = j->ai ? adqAIReadContinuous(j->b, j->mi, j->framelen, j->notify, buf, 1, &n)
                  : adqReadContinuous(j->b, j->mi, j->notify, buf, 1, &n);
        total += n;
        if (n) j->cb(j->b, j->mi, n, buf, 0, j->ctx, CALLED_FOR_DATA);
    } while (!e);
    j->cb(j->b, j->mi, 0, NULL, j->stop && total >= j->stop ? 0 : e, j->ctx, CALLED_FOR_STOP);
    free(buf);
    free(j);
    return NULL;
}

/* called by adqAIReadContinuousStart / adqReadContinuousStart when they are handed a callback */
uint32_t sim_cb_read_start(sim_module *m, unsigned b, unsigned mi, unsigned notify, unsigned long long stop,
                           unsigned framelen, void *cb, void *ctx, int ai)
{
    read_job *j = calloc(1, sizeof *j);
    *j = (read_job){ m, b, mi, notify, framelen ? framelen : 1, 0, stop, ai, -1, (read_cb)cb, ctx };
    j->group = sync_group(m, &j->gen);
    uint32_t e = 0;
    if (j->group >= 0) sim_begin(m);
    else e = poll_start(j);
    pthread_t th;
    if (!e && pthread_create(&th, NULL, read_thread, j)) e = sim_err(0, 0x38);   /* STARTING_THREAD */
    if (e) { if (j->group >= 0) sim_end(m); free(j); return e; }
    pthread_detach(th);
    return 0;
}

/* ---------------------------------------------------------------- continuous writes */
static uint32_t out_check(uint32_t b, uint32_t m, sim_module **pm)
{
    uint32_t e = sim_check(b, m, NULL, pm);
    if (e) return e;
    sim_module *md = *pm;
    if (md->type != SIM_DO && md->type != SIM_AO &&
        !(md->type == SIM_DIO && sim_state_get(md, "direction", SIM_DIO_INPUT) == SIM_DIO_OUTPUT))
        return sim_err(2, SIM_E_NOT_OUTPUT_MODULE);
    return 0;
}

unsigned sim_wc_free(sim_module *m)
{
    mod_state *s = st(m);
    pthread_mutex_lock(&m->lock);
    unsigned r = s->wc_active ? s->cap - s->len : 0;
    pthread_mutex_unlock(&m->lock);
    return r;
}

/* puts up to n values into the buffer (caller holds m->lock); returns how many */
static unsigned wc_push(mod_state *s, const uint32_t *v, unsigned n)
{
    unsigned k = 0;
    for (; k < n && s->len < s->cap; k++, s->len++) s->q[(s->head + s->len) % s->cap] = v[k];
    return k;
}

/* n values repeated `repeat` times; with wait, blocks until all fit (or the output ends) */
static uint32_t wc_write(sim_module *m, const uint32_t *v, uint32_t n, uint32_t repeat, int wait, uint32_t *written)
{
    mod_state *s = st(m);
    unsigned long long total = (unsigned long long)n * (repeat ? repeat : 1), done = 0;
    while (done < total) {
        pthread_mutex_lock(&m->lock);
        int active = s->wc_active;
        unsigned k = active ? wc_push(s, v + done % n, (unsigned)(n - done % n < total - done ? n - done % n : total - done)) : 0;
        pthread_mutex_unlock(&m->lock);
        done += k;
        if (!active) break;
        if (!k) { if (!wait || sim_wait(m, 0.002)) break; }
    }
    if (written) *written = (uint32_t)(done < n ? done : n);
    return 0;
}

typedef struct { sim_module *m; unsigned b, mi, notify, gen; int group; double f; write_cb cb; void *ctx; } write_job;

static void *write_thread(void *arg)
{
    write_job *j = arg;
    sim_module *m = j->m;
    mod_state *s = st(m);
    uint32_t *tmp = malloc(sizeof(uint32_t) * s->cap);
    int stopped = j->group >= 0 && sync_wait(m, j->group, j->gen);
    double t0 = sim_now();
    unsigned long long out = 0;
    uint32_t reason = CALLED_FOR_START;
    while (!stopped) {
        if (j->cb) {                          /* the program refills the buffer */
            unsigned acceptable = sim_wc_free(m);
            if (acceptable >= j->notify || reason == CALLED_FOR_START) {
                uint32_t w = 0;
                j->cb(j->b, j->mi, acceptable, tmp, &w, 0, j->ctx, reason);
                reason = CALLED_FOR_DATA;
                pthread_mutex_lock(&m->lock);
                wc_push(s, tmp, w < acceptable ? w : acceptable);
                pthread_mutex_unlock(&m->lock);
            }
        }
        pthread_mutex_lock(&m->lock);
        unsigned long long due = (unsigned long long)((sim_now() - t0) * j->f);
        int have = 0;
        uint32_t last = 0;
        while (out < due && s->len) { last = s->q[s->head]; s->head = (s->head + 1) % s->cap; s->len--; out++; have = 1; }
        int empty = out < due && !s->len;     /* the buffer ran empty: output ends */
        pthread_mutex_unlock(&m->lock);
        if (have) sim_state_set(m, "out", last);
        if (empty) break;
        double next = t0 + (out + 1) / j->f - sim_now();
        stopped = sim_wait(m, next < 0.002 ? 0.002 : next);
    }
    pthread_mutex_lock(&m->lock);
    s->wc_active = 0;
    s->len = 0;
    pthread_mutex_unlock(&m->lock);
    sim_end(m);
    if (j->cb) { uint32_t w = 0; j->cb(j->b, j->mi, 0, tmp, &w, stopped ? sim_err(0, SIM_E_NO_DATA) : 0, j->ctx, CALLED_FOR_STOP); }
    free(tmp);
    free(j);
    return NULL;
}

EXPORT uint32_t adqWriteContinuousStart(uint32_t b, uint32_t m, uint32_t n, const uint32_t *values, uint32_t repeat,
                                        int32_t waitForWrite, uint32_t notify, uint32_t *written, void *cb, void *ctx)
{
    sim_module *md;
    if (written) *written = 0;
    uint32_t e = out_check(b, m, &md);
    if (e) return e;
    if (!sim_is_clocked(md)) return sim_err(2, SIM_E_MODULE_HAS_NO_CLOCK);
    unsigned cap = (unsigned)sim_conf_num(md, "bufsize", 0), mask = sim_port_mask(md);
    if ((n && !values) || (!n && !cb)) return sim_err(4, SIM_E_INVALID_PARAMETER);
    for (uint32_t i = 0; i < n; i++)
        if (values[i] & ~mask) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (cb && (notify == 0 || notify > cap)) return sim_err(7, SIM_E_INVALID_PARAMETER);
    mod_state *s = st(md);
    pthread_mutex_lock(&md->lock);
    double f = md->frequency;
    int busy = md->running;
    if (f > 0 && !busy) {
        md->running = 1; md->stop = 0;        /* sim_begin, under the same lock */
        if (s->cap != cap) { free(s->q); s->q = malloc(sizeof(uint32_t) * (cap ? cap : 1)); s->cap = cap; }
        s->head = s->len = 0;
        s->wc_active = 1;
    }
    pthread_mutex_unlock(&md->lock);
    if (f <= 0) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (busy) return sim_err(2, E_WRITE_PENDING);
    write_job *j = calloc(1, sizeof *j);
    *j = (write_job){ md, b, m, notify, 0, -1, f, (write_cb)cb, ctx };
    j->group = sync_group(md, &j->gen);
    if (n) {                                  /* the first values are in the buffer before output starts */
        pthread_mutex_lock(&md->lock);
        unsigned k = wc_push(s, values, n);
        pthread_mutex_unlock(&md->lock);
        if (written) *written = k;
    }
    pthread_t th;
    if (pthread_create(&th, NULL, write_thread, j)) {
        pthread_mutex_lock(&md->lock);
        s->wc_active = 0;
        pthread_mutex_unlock(&md->lock);
        sim_end(md);
        free(j);
        return sim_err(0, 0x38);
    }
    pthread_detach(th);
    unsigned first = written ? *written : 0;
    if (n && (first < n || repeat > 1)) {     /* the rest (and the repeats) as adqWriteContinuous does */
        uint32_t w = 0;
        wc_write(md, values + first, n - first, 1, waitForWrite, &w);
        if (written) *written += w;
        if (repeat > 1) wc_write(md, values, n, repeat - 1, waitForWrite, NULL);
    }
    return 0;
}

EXPORT uint32_t adqWriteContinuous(uint32_t b, uint32_t m, uint32_t n, const uint32_t *values, uint32_t repeat,
                                   int32_t waitForWrite, uint32_t *written)
{
    sim_module *md;
    if (written) *written = 0;
    uint32_t e = out_check(b, m, &md);
    if (e) return e;
    if (n == 0 || !values) return sim_err(4, SIM_E_INVALID_PARAMETER);
    unsigned mask = sim_port_mask(md);
    for (uint32_t i = 0; i < n; i++)
        if (values[i] & ~mask) return sim_err(4, SIM_E_INVALID_PARAMETER);
    mod_state *s = st(md);
    pthread_mutex_lock(&md->lock);
    int active = s->wc_active;
    pthread_mutex_unlock(&md->lock);
    if (!active) return sim_err(2, E_OUTPUT_NOT_RUNNING);
    return wc_write(md, values, n, repeat, waitForWrite, written);
}

/* ---------------------------------------------------------------- AI */
uint32_t adqAIReadBuffer(uint32_t b, uint32_t m, uint32_t frameLength, uint32_t nFrames, uint32_t *frames, uint32_t *got);
uint32_t adqSetFrequency(uint32_t b, uint32_t m, double nominal, double *actual);

/* one frame of the channel list set by adqAISetChannelListAndFrequency */
EXPORT uint32_t adqAIReadSingle(uint32_t b, uint32_t m, uint32_t frameLength, uint32_t *frame)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AI), n = 0;
    if (e) return e;
    if (!frame) return sim_err(4, SIM_E_INVALID_PARAMETER);
    return adqAIReadBuffer(b, m, frameLength, 1, frame, &n);
}

EXPORT uint32_t adqAIReadContinuousStatus(uint32_t b, uint32_t m, int32_t waitForIdle, uint32_t *available, int32_t *running)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AI);
    if (e) return e;
    pthread_mutex_lock(&md->lock);
    while (waitForIdle && md->running) pthread_cond_wait(&md->cond, &md->lock);
    pthread_mutex_unlock(&md->lock);
    unsigned long long avail, acquired;
    unsigned framelen;
    double t0;
    int run = sim_ai_cont_status(md, &avail, &acquired, &framelen, &t0);
    if (available) *available = (uint32_t)avail;
    if (running) *running = run;
    return 0;
}

EXPORT uint32_t adqGetNumberOfValuesTransferred(uint32_t b, uint32_t m, uint64_t *values, uint64_t *timestampMicroseconds)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AI);
    if (e) return e;
    unsigned long long avail, acquired;
    unsigned framelen;
    double t0;
    sim_ai_cont_status(md, &avail, &acquired, &framelen, &t0);
    if (values) *values = acquired * framelen;
    if (timestampMicroseconds) *timestampMicroseconds = t0 > 0 && sim_now() > t0 ? (uint64_t)((sim_now() - t0) * 1e6) : 0;
    return 0;
}

static uint32_t check_factor(sim_module *m, unsigned factor, unsigned param)
{
    if (factor == 0 || factor > 256 || (factor & (factor - 1))) return sim_err(param, E_INVALID_AVERAGING);
    double maxf = sim_conf_num(m, "base_hz", 1e6) / sim_conf_num(m, "min_div", 1);
    if (m->frequency > 0 && m->frequency * factor > maxf) return sim_err(param, E_AVERAGING_TOO_LARGE);
    return 0;
}

EXPORT uint32_t adqAISetChannelAveragingFactor(uint32_t b, uint32_t m, uint32_t ch, uint32_t factor)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AI);
    if (e) return e;
    if (ch >= channels(md) || ch >= MAX_CH) return sim_err(3, SIM_E_AI_INVALID_CHANNEL);
    if ((e = check_factor(md, factor, 4))) return e;
    st(md)->avg[ch] = factor;
    return 0;
}

EXPORT uint32_t adqAISetHardwareAveragingFactor(uint32_t b, uint32_t m, uint32_t factor)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AI);
    if (e) return e;
    if ((e = check_factor(md, factor, 3))) return e;
    st(md)->avg_hw = factor;
    return 0;
}

/* ---------------------------------------------------------------- calibration */
uint32_t adqAnalogGetSelectedCalibration(uint32_t b, uint32_t m, uint32_t *id);

static int is_analog(sim_module *m) { return m->type == SIM_AI || m->type == SIM_AO; }
static unsigned user_cals(sim_module *m) { unsigned n = (unsigned)sim_conf_num(m, "user_cals", 1); return n > MAX_CALS - 1 ? MAX_CALS - 1 : n; }

static uint32_t check_cal(sim_module *m, unsigned id, unsigned param)
{
    return id < SIM_CAL_FACTORY || id > SIM_CAL_FACTORY + user_cals(m) ? sim_err(param, SIM_E_INVALID_CALIBRATION) : 0;
}

static uint32_t check_ch_range(sim_module *m, unsigned ch, unsigned range)
{
    if (ch >= channels(m) || ch >= MAX_CH) return sim_err(3, SIM_E_AI_INVALID_CHANNEL);
    if ((int)range >= sim_range_count(m) || range >= MAX_RANGES) return sim_err(4, SIM_E_AI_INVALID_RANGE);
    return 0;
}

static void range_of(sim_module *m, unsigned r, double *dmin, double *dmax, double *pmin, double *pmax)
{
    unsigned a = 0, z = 65535, unit;
    *pmin = -10; *pmax = 10;
    sim_range_get(m, r, &a, &z, &unit, pmin, pmax);
    *dmin = a; *dmax = z;
}

/* the two nominal/actual code pairs of a calibration: set (not yet saved), saved, or the identity */
static void adj_get(sim_module *m, unsigned cal, unsigned gain, unsigned ch, uint32_t v[4])
{
    mod_state *s = st(m);
    if (s->adj[cal][gain][ch].set) { memcpy(v, s->adj[cal][gain][ch].v, sizeof s->adj[cal][gain][ch].v); return; }
    double dmin, dmax, pmin, pmax;
    range_of(m, gain, &dmin, &dmax, &pmin, &pmax);
    uint32_t lo = (uint32_t)(dmin + (dmax - dmin) / 10), hi = (uint32_t)(dmin + (dmax - dmin) * 9 / 10);
    static const char *names[4] = { "n1", "a1", "n2", "a2" };
    uint32_t def[4] = { lo, lo, hi, hi };
    for (int k = 0; k < 4; k++) {
        char key[64];
        snprintf(key, sizeof key, "adj.%u.%u.%u.%s", cal, gain, ch, names[k]);
        v[k] = (uint32_t)sim_state_get(m, key, def[k]);
    }
}

EXPORT uint32_t adqAnalogSetTemporaryCalibration(uint32_t b, uint32_t m, uint32_t ch, uint32_t range,
                                                 double nom1, double act1, double nom2, double act2)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, 0), id;
    if (e) return e;
    if (!is_analog(md)) return sim_err(2, SIM_E_UNSUPPORTED);
    if ((e = check_ch_range(md, ch, range))) return e;
    if (act1 == act2 || nom1 == nom2) return sim_err(7, SIM_E_INVALID_PARAMETER);
    adqAnalogGetSelectedCalibration(b, m, &id);
    temp_cal *t = &st(md)->tcal[id - SIM_CAL_FACTORY][ch][range];
    t->f = (nom2 - nom1) / (act2 - act1);
    t->c = nom1 - t->f * act1;
    t->set = 1;
    return 0;
}

EXPORT uint32_t adqAnalogGetCalibrationFactorAndConstant(uint32_t b, uint32_t m, uint32_t ch, uint32_t range, uint32_t id,
                                                         double *factor, double *constant)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, 0);
    if (e) return e;
    if (!is_analog(md)) return sim_err(2, SIM_E_UNSUPPORTED);
    if ((e = check_ch_range(md, ch, range)) || (e = check_cal(md, id, 5))) return e;
    temp_cal *t = &st(md)->tcal[id - SIM_CAL_FACTORY][ch][range];
    double f, c;
    if (t->set) { f = t->f; c = t->c; }
    else {
        uint32_t v[4];
        adj_get(md, id - SIM_CAL_FACTORY, range, ch, v);
        f = v[3] != v[1] ? ((double)v[2] - v[0]) / ((double)v[3] - v[1]) : 1;
        c = v[0] - f * v[1];
    }
    if (factor) *factor = f;
    if (constant) *constant = c;
    return 0;
}

/* the channel's present input is taken as zero: the constant of the selected calibration moves it
   to the code of 0 in the range (a temporary calibration) */
EXPORT uint32_t adqAISetCalibrationZero(uint32_t b, uint32_t m, uint32_t ch, uint32_t range)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AI), id;
    if (e) return e;
    if ((e = check_ch_range(md, ch, range))) return e;
    adqAnalogGetSelectedCalibration(b, m, &id);
    double f, c, dmin, dmax, pmin, pmax;
    adqAnalogGetCalibrationFactorAndConstant(b, m, ch, range, id, &f, &c);
    range_of(md, range, &dmin, &dmax, &pmin, &pmax);
    double zero = pmin >= 0 ? dmin : dmin + (0 - pmin) / (pmax - pmin) * (dmax - dmin);
    temp_cal *t = &st(md)->tcal[id - SIM_CAL_FACTORY][ch][range];
    t->f = f;
    t->c = zero - f * sim_ai_code(md, ch, range, sim_now());
    t->set = 1;
    return 0;
}

EXPORT uint32_t adqAnalogGetNumberOfUserCalibrations(uint32_t b, uint32_t m, uint32_t *n)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, 0);
    if (e) return e;
    if (!is_analog(md)) return sim_err(2, SIM_E_UNSUPPORTED);
    if (n) *n = user_cals(md);
    return 0;
}

/* factory: the module's cal_date= (yyyymmdd); user calibrations: the date they were last saved */
EXPORT uint32_t adqAnalogGetCalibrationDate(uint32_t b, uint32_t m, uint32_t id, uint32_t *year, uint32_t *month, uint32_t *day)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, 0);
    if (e) return e;
    if (!is_analog(md)) return sim_err(2, SIM_E_UNSUPPORTED);
    if ((e = check_cal(md, id, 3))) return e;
    char key[32];
    snprintf(key, sizeof key, "caldate.%u", id - SIM_CAL_FACTORY);
    unsigned d = (unsigned)sim_state_get(md, key, id == SIM_CAL_FACTORY ? (unsigned)sim_conf_num(md, "cal_date", 20240115) : 0);
    if (year) *year = d / 10000;
    if (month) *month = d / 100 % 100;
    if (day) *day = d % 100;
    return 0;
}

/* ---------------------------------------------------------------- AO pulse */
typedef struct { sim_module *m; uint32_t base, pulse, repeat; double base_s, pulse_s; } pulse_job;

static void *pulse_thread(void *arg)
{
    pulse_job *j = arg;
    int stopped = 0;
    for (uint32_t i = 0; i < j->repeat && !stopped; i++) {
        sim_state_set(j->m, "out", j->base);
        if ((stopped = sim_wait(j->m, j->base_s))) break;
        sim_state_set(j->m, "out", j->pulse);
        stopped = sim_wait(j->m, j->pulse_s);
    }
    sim_state_set(j->m, "out", j->base);
    sim_end(j->m);
    free(j);
    return NULL;
}

static int to_code(sim_module *m, unsigned range, double v, uint32_t *code)
{
    double dmin, dmax, pmin, pmax;
    range_of(m, range, &dmin, &dmax, &pmin, &pmax);
    if (v < pmin || v > pmax) return 0;
    *code = (uint32_t)lround(dmin + (v - pmin) / (pmax - pmin) * (dmax - dmin));
    return 1;
}

EXPORT uint32_t adqAOSendPulse(uint32_t b, uint32_t m, uint32_t range, double base, uint32_t baseMs, double pulse,
                               uint32_t pulseMs, uint32_t repeat)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_AO);
    if (e) return e;
    pulse_job *j = calloc(1, sizeof *j);
    *j = (pulse_job){ md, 0, 0, repeat ? repeat : 1, baseMs / 1000.0, pulseMs / 1000.0 };
    if ((int)range >= sim_range_count(md)) e = sim_err(3, SIM_E_AI_INVALID_RANGE);
    else if (!to_code(md, range, base, &j->base)) e = sim_err(4, SIM_E_INVALID_PARAMETER);
    else if (baseMs == 0) e = sim_err(5, SIM_E_INVALID_PARAMETER);
    else if (!to_code(md, range, pulse, &j->pulse)) e = sim_err(6, SIM_E_INVALID_PARAMETER);
    else if (pulseMs == 0) e = sim_err(7, SIM_E_INVALID_PARAMETER);
    if (!e) {
        pthread_mutex_lock(&md->lock);
        if (md->running) e = sim_err(2, E_WRITE_PENDING);
        else { md->running = 1; md->stop = 0; }
        pthread_mutex_unlock(&md->lock);
    }
    pthread_t th;
    if (!e && pthread_create(&th, NULL, pulse_thread, j)) { sim_end(md); e = sim_err(0, 0x38); }
    if (e) { free(j); return e; }
    pthread_detach(th);
    return 0;
}

/* ---------------------------------------------------------------- counters */
#pragma pack(push, 4)
typedef struct { uint32_t Size, ID, ClockSource, Mode, StartValue; } ADQConfigCNTR8254;
typedef struct {
    uint32_t Size, ID, ClockSource, StartValue, ThresholdValue; uint8_t OneShot; uint32_t StrobeValue;
    uint8_t StrobeInvert, HardwareGate, HardwareTrigger;
} ADQConfigCNTRCountDown32Bit;
#pragma pack(pop)
_Static_assert(sizeof(ADQConfigCNTRCountDown32Bit) == 32, "CountDown32");

uint32_t adqCNTRConfig(uint32_t b, uint32_t m, uint32_t clockSource, uint32_t mode, uint32_t startValue);

EXPORT uint32_t adqCNTRConfigEx(uint32_t b, uint32_t m, uint32_t size, const void *config)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_CNTR);
    if (e) return e;
    if (!config) return sim_err(4, SIM_E_INVALID_PARAMETER);
    unsigned type = (unsigned)sim_conf_num(md, "counter_type", 0x90000);
    if (type == 0x90000) {
        const ADQConfigCNTR8254 *c = config;
        if (size != sizeof *c || c->Size != sizeof *c) return sim_err(3, SIM_E_STRUCT_SIZE_OR_ID);
        return adqCNTRConfig(b, m, c->ClockSource, c->Mode, c->StartValue);
    }
    const ADQConfigCNTRCountDown32Bit *c = config;
    if (size != sizeof *c || c->Size != sizeof *c) return sim_err(3, SIM_E_STRUCT_SIZE_OR_ID);
    unsigned sources = (unsigned)sim_conf_num(md, "clock_sources", 0x50003), src = c->ClockSource;
    if (src == 0x50000u)
        for (unsigned bit = 1; bit <= 0x8000u; bit <<= 1)
            if (sources & bit) { src = 0x50000u | bit; break; }
    if ((src & 0xFFFF0000u) != 0x50000u || !(src & 0xFFFFu) || (src & 0xFFFFu & ~sources)) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (c->ThresholdValue > c->StartValue) return sim_err(4, SIM_E_INVALID_PARAMETER);
    pthread_mutex_lock(&md->lock);
    md->cntr_clock_source = src;
    md->cntr_mode = 0;
    md->cntr_start_value = c->StartValue;
    md->cntr_t0 = sim_now();
    md->cntr_configured = 1;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

/* enable (re)loads the start value and counts; disable stops it (reads then fail: not enabled) */
EXPORT uint32_t adqCNTREnable(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_CNTR);
    if (e) return e;
    pthread_mutex_lock(&md->lock);
    md->cntr_t0 = sim_now();
    md->cntr_configured = 1;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

EXPORT uint32_t adqCNTRDisable(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_CNTR);
    if (e) return e;
    pthread_mutex_lock(&md->lock);
    int was = md->cntr_configured;
    md->cntr_configured = 0;
    pthread_mutex_unlock(&md->lock);
    return was ? 0 : sim_err(2, SIM_E_COUNTER_NOT_ENABLED);
}

/* ---------------------------------------------------------------- PWM */
static double pwm_base(sim_module *m) { return sim_conf_num(m, "pwm_base_hz", sim_conf_num(m, "base_hz", 1e6)); }

EXPORT uint32_t adqPWMConfig(uint32_t b, uint32_t m, double f, double onTime, int32_t invert, int32_t hwTrigger,
                             double *actualF, double *actualOn)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_PWM);
    if (e) return e;
    double base = pwm_base(md), mindiv = sim_conf_num(md, "pwm_min_div", sim_conf_num(md, "min_div", 2));
    if (!(f > 0)) return sim_err(3, SIM_E_FREQUENCY_INVALID);
    double div = floor(base / f + 0.5);
    if (div < mindiv || div > 4294967295.0) return sim_err(3, SIM_E_FREQUENCY_INVALID);
    double on = floor(onTime * base + 0.5);
    if (on < 1 || on >= div) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (hwTrigger && !sim_conf_num(md, "pwm_trigger", 0)) return sim_err(6, SIM_E_UNSUPPORTED);
    mod_state *s = st(md);
    pthread_mutex_lock(&md->lock);
    s->pwm_f = base / div;
    s->pwm_t = on / base;
    s->pwm_inv = invert != 0;
    s->pwm_trig = hwTrigger != 0;
    s->pwm_cfg = 1;
    pthread_mutex_unlock(&md->lock);
    if (actualF) *actualF = base / div;
    if (actualOn) *actualOn = on / base;
    return 0;
}

/* with a hardware trigger configured, the output starts on the trigger, trig_delay_ms after enable;
   the call waits for it at most timeoutMs (0xFFFFFFFF: without limit) */
EXPORT uint32_t adqPWMEnable(uint32_t b, uint32_t m, uint32_t timeoutMs)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_PWM);
    if (e) return e;
    mod_state *s = st(md);
    pthread_mutex_lock(&md->lock);
    int cfg = s->pwm_cfg, trig = s->pwm_trig, waiting = s->pwm_waiting;
    if (cfg && trig && !waiting) s->pwm_waiting = 1;
    pthread_mutex_unlock(&md->lock);
    if (!cfg) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (waiting) return sim_err(2, E_PWM_ENABLE_PENDING);
    if (trig) {
        double delay = sim_conf_num(md, "trig_delay_ms", 200) / 1000.0;
        int timeout = timeoutMs != TIMEOUT_INFINITE && timeoutMs / 1000.0 < delay;
        sim_begin(md);
        int stopped = sim_wait(md, timeout ? timeoutMs / 1000.0 : delay);
        sim_end(md);
        pthread_mutex_lock(&md->lock);
        s->pwm_waiting = 0;
        pthread_mutex_unlock(&md->lock);
        if (stopped) return sim_err(0, SIM_E_NO_DATA);
        if (timeout) return sim_err(0, SIM_E_TIMEOUT);
    }
    pthread_mutex_lock(&md->lock);
    s->pwm_on = 1;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

EXPORT uint32_t adqPWMDisable(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_PWM);
    if (e) return e;
    mod_state *s = st(md);
    sim_stop(md);                             /* ends a wait for the trigger */
    pthread_mutex_lock(&md->lock);
    s->pwm_on = 0;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

/* ---------------------------------------------------------------- frequency input */
EXPORT uint32_t adqFINRead(uint32_t b, uint32_t m, double *frequency, double *onTime, uint32_t timeoutMs)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_FIN);
    if (e) return e;
    double f = 0, on = 0;
    sim_board *bd = md->board;
    for (unsigned i = 0; i < bd->nmodules && f == 0; i++) {       /* the board's PWM output, when it runs */
        sim_module *p = &bd->modules[i];
        if (p->type != SIM_PWM || !p->ext[MOD_SLOT]) continue;
        mod_state *s = st(p);
        pthread_mutex_lock(&p->lock);
        if (s->pwm_on) { f = s->pwm_f; on = s->pwm_inv ? 1 / s->pwm_f - s->pwm_t : s->pwm_t; }
        pthread_mutex_unlock(&p->lock);
    }
    if (f == 0 && (f = sim_conf_num(md, "fin_hz", 0)) > 0) on = sim_conf_num(md, "fin_duty", 0.5) / f;
    double limit = timeoutMs == TIMEOUT_INFINITE ? 3600 : timeoutMs / 1000.0;
    double need = f > 0 ? 2 / f : limit;      /* a measurement takes two periods */
    sim_begin(md);
    int stopped = sim_wait(md, need < limit ? need : limit);
    sim_end(md);
    if (stopped) return sim_err(0, SIM_E_NO_DATA);
    if (f == 0 || need > limit) return sim_err(0, SIM_E_TIMEOUT);
    if (frequency) *frequency = f;
    if (onTime) *onTime = on;
    return 0;
}

/* ---------------------------------------------------------------- I2S sine output */
static uint32_t check_sine(mod_state *s, double fout, double lf, double la, double rf, double ra, unsigned p)
{
    if (!(lf > 0) || lf >= fout / 2) return sim_err(p, SIM_E_INVALID_PARAMETER);
    if (!(la >= 0 && la <= 1)) return sim_err(p + 1, SIM_E_INVALID_PARAMETER);
    if (!(rf > 0) || rf >= fout / 2) return sim_err(p + 2, SIM_E_INVALID_PARAMETER);
    if (!(ra >= 0 && ra <= 1)) return sim_err(p + 3, SIM_E_INVALID_PARAMETER);
    return 0;
}

EXPORT uint32_t adqI2SOSineConfig(uint32_t b, uint32_t m, double nominalOut, uint32_t lbits, int32_t ltwos, double lf, double la,
                                  uint32_t rbits, int32_t rtwos, double rf, double ra, double *actualOut)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_I2SO);
    if (e) return e;
    double base = sim_conf_num(md, "i2s_base_hz", 24.576e6), mindiv = sim_conf_num(md, "i2s_min_div", 128);
    if (!(nominalOut > 0)) return sim_err(3, SIM_E_FREQUENCY_INVALID);
    double div = floor(base / nominalOut + 0.5);
    if (div < mindiv) return sim_err(3, SIM_E_FREQUENCY_INVALID);
    if (lbits < 8 || lbits > 32) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (rbits < 8 || rbits > 32) return sim_err(8, SIM_E_INVALID_PARAMETER);
    mod_state *s = st(md);
    if ((e = check_sine(s, base / div, lf, la, rf, ra, 6))) return e;
    pthread_mutex_lock(&md->lock);
    s->i2s_f = base / div;
    s->lf = lf; s->la = la; s->rf = rf; s->ra = ra;
    s->i2s_cfg = 1;
    pthread_mutex_unlock(&md->lock);
    if (actualOut) *actualOut = base / div;
    return 0;
}

/* the output runs until adqI2SOSineStop, adqStop or adqResetModule */
static void *i2s_thread(void *arg)
{
    sim_module *m = arg;
    while (!sim_wait(m, 3600)) {}
    sim_end(m);
    return NULL;
}

EXPORT uint32_t adqI2SOSineStart(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_I2SO);
    if (e) return e;
    mod_state *s = st(md);
    pthread_mutex_lock(&md->lock);
    int cfg = s->i2s_cfg, busy = md->running;
    if (cfg && !busy) { md->running = 1; md->stop = 0; }
    pthread_mutex_unlock(&md->lock);
    if (!cfg) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (busy) return sim_err(2, E_WRITE_PENDING);
    pthread_t th;
    if (pthread_create(&th, NULL, i2s_thread, md)) { sim_end(md); return sim_err(0, 0x38); }
    pthread_detach(th);
    return 0;
}

EXPORT uint32_t adqI2SOSineModify(uint32_t b, uint32_t m, double lf, double la, double rf, double ra)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_I2SO);
    if (e) return e;
    mod_state *s = st(md);
    if (!s->i2s_cfg) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if ((e = check_sine(s, s->i2s_f, lf, la, rf, ra, 3))) return e;
    pthread_mutex_lock(&md->lock);
    s->lf = lf; s->la = la; s->rf = rf; s->ra = ra;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

EXPORT uint32_t adqI2SOSineStop(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = get(b, m, &md, SIM_I2SO);
    if (e) return e;
    pthread_mutex_lock(&md->lock);
    int was = md->running;
    pthread_mutex_unlock(&md->lock);
    if (!was) return sim_err(2, E_OUTPUT_NOT_RUNNING);
    sim_stop(md);
    pthread_mutex_lock(&md->lock);
    while (md->running) pthread_cond_wait(&md->cond, &md->lock);
    pthread_mutex_unlock(&md->lock);
    return 0;
}

/* ---------------------------------------------------------------- board handle, ADQ-300 calibration registers */
EXPORT uint32_t adqGetBoardHandle(uint32_t b, void **handle)
{
    sim_board *bd;
    uint32_t e = sim_check_board(b, &bd);
    if (e) return e;
    if (!handle) return sim_err(2, SIM_E_INVALID_PARAMETER);
    *handle = bd;
    return 0;
}

/* the open board a handle stands for, its module, and the calibration selected on that module */
static uint32_t adj_check(void *h, uint32_t m, uint32_t gain, uint32_t ch, sim_module **pm, unsigned *cal)
{
    for (unsigned b = 0; ; b++) {
        sim_board *bd = sim_board_get(b);
        if (!bd) return sim_err(1, SIM_E_INVALID_BOARD);
        if (bd != h) continue;
        uint32_t e = get(b, m, pm, SIM_AI), id;
        if (e) return e;
        if ((int)gain >= sim_range_count(*pm) || gain >= MAX_RANGES) return sim_err(3, SIM_E_AI_INVALID_RANGE);
        if (ch >= channels(*pm) || ch >= MAX_CH) return sim_err(4, SIM_E_AI_INVALID_CHANNEL);
        adqAnalogGetSelectedCalibration(b, m, &id);
        *cal = id - SIM_CAL_FACTORY;
        return 0;
    }
}

EXPORT uint32_t AdqGetChannelCalibration(void *h, uint32_t m, uint32_t gain, uint32_t ch,
                                         uint32_t *nom1, uint32_t *act1, uint32_t *nom2, uint32_t *act2)
{
    sim_module *md;
    unsigned cal;
    uint32_t e = adj_check(h, m, gain, ch, &md, &cal), v[4];
    if (e) return e;
    adj_get(md, cal, gain, ch, v);
    *nom1 = v[0]; *act1 = v[1]; *nom2 = v[2]; *act2 = v[3];
    return 0;
}

EXPORT uint32_t AdqSetChannelCalibration(void *h, uint32_t m, uint32_t gain, uint32_t ch,
                                         uint32_t nom1, uint32_t act1, uint32_t nom2, uint32_t act2)
{
    sim_module *md;
    unsigned cal;
    uint32_t e = adj_check(h, m, gain, ch, &md, &cal);
    if (e) return e;
    if (cal == 0) return sim_err(0, SIM_E_INVALID_CALIBRATION);    /* the factory calibration stays */
    if (act1 == act2 || nom1 == nom2) return sim_err(5, SIM_E_INVALID_PARAMETER);
    mod_state *s = st(md);
    pthread_mutex_lock(&md->lock);
    adj_cal *a = &s->adj[cal][gain][ch];
    a->v[0] = nom1; a->v[1] = act1; a->v[2] = nom2; a->v[3] = act2;
    a->set = a->dirty = 1;
    memset(&s->tcal[cal][ch][gain], 0, sizeof(temp_cal));
    pthread_mutex_unlock(&md->lock);
    return 0;
}

/* writes the module's changed calibration registers to its EEPROM (the persistent state), with the date */
EXPORT uint32_t AdqSaveModuleCalibrationsToEEPROM(void *h, uint32_t *module)
{
    sim_module *md;
    unsigned cal;
    if (!module) return sim_err(2, SIM_E_INVALID_PARAMETER);
    uint32_t e = adj_check(h, *module, 0, 0, &md, &cal);
    if (e) return e;
    mod_state *s = st(md);
    static const char *names[4] = { "n1", "a1", "n2", "a2" };
    for (unsigned c = 1; c < MAX_CALS; c++) {
        int any = 0;
        for (unsigned g = 0; g < MAX_RANGES; g++)
            for (unsigned ch = 0; ch < MAX_CH; ch++) {
                adj_cal *a = &s->adj[c][g][ch];
                if (!a->dirty) continue;
                for (int k = 0; k < 4; k++) {
                    char key[64];
                    snprintf(key, sizeof key, "adj.%u.%u.%u.%s", c, g, ch, names[k]);
                    sim_state_set(md, key, a->v[k]);
                }
                a->dirty = 0;
                any = 1;
            }
        if (any) {
            time_t now = time(NULL);
            struct tm tm;
            localtime_r(&now, &tm);
            char key[32];
            snprintf(key, sizeof key, "caldate.%u", c);
            sim_state_set(md, key, (tm.tm_year + 1900) * 10000ULL + (tm.tm_mon + 1) * 100 + tm.tm_mday);
        }
    }
    return 0;
}
