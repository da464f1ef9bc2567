/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: buffered
 * digital output (and AO output, whose width= gives its code range). adqWriteBuffer takes the values into the module's buffer (bufsize values) and
 * returns; a thread of its own then outputs them repeatBuffer times at the frequency set with
 * adqSetFrequency, i.e. for values x repeats / frequency seconds, setting the module's output
 * (the persistent "out" state that adqWriteSingle also sets, so the board's DI/DIO inputs read the
 * values back). adqStop or adqResetModule ends the output early. adqWriteContinuousStatus tells
 * whether output is still running (and, with waitForIdle, waits until it has ended).
 */
#include "sim.h"
#include <stdlib.h>
#include <string.h>

#define E_TOO_MUCH_DATA_SENT   0x32
#define E_WRITE_REQUEST_PENDING 0x2D
#define UPDATE_SECONDS 0.002        /* the output state is updated at most this often */

typedef struct {
    sim_module *m;
    uint32_t *values;
    uint32_t n, repeat;
    double frequency;
} dout_job;

static void *dout_thread(void *arg)
{
    dout_job *j = arg;
    sim_module *m = j->m;
    unsigned long long total = (unsigned long long)j->n * j->repeat, last = ~0ULL;
    double t0 = sim_now(), period = 1.0 / j->frequency;
    int stopped = 0;
    for (;;) {
        unsigned long long idx = (unsigned long long)((sim_now() - t0) * j->frequency);
        if (idx >= total) break;
        if (idx != last) {
            sim_state_set(m, "out", j->values[idx % j->n]);
            last = idx;
        }
        double next = t0 + (idx + 1) * period - sim_now();
        if (sim_wait(m, next < UPDATE_SECONDS ? UPDATE_SECONDS : next)) { stopped = 1; break; }
    }
    if (!stopped) sim_state_set(m, "out", j->values[j->n - 1]);   /* the port keeps the last value */
    sim_end(m);
    free(j->values);
    free(j);
    return NULL;
}

static uint32_t dout_check(uint32_t b, uint32_t m, sim_module **pm)
{
    uint32_t e = sim_check(b, m, NULL, pm);
    if (e) return e;
    sim_module *md = *pm;
    if (md->type != SIM_DO && md->type != SIM_AO && md->type != SIM_I2SO && !(md->type == SIM_DIO && sim_state_get(md, "direction", SIM_DIO_INPUT) == SIM_DIO_OUTPUT))
        return sim_err(2, SIM_E_NOT_OUTPUT_MODULE);
    return 0;
}

EXPORT uint32_t adqWriteBuffer(uint32_t b, uint32_t m, uint32_t n, const uint32_t *values, uint32_t repeat, uint32_t *written)
{
    sim_module *md;
    if (written) *written = 0;
    uint32_t e = dout_check(b, m, &md);
    if (e) return e;
    if (!sim_is_clocked(md)) return sim_err(2, SIM_E_MODULE_HAS_NO_CLOCK);
    if (n == 0 || !values) return sim_err(3, SIM_E_INVALID_PARAMETER);
    if (n > (uint32_t)sim_conf_num(md, "bufsize", 0)) return sim_err(3, E_TOO_MUCH_DATA_SENT);
    unsigned mask = sim_port_mask(md);
    for (uint32_t i = 0; i < n; i++)
        if (values[i] & ~mask) return sim_err(4, SIM_E_INVALID_PARAMETER);

    pthread_mutex_lock(&md->lock);
    double f = md->frequency;
    int busy = md->running;
    if (f > 0 && !busy) { md->running = 1; md->stop = 0; }    /* sim_begin, under the same lock */
    pthread_mutex_unlock(&md->lock);
    if (f <= 0) return sim_err(2, SIM_E_FREQUENCY_NOT_SET);
    if (busy) return sim_err(2, E_WRITE_REQUEST_PENDING);

    dout_job *j = calloc(1, sizeof *j);
    j->m = md;
    j->n = n;
    j->repeat = repeat ? repeat : 1;
    j->frequency = f;
    j->values = malloc(sizeof(uint32_t) * n);
    memcpy(j->values, values, sizeof(uint32_t) * n);
    pthread_t th;
    if (pthread_create(&th, NULL, dout_thread, j)) {
        free(j->values);
        free(j);
        sim_end(md);
        return sim_err(0, SIM_E_INTERNAL);
    }
    pthread_detach(th);
    if (written) *written = n;
    return 0;
}

EXPORT uint32_t adqWriteContinuousStatus(uint32_t b, uint32_t m, int32_t waitForIdle, uint32_t *acceptable, int32_t *running)
{
    sim_module *md;
    uint32_t e = dout_check(b, m, &md);
    if (e) return e;
    pthread_mutex_lock(&md->lock);
    while (waitForIdle && md->running) pthread_cond_wait(&md->cond, &md->lock);
    int r = md->running;
    pthread_mutex_unlock(&md->lock);
    if (acceptable) *acceptable = r ? sim_wc_free(md) : (uint32_t)sim_conf_num(md, "bufsize", 0);
    if (running) *running = r;
    return 0;
}
