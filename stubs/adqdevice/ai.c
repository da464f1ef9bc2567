/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: the analog
 * input paths. Channel list and frequency, a blocking buffer read, continuous acquisition read in
 * notify-sized blocks, a simulated hardware start trigger that fires, the additional-information
 * mode and the per-channel hardware ranges (ADQ-412). Frames hold the acquired channels in
 * ascending order; values come from the signal model in core.c (sim_ai_code), or, for modules with
 * phys_amp=, from one physical signal measured in each channel's hardware range (overrange flagged
 * with overrange_bit= when the additional-information mode is on).
 *
 * Module keys read here: channels, range0.., hw_ranges, phys_amp (physical amplitude), overrange_bit,
 * trig_start/trig_stop/trig_chlist (trigger lines) and trig_delay_ms (when the start trigger fires).
 */
#include "sim.h"
#include <stdlib.h>
#include <stdio.h>
#include <string.h>
#include <math.h>

#pragma pack(push, 4)
typedef struct { uint8_t AcquireChannel; uint32_t RangeIndex; } ADQAIChannel;
typedef struct {
    uint32_t Size, ID, HWTriggerStartRisingEdge, HWTriggerStartFallingEdge, HWTriggerStopRisingEdge, HWTriggerStopFallingEdge;
    uint8_t ChannelListPerTrigger, AutomaticRearm;
} ADQHWTriggerEnable;
#pragma pack(pop)

#define AI_MAX_CHANNELS 256
#define AI_SLOT 1                  /* m->ext[1] */

typedef struct {
    unsigned nacq;                 /* frame length: acquired channels, ascending */
    unsigned ch[AI_MAX_CHANNELS], range[AI_MAX_CHANNELS];
    double freq;                   /* actual frame frequency of the channel list */
    int cont;                      /* continuous acquisition running */
    double t0;                     /* time of its frame 0 */
    unsigned long long delivered, stop_after;
    uint32_t start_edges, stop_edges;
    double trigger_time;           /* start trigger armed without waiting: fires then (0 = none) */
    uint32_t add_info;             /* adqReadWithAdditionalInformation */
} ai_state;

uint32_t adqSetFrequency(uint32_t b, uint32_t m, double nominal, double *actual);

static ai_state *ai_get(sim_module *m)
{
    pthread_mutex_lock(&m->lock);
    if (!m->ext[AI_SLOT]) m->ext[AI_SLOT] = calloc(1, sizeof(ai_state));
    pthread_mutex_unlock(&m->lock);
    return m->ext[AI_SLOT];
}

static uint32_t ai_check(uint32_t b, uint32_t m, sim_module **pm, ai_state **ps)
{
    uint32_t e = sim_check(b, m, NULL, pm);
    if (e) return e;
    if ((*pm)->type != SIM_AI) return sim_err(2, SIM_E_UNSUPPORTED);
    *ps = ai_get(*pm);
    return 0;
}

/* the channel list is valid while the module keeps its frequency (a module reset clears it) */
static int ai_configured(sim_module *m, ai_state *s) { return s->nacq > 0 && m->frequency > 0; }

static unsigned hw_range(sim_module *m, unsigned ch, unsigned listed)
{
    if (!sim_conf_num(m, "hw_ranges", 0)) return listed;
    char k[32];
    snprintf(k, sizeof k, "hwrange%u", ch);
    return (unsigned)sim_state_get(m, k, 0);
}

/* one sample: the module's waveform in the range, or a physical signal measured in the range */
static uint32_t ai_code(sim_module *m, ai_state *s, unsigned ch, unsigned range, double t)
{
    double amp = sim_conf_num(m, "phys_amp", 0);
    if (amp == 0) return sim_ai_code(m, ch, range, t);
    unsigned dmin, dmax, unit;
    double pmin, pmax;
    if (!sim_range_get(m, range, &dmin, &dmax, &unit, &pmin, &pmax)) return 0;
    double f = sim_conf_num(m, "signal_hz", 5) * (1 + ch);
    double v = amp * sin(2 * M_PI * f * t + ch * 0.7);
    double c = dmin + (v - pmin) / (pmax - pmin) * (dmax - (double)dmin);
    uint32_t over = 0;
    if (c < dmin) { c = dmin; over = 1; }
    if (c > dmax) { c = dmax; over = 1; }
    uint32_t code = (uint32_t)lround(c);
    if (over && s->add_info) code |= (uint32_t)sim_conf_num(m, "overrange_bit", 0);
    return code;
}

/* fills n frames starting with frame index `first` of an acquisition whose frame 0 is at t0 */
static void ai_fill(sim_module *m, ai_state *s, uint32_t *frames, unsigned n, unsigned long long first, double t0)
{
    unsigned ranges[AI_MAX_CHANNELS];
    for (unsigned i = 0; i < s->nacq; i++) ranges[i] = hw_range(m, s->ch[i], s->range[i]);
    for (unsigned k = 0; k < n; k++) {
        double t = t0 + (first + k) / s->freq;
        for (unsigned i = 0; i < s->nacq; i++) frames[(size_t)k * s->nacq + i] = ai_code(m, s, s->ch[i], ranges[i], t);
    }
}

