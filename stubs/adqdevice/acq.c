/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: buffered
 * reads. adqReadBuffer blocks for about n / frequency seconds and fills n values sampled at the
 * module's frequency from the signal model in core.c (DI/DIO bits, AI codes of the channel and range
 * set by adqAISetChannelAndRange, counter values); adqStop or adqResetModule from another thread
 * ends it early with the values sampled so far. adqReadContinuousStatus reports whether such a read
 * is running and how many values it has sampled; adqCNTRConfig sets up a counter (clock source,
 * 8254 mode, start value) for sim_cntr_value.
 */
#include "sim.h"
#include <math.h>

#define CNTR_CLOCK_SOURCE_DEFAULT 0x50000u
#define CNTR_8254_MODE_0         0x60000u
#define CNTR_8254_MODE_5         0x60005u

/* the buffered read in progress on a module (for adqReadContinuousStatus) */
typedef struct { sim_module *m; double t0, frequency; unsigned n; } acq_read;
static acq_read reads[64];
static pthread_mutex_t reads_lock = PTHREAD_MUTEX_INITIALIZER;

static acq_read *read_slot(sim_module *m, int create)
{
    acq_read *free_slot = NULL;
    for (unsigned i = 0; i < sizeof reads / sizeof *reads; i++) {
        if (reads[i].m == m) return &reads[i];
        if (!reads[i].m && !free_slot) free_slot = &reads[i];
    }
    if (create && free_slot) free_slot->m = m;
    return create ? free_slot : NULL;
}

static unsigned sampled(const acq_read *r, double now)
{
    double k = floor((now - r->t0) * r->frequency);
    return k < 0 ? 0 : k > r->n ? r->n : (unsigned)k;
}

static uint32_t sample(sim_module *m, double t)
{
    switch (m->type) {
    case SIM_AI: return sim_ai_code(m, m->ai_channel, m->ai_range, t);
    case SIM_CNTR: return (uint32_t)sim_cntr_value(m, t);
    default: return sim_di_value(m, t);
    }
}

EXPORT uint32_t adqReadBuffer(uint32_t b, uint32_t m, uint32_t n, uint32_t *values, uint32_t *returned)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (returned) *returned = 0;
    if (md->type != SIM_DI && md->type != SIM_DIO && md->type != SIM_AI && md->type != SIM_CNTR)
        return sim_err(2, SIM_E_NOT_INPUT_MODULE);
    if (!values || n == 0) return sim_err(values ? 3 : 4, SIM_E_INVALID_PARAMETER);
    if (md->type == SIM_CNTR && !md->cntr_configured) return sim_err(2, SIM_E_COUNTER_NOT_ENABLED);

    pthread_mutex_lock(&md->lock);
    int busy = md->running;
    double f = md->frequency;
    pthread_mutex_unlock(&md->lock);
    if (busy) return sim_err(2, SIM_E_MODULE_BUSY);
    if (f <= 0) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);

    sim_begin(md);
    pthread_mutex_lock(&reads_lock);
    acq_read *r = read_slot(md, 1);
    double t0 = sim_now();
    if (r) { r->t0 = t0; r->frequency = f; r->n = n; }
    pthread_mutex_unlock(&reads_lock);

    int stopped = sim_wait(md, n / f);
    acq_read whole = { md, t0, f, n };
    unsigned k = stopped ? sampled(&whole, sim_now()) : n;
    for (unsigned i = 0; i < k; i++) values[i] = sample(md, t0 + i / f);

    pthread_mutex_lock(&reads_lock);
    if (r) r->m = NULL;
    pthread_mutex_unlock(&reads_lock);
    sim_end(md);
    if (returned) *returned = k;
    return 0;
}

EXPORT uint32_t adqReadContinuousStatus(uint32_t b, uint32_t m, int32_t waitForIdle, uint32_t *available, int32_t *running)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    pthread_mutex_lock(&md->lock);
    while (waitForIdle && md->running) pthread_cond_wait(&md->cond, &md->lock);
    int run = md->running;
    pthread_mutex_unlock(&md->lock);
    unsigned avail = 0;
    pthread_mutex_lock(&reads_lock);
    acq_read *r = read_slot(md, 0);
    if (r) avail = sampled(r, sim_now());
    pthread_mutex_unlock(&reads_lock);
    if (available) *available = avail;
    if (running) *running = run;
    return 0;
}

EXPORT uint32_t adqCNTRConfig(uint32_t b, uint32_t m, uint32_t clockSource, uint32_t mode, uint32_t startValue)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_CNTR) return sim_err(2, SIM_E_UNSUPPORTED);
    unsigned sources = (unsigned)sim_conf_num(md, "clock_sources", 0x50003);
    /* 0x50000 is the counter's default clock, the others are single bits on top of 0x50000 that the
       mask of the module info lists */
    if (clockSource == CNTR_CLOCK_SOURCE_DEFAULT)
        for (unsigned bit = 1; bit <= 0x8000u; bit <<= 1)
            if (sources & bit) { clockSource = 0x50000u | bit; break; }
    if ((clockSource & 0xFFFF0000u) != 0x50000u || !(clockSource & 0xFFFFu) || (clockSource & 0xFFFFu & (clockSource - 1))
        || (clockSource & ~sources & 0xFFFFu))
        return sim_err(3, SIM_E_INVALID_PARAMETER);
    unsigned long long max = (1ULL << (unsigned)sim_conf_num(md, "width", 16)) - 1;
    if (mode < CNTR_8254_MODE_0 || mode > CNTR_8254_MODE_5) return sim_err(4, SIM_E_INVALID_PARAMETER);
    if (startValue > max) return sim_err(5, SIM_E_INVALID_PARAMETER);
    pthread_mutex_lock(&md->lock);
    md->cntr_clock_source = clockSource;
    md->cntr_mode = mode;
    md->cntr_start_value = startValue;
    md->cntr_t0 = sim_now();
    md->cntr_configured = 1;
    pthread_mutex_unlock(&md->lock);
    return 0;
}
