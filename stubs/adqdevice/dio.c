/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: the
 * continuous read of digital input (DI) and DIO ports, adqReadContinuousStart / adqReadContinuous.
 * Samples are taken at the frequency set by adqSetFrequency from the signal model of sim.h
 * (sim_di_value: what the board's output port last wrote, undriven bits counting slowly).
 * adqReadContinuous blocks until the requested values would have been sampled; the call that
 * completes the stop count returns the values that make the count up with success, the next one
 * ACQUISITION_NOT_RUNNING_AND_NO_DATA_AVAILABLE with no values; adqStop / adqResetModule end a
 * waiting read, which then returns the values sampled so far.
 */
#include <stdlib.h>
#include <math.h>
#include "sim.h"

#define DIO_SLOT 2                  /* m->ext[2] */

typedef struct dio_state {
    int active;                     /* started and not yet ended */
    double t0, freq;                /* start time and sample frequency */
    double t_end;                   /* time of adqStop, or a huge value */
    unsigned long long delivered;   /* values handed out so far */
    unsigned long long stop_after;  /* 0 = endless */
} dio_state;

static dio_state *state_of(sim_module *m)
{
    if (!m->ext[DIO_SLOT]) m->ext[DIO_SLOT] = calloc(1, sizeof(dio_state));
    return m->ext[DIO_SLOT];
}

/* number of values sampled by time t (at most up to the stop count) */
static unsigned long long sampled(dio_state *s, double t)
{
    if (t > s->t_end) t = s->t_end;
    double n = floor((t - s->t0) * s->freq);
    unsigned long long k = n > 0 ? (unsigned long long)n : 0;
    if (s->stop_after && k > s->stop_after) k = s->stop_after;
    return k;
}

EXPORT uint32_t adqReadContinuousStart(uint32_t b, uint32_t m, uint32_t notifyAfterValues, uint64_t stopAfterValues,
                                       void *callback, void *userContext)
{
    sim_module *md;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_DI && md->type != SIM_DIO) return sim_err(2, SIM_E_UNSUPPORTED);
    if (md->type == SIM_DIO && sim_state_get(md, "direction", SIM_DIO_INPUT) != SIM_DIO_INPUT)
        return sim_err(2, SIM_E_NOT_INPUT_MODULE);
    if (notifyAfterValues == 0) return sim_err(3, SIM_E_INVALID_PARAMETER);
    if (md->frequency <= 0) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (callback) return sim_cb_read_start(md, b, m, notifyAfterValues, stopAfterValues, 1, callback, userContext, 0);

    dio_state *s = state_of(md);
    sim_begin(md);
    pthread_mutex_lock(&md->lock);
    s->active = 1;
    s->freq = md->frequency;
    s->t0 = sim_now();
    s->t_end = HUGE_VAL;
    s->delivered = 0;
    s->stop_after = stopAfterValues;
    pthread_mutex_unlock(&md->lock);
    return 0;
}

EXPORT uint32_t adqReadContinuous(uint32_t b, uint32_t m, uint32_t numberOfValuesRequired, uint32_t *values,
                                  int32_t waitForData, uint32_t *numberOfValuesReturned)
{
    sim_module *md;
    if (numberOfValuesReturned) *numberOfValuesReturned = 0;
    uint32_t e = sim_check(b, m, NULL, &md);
    if (e) return e;
    if (md->type != SIM_DI && md->type != SIM_DIO) return sim_err(2, SIM_E_UNSUPPORTED);
    if (!values || !numberOfValuesReturned) return sim_err(4, SIM_E_INVALID_PARAMETER);
    dio_state *s = state_of(md);
    if (!s->active) return sim_err(2, SIM_E_NO_DATA);

    unsigned long long want = numberOfValuesRequired;
    if (s->stop_after && want > s->stop_after - s->delivered) want = s->stop_after - s->delivered;

    /* wait until the values are sampled, or until adqStop/adqResetModule */
    int stopped_before = s->t_end != HUGE_VAL;
    double ready = s->t0 + (s->delivered + want) / s->freq;
    if (sim_wait(md, waitForData ? ready - sim_now() : 0) && !stopped_before) {
        s->t_end = sim_now();
        sim_end(md);
    }

    unsigned long long avail = sampled(s, sim_now()) - s->delivered;
    unsigned long long n = avail < want ? avail : want;
    for (unsigned long long i = 0; i < n; i++)
        values[i] = sim_di_value(md, s->t0 + (s->delivered + i) / s->freq);
    s->delivered += n;
    *numberOfValuesReturned = (uint32_t)n;

    if ((s->stop_after && s->delivered >= s->stop_after) || (stopped_before && n == 0)) {
        /* the stop count is made up, or a stopped acquisition has nothing left: it ends (the read
           that makes the count up returns its values first) */
        sim_end(md);
        if (n) return 0;
        s->active = 0;
        return sim_err(0, SIM_E_NO_DATA);
    }
    return 0;
}