EXPORT uint32_t adqAISetChannelListAndFrequency(uint32_t b, uint32_t m, const ADQAIChannel *chans, uint32_t n,
                                                double nominal, double *actual)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (e) return e;
    unsigned channels = (unsigned)sim_conf_num(md, "channels", 8);
    if (!chans || n == 0 || n > channels || n > AI_MAX_CHANNELS) return sim_err(4, SIM_E_INVALID_PARAMETER);
    unsigned nacq = 0, ch[AI_MAX_CHANNELS], range[AI_MAX_CHANNELS];
    for (unsigned i = 0; i < n; i++) {
        if (!chans[i].AcquireChannel) continue;
        if ((int)chans[i].RangeIndex >= sim_range_count(md)) return sim_err(3, SIM_E_AI_INVALID_RANGE);
        ch[nacq] = i;
        range[nacq++] = chans[i].RangeIndex;
    }
    if (nacq == 0) return sim_err(3, SIM_E_AI_INVALID_CHANNEL);
    double f = 0;
    e = adqSetFrequency(b, m, nominal, &f);   /* actual = base/divider; rejects <= 0 and above base/min_div */
    if (actual) *actual = e ? 0 : f;
    if (e) return (e & ~0x00FF0000u) | (5u << 16);
    pthread_mutex_lock(&md->lock);
    s->nacq = nacq;
    memcpy(s->ch, ch, nacq * sizeof ch[0]);
    memcpy(s->range, range, nacq * sizeof range[0]);
    s->freq = f;
    s->cont = 0;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

/* blocks about n/frequency; adqStop from another thread ends it early with the frames acquired so far */
EXPORT uint32_t adqAIReadBuffer(uint32_t b, uint32_t m, uint32_t frameLength, uint32_t nFrames, uint32_t *frames,
                                uint32_t *framesReturned)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (framesReturned) *framesReturned = 0;
    if (e) return e;
    if (!ai_configured(md, s)) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (frameLength != s->nacq) return sim_err(3, 0x13);   /* AI_INVALID_FRAME_LENGTH */
    if (nFrames == 0 || !frames) return sim_err(4, SIM_E_INVALID_PARAMETER);
    sim_begin(md);
    double t0 = sim_now();
    int stopped = sim_wait(md, nFrames / s->freq);
    unsigned n = nFrames;
    if (stopped) {
        double got = floor((sim_now() - t0) * s->freq);
        n = got < nFrames ? (unsigned)got : nFrames;
    }
    ai_fill(md, s, frames, n, 0, t0);
    sim_end(md);
    if (framesReturned) *framesReturned = n;
    return stopped ? sim_err(0, SIM_E_NO_DATA) : 0;
}

EXPORT uint32_t adqAIReadContinuousStart(uint32_t b, uint32_t m, uint32_t notifyAfterFrames, uint64_t stopAfterFrames,
                                         void *callback, void *userContext)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (e) return e;
    if (!ai_configured(md, s)) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (notifyAfterFrames == 0) return sim_err(3, SIM_E_INVALID_PARAMETER);
    if (callback) return sim_cb_read_start(md, b, m, notifyAfterFrames, stopAfterFrames, s->nacq, callback, userContext, 1);
    sim_begin(md);
    pthread_mutex_lock(&md->lock);
    double now = sim_now();
    s->t0 = s->trigger_time > now ? s->trigger_time : now;   /* a pending start trigger starts it */
    s->trigger_time = 0;
    s->delivered = 0;
    s->stop_after = stopAfterFrames;
    s->cont = 1;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

static void ai_cont_end(sim_module *md, ai_state *s)
{
    pthread_mutex_lock(&md->lock);
    s->cont = 0;
    pthread_mutex_unlock(&md->lock);
    sim_end(md);
}

/* returns the next frames (blocking up to their acquisition time when waitForData); the read that
   completes the stop count returns its frames with success, the next one
   ACQUISITION_NOT_RUNNING_AND_NO_DATA_AVAILABLE with no frames, as does a read ended by adqStop */
EXPORT uint32_t adqAIReadContinuous(uint32_t b, uint32_t m, uint32_t frameLength, uint32_t nFrames, uint32_t *frames,
                                    int32_t waitForData, uint32_t *framesReturned)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (framesReturned) *framesReturned = 0;
    if (e) return e;
    if (!s->cont) return sim_err(0, SIM_E_NO_DATA);
    if (frameLength != s->nacq) return sim_err(3, 0x13);   /* AI_INVALID_FRAME_LENGTH */
    if (!frames) return sim_err(5, SIM_E_INVALID_PARAMETER);
    unsigned long long n = nFrames;
    if (s->stop_after && s->stop_after - s->delivered < n) n = s->stop_after - s->delivered;
    if (waitForData) {
        if (sim_wait(md, s->t0 + (s->delivered + n) / s->freq - sim_now())) { ai_cont_end(md, s); return sim_err(0, SIM_E_NO_DATA); }
    } else {
        double avail = floor((sim_now() - s->t0) * s->freq) - (double)s->delivered;
        if (avail < n) n = avail > 0 ? (unsigned long long)avail : 0;
    }
    ai_fill(md, s, frames, (unsigned)n, s->delivered, s->t0);
    s->delivered += n;
    if (framesReturned) *framesReturned = (uint32_t)n;
    if (s->stop_after && s->delivered >= s->stop_after) ai_cont_end(md, s);
    return 0;
}

/* the start trigger fires trig_delay_ms after it is enabled; with waitForTrigger the call blocks
   until then (or returns a timeout when timeoutMilliseconds is shorter, 0 meaning no timeout) */
EXPORT uint32_t adqEnableHWTrigger(uint32_t b, uint32_t m, const ADQHWTriggerEnable *en, int32_t waitForTrigger,
                                   uint32_t timeoutMilliseconds)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (e) return e;
    if (!en) return sim_err(3, SIM_E_INVALID_PARAMETER);
    uint32_t start = (uint32_t)sim_conf_num(md, "trig_start", 0), stop = (uint32_t)sim_conf_num(md, "trig_stop", 0);
    if (en->HWTriggerStartRisingEdge & ~start) return sim_err(3, 0x1E);
    if (en->HWTriggerStartFallingEdge & ~start) return sim_err(3, 0x1F);
    if (en->HWTriggerStopRisingEdge & ~stop) return sim_err(3, 0x20);
    if (en->HWTriggerStopFallingEdge & ~stop) return sim_err(3, 0x21);
    uint32_t start_edges = en->HWTriggerStartRisingEdge | en->HWTriggerStartFallingEdge;
    uint32_t stop_edges = en->HWTriggerStopRisingEdge | en->HWTriggerStopFallingEdge;
    if (en->ChannelListPerTrigger && !sim_conf_num(md, "trig_chlist", 0)) return sim_err(3, 0x22);
    if (en->AutomaticRearm && (!start_edges || !stop_edges)) return sim_err(3, 0x23);
    s->start_edges = start_edges;
    s->stop_edges = stop_edges;
    s->trigger_time = 0;
    if (!start_edges) return 0;
    double delay = sim_conf_num(md, "trig_delay_ms", 200) / 1000.0;
    if (!waitForTrigger) { s->trigger_time = sim_now() + delay; return 0; }
    int timeout = timeoutMilliseconds != 0 && timeoutMilliseconds / 1000.0 < delay;
    sim_begin(md);
    int stopped = sim_wait(md, timeout ? timeoutMilliseconds / 1000.0 : delay);
    sim_end(md);
    if (stopped) return sim_err(0, SIM_E_NO_DATA);
    return timeout ? sim_err(0, SIM_E_TIMEOUT) : 0;
}

EXPORT uint32_t adqDisableHWTrigger(uint32_t b, uint32_t m)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (e) return e;
    s->start_edges = s->stop_edges = 0;
    s->trigger_time = 0;
    return 0;
}

/* e.g. 0x01100001 (ADQ-412 forced data mode): the data words then carry status bits (overrange) */
EXPORT uint32_t adqReadWithAdditionalInformation(uint32_t b, uint32_t m, uint32_t informationID)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (e) return e;
    s->add_info = informationID;
    return 0;
}

/* hardware range of a channel (modules with hw_ranges=1); kept in the persistent state, which
   adqAIGetChannelHardwareRange (core.c) reads, under the state lock, from any thread */
EXPORT uint32_t adqAISetChannelHardwareRange(uint32_t b, uint32_t m, uint32_t ch, uint32_t range)
{
    sim_module *md;
    ai_state *s;
    uint32_t e = ai_check(b, m, &md, &s);
    if (e) return e;
    if (!sim_conf_num(md, "hw_ranges", 0)) return sim_err(2, SIM_E_UNSUPPORTED);
    if (ch >= (unsigned)sim_conf_num(md, "channels", 8)) return sim_err(3, SIM_E_AI_INVALID_CHANNEL);
    if ((int)range >= sim_range_count(md)) return sim_err(4, SIM_E_AI_INVALID_RANGE);
    char k[32];
    snprintf(k, sizeof k, "hwrange%u", ch);
    sim_state_set(md, k, range);
    return 0;
}

/* the continuous acquisition, for adqAIReadContinuousStatus and adqGetNumberOfValuesTransferred (modules.c) */
int sim_ai_cont_status(sim_module *m, unsigned long long *available, unsigned long long *acquired, unsigned *framelen, double *t0)
{
    ai_state *s = ai_get(m);
    pthread_mutex_lock(&m->lock);
    int run = s->cont;
    double k = run ? floor((sim_now() - s->t0) * s->freq) : (double)s->delivered;
    if (k < (double)s->delivered) k = (double)s->delivered;      /* a pending start trigger */
    if (s->stop_after && k > (double)s->stop_after) k = (double)s->stop_after;
    *acquired = (unsigned long long)k;
    *available = *acquired - s->delivered;
    *framelen = s->nacq;
    *t0 = s->t0;
    pthread_mutex_unlock(&m->lock);
    return run;
}
