/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: interrupts.
 * adqEnableIRQ / adqWaitIRQ / adqDisableIRQ / adqGetIRQCount. While an IRQ is enabled, a thread of
 * its own watches the module's simulated inputs (every 2 ms) and raises an IRQ when one of the
 * enabled conditions occurs:
 *   - bit change: an edge on a port bit of a DI/DIO module (the port reads back the board's DO/DIO
 *     output, see sim_di_value), masks PortBitChangeRisingEdge/FallingEdge;
 *   - bit-pattern compare: the port value becomes equal to PortBitPatternValue;
 *   - external: an edge on an external interrupt input; the inputs toggle as a slow binary count
 *     (key toggle_hz, default 2 Hz) over the inputs the module supports (irq_external);
 *   - port status: a status bit (irq_portstatus | irq_faultrecovery) that sets raises a port-status
 *     error, one that clears a fault recovery; the status bits also run as a slow binary count
 *     (key status_hz, default 1 Hz).
 * Each IRQ counts up IRQCount and is delivered either to the stdcall callback (called from the
 * watching thread) or, without a callback, queued for adqWaitIRQ, which returns on an IRQ, on
 * time-out (code 14, ADQ_ERROR_TIMEOUT) or at once when the IRQ is disabled (error 13).
 * Module keys read here: irq_pattern, irq_external, irq_portstatus, irq_faultrecovery (as in
 * adqGetIRQInfo), toggle_hz, status_hz.
 */
#include "sim.h"
#include <stdlib.h>
#include <string.h>
#include <errno.h>
#include <time.h>

#define E_IRQ_ALREADY_ENABLED 0x0C
#define E_IRQ_NOT_ENABLED     0x0D
#define E_TIMEOUT             0x0E      /* returned plain, as the programs compare it */
#define QUEUE_LEN             64

#pragma pack(push, 4)
typedef struct {
    uint32_t Size, ID, PortBitChangeRisingEdge, PortBitChangeFallingEdge; uint8_t PortBitPatternCompare;
    uint32_t PortBitPatternValue, ExternalRisingEdge, ExternalFallingEdge, PortStatusError, FaultRecovery;
    uint8_t ResetIRQCount;
} ADQIRQEnable;
typedef struct {
    uint32_t Size, ID, IRQCount, PortBitChangeRisingEdge, PortBitChangeFallingEdge; uint8_t PortBitPatternCompare;
    uint32_t ExternalRisingEdge, ExternalFallingEdge, PortStatusError, FaultRecovery, TriggerValue;
} ADQIRQStatus;
#pragma pack(pop)
_Static_assert(sizeof(ADQIRQEnable) == 44, "IRQEnable");
_Static_assert(sizeof(ADQIRQStatus) == 44, "IRQStatus");

typedef uint32_t (*irq_callback)(uint32_t b, uint32_t m, ADQIRQStatus *status, uint32_t error, void *ctx);

typedef struct irq_state {
    struct irq_state *next;
    sim_module *m;
    unsigned b, mi;
    pthread_mutex_t lock;
    pthread_cond_t cond;
    int enabled;
    pthread_t thread;
    ADQIRQEnable en;
    irq_callback cb;
    void *ctx;
    uint32_t status_id;
    uint32_t count;
    unsigned port, ext, ps;   /* input states when enabled, then as last seen by the thread */
    ADQIRQStatus queue[QUEUE_LEN];
    int qhead, qlen;
} irq_state;

static pthread_mutex_t g_irq_lock = PTHREAD_MUTEX_INITIALIZER;
static irq_state *g_irqs;

static irq_state *irq_get(sim_module *m, unsigned b, unsigned mi)
{
    pthread_mutex_lock(&g_irq_lock);
    irq_state *s = g_irqs;
    while (s && s->m != m) s = s->next;
    if (!s) {
        s = calloc(1, sizeof *s);
        s->m = m; s->b = b; s->mi = mi;
        pthread_mutex_init(&s->lock, NULL);
        pthread_condattr_t a;
        pthread_condattr_init(&a);
        pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
        pthread_cond_init(&s->cond, &a);
        s->next = g_irqs;
        g_irqs = s;
    }
    pthread_mutex_unlock(&g_irq_lock);
    return s;
}

static int is_irq_source(sim_module *m) { return m->type == SIM_IRQ || sim_conf_num(m, "irq", 0) != 0; }
static int has_port(sim_module *m) { return m->type == SIM_DI || m->type == SIM_DIO; }

static unsigned ext_level(sim_module *m, double t)
{
    return (unsigned)(t * sim_conf_num(m, "toggle_hz", 2)) & (unsigned)sim_conf_num(m, "irq_external", m->type == SIM_IRQ);
}

static unsigned port_status(sim_module *m, double t)
{
    unsigned supported = (unsigned)sim_conf_num(m, "irq_portstatus", 0) | (unsigned)sim_conf_num(m, "irq_faultrecovery", 0);
    return (unsigned)(t * sim_conf_num(m, "status_hz", 1)) & supported;
}

static void *irq_thread(void *arg)
{
    irq_state *s = arg;
    sim_module *m = s->m;
    double t;
    unsigned port = s->port, ext = s->ext, ps = s->ps;
    struct timespec dl;
    clock_gettime(CLOCK_MONOTONIC, &dl);
    for (;;) {
        dl.tv_nsec += 2000000;
        if (dl.tv_nsec >= 1000000000) { dl.tv_sec++; dl.tv_nsec -= 1000000000; }
        pthread_mutex_lock(&s->lock);
        while (s->enabled && pthread_cond_timedwait(&s->cond, &s->lock, &dl) != ETIMEDOUT) {}
        int enabled = s->enabled;
        ADQIRQEnable en = s->en;
        pthread_mutex_unlock(&s->lock);
        if (!enabled) break;
        if (sim_module_get(s->b, s->mi) != m) {   /* the driver was closed meanwhile */
            pthread_mutex_lock(&s->lock);
            s->enabled = 0;
            pthread_cond_broadcast(&s->cond);
            pthread_mutex_unlock(&s->lock);
            pthread_detach(pthread_self());
            break;
        }

        t = sim_now();
        unsigned nport = has_port(m) ? sim_di_value(m, t) : 0, next = ext_level(m, t), nps = port_status(m, t);
        ADQIRQStatus st;
        memset(&st, 0, sizeof st);
        st.PortBitChangeRisingEdge = ~port & nport & en.PortBitChangeRisingEdge;
        st.PortBitChangeFallingEdge = port & ~nport & en.PortBitChangeFallingEdge;
        st.PortBitPatternCompare = en.PortBitPatternCompare && nport == en.PortBitPatternValue && port != nport;
        st.ExternalRisingEdge = ~ext & next & en.ExternalRisingEdge;
        st.ExternalFallingEdge = ext & ~next & en.ExternalFallingEdge;
        st.PortStatusError = ~ps & nps & en.PortStatusError;
        st.FaultRecovery = ps & ~nps & en.FaultRecovery;
        port = nport; ext = next; ps = nps;
        if (!(st.PortBitChangeRisingEdge | st.PortBitChangeFallingEdge | st.PortBitPatternCompare |
              st.ExternalRisingEdge | st.ExternalFallingEdge | st.PortStatusError | st.FaultRecovery)) continue;

        st.Size = sizeof st;
        st.TriggerValue = has_port(m) ? nport : m->type == SIM_IRQ ? next : nps;
        pthread_mutex_lock(&s->lock);
        st.ID = s->status_id;
        st.IRQCount = ++s->count;
        irq_callback cb = s->cb;
        void *ctx = s->ctx;
        if (!cb) {
            if (s->qlen == QUEUE_LEN) { s->qhead = (s->qhead + 1) % QUEUE_LEN; s->qlen--; }  /* drop the oldest */
            s->queue[(s->qhead + s->qlen++) % QUEUE_LEN] = st;
            pthread_cond_broadcast(&s->cond);
        }
        pthread_mutex_unlock(&s->lock);
        if (cb) cb(s->b, s->mi, &st, 0, ctx);
    }
    return NULL;
}

static uint32_t irq_check(uint32_t b, uint32_t m, sim_module **pm)
{
    uint32_t e = sim_check(b, m, NULL, pm);
    if (e) return e;
    if (!is_irq_source(*pm)) return sim_err(2, SIM_E_NOT_IRQ_SOURCE);
    return 0;
}

EXPORT uint32_t adqEnableIRQ(uint32_t b, uint32_t m, ADQIRQEnable *en, irq_callback cb, uint32_t statusId, void *ctx)
{
    sim_module *md;
    uint32_t e = irq_check(b, m, &md);
    if (e) return e;
    if (!en || en->Size != sizeof(ADQIRQEnable)) return sim_err(3, SIM_E_STRUCT_SIZE_OR_ID);
    unsigned portmask = has_port(md) && sim_conf_num(md, "irq_bitchange", 1) ? sim_port_mask(md) : 0;
    int pattern = has_port(md) && sim_conf_num(md, "irq_pattern", 0) != 0;
    if ((en->PortBitChangeRisingEdge | en->PortBitChangeFallingEdge) & ~portmask ||
        (en->PortBitPatternCompare && (!pattern || (en->PortBitPatternValue & ~sim_port_mask(md)) ||
                                       en->PortBitChangeRisingEdge || en->PortBitChangeFallingEdge)) ||
        (en->ExternalRisingEdge | en->ExternalFallingEdge) & ~(unsigned)sim_conf_num(md, "irq_external", md->type == SIM_IRQ) ||
        en->PortStatusError & ~(unsigned)sim_conf_num(md, "irq_portstatus", 0) ||
        en->FaultRecovery & ~(unsigned)sim_conf_num(md, "irq_faultrecovery", 0))
        return sim_err(3, SIM_E_INVALID_PARAMETER);

    irq_state *s = irq_get(md, b, m);
    pthread_mutex_lock(&s->lock);
    if (s->enabled) { pthread_mutex_unlock(&s->lock); return sim_err(0, E_IRQ_ALREADY_ENABLED); }
    s->en = *en;
    s->cb = cb;
    s->ctx = ctx;
    s->status_id = statusId;
    if (en->ResetIRQCount) s->count = 0;
    s->qhead = s->qlen = 0;
    double t = sim_now();
    s->port = has_port(md) ? sim_di_value(md, t) : 0;
    s->ext = ext_level(md, t);
    s->ps = port_status(md, t);
    s->enabled = 1;
    int r = pthread_create(&s->thread, NULL, irq_thread, s);
    if (r) s->enabled = 0;
    pthread_mutex_unlock(&s->lock);
    return r ? sim_err(0, SIM_E_INTERNAL) : 0;
}

EXPORT uint32_t adqWaitIRQ(uint32_t b, uint32_t m, ADQIRQStatus *status, uint32_t timeoutMs)
{
    sim_module *md;
    uint32_t e = irq_check(b, m, &md);
    if (e) return e;
    if (!status) return sim_err(3, SIM_E_INVALID_PARAMETER);
    irq_state *s = irq_get(md, b, m);
    struct timespec dl;
    clock_gettime(CLOCK_MONOTONIC, &dl);
    dl.tv_sec += timeoutMs / 1000;
    dl.tv_nsec += (long)(timeoutMs % 1000) * 1000000;
    if (dl.tv_nsec >= 1000000000) { dl.tv_sec++; dl.tv_nsec -= 1000000000; }
    pthread_mutex_lock(&s->lock);
    int timedout = 0;
    while (s->enabled && !s->qlen && !timedout) {
        if (timeoutMs == 0) pthread_cond_wait(&s->cond, &s->lock);     /* 0: no time-out */
        else timedout = pthread_cond_timedwait(&s->cond, &s->lock, &dl) == ETIMEDOUT;
    }
    if (s->qlen) {
        *status = s->queue[s->qhead];
        s->qhead = (s->qhead + 1) % QUEUE_LEN;
        s->qlen--;
        e = 0;
    } else e = !s->enabled ? sim_err(0, E_IRQ_NOT_ENABLED) : E_TIMEOUT;
    pthread_mutex_unlock(&s->lock);
    return e;
}

EXPORT uint32_t adqDisableIRQ(uint32_t b, uint32_t m)
{
    sim_module *md;
    uint32_t e = irq_check(b, m, &md);
    if (e) return e;
    irq_state *s = irq_get(md, b, m);
    pthread_mutex_lock(&s->lock);
    if (!s->enabled) { pthread_mutex_unlock(&s->lock); return sim_err(0, E_IRQ_NOT_ENABLED); }
    s->enabled = 0;
    s->qlen = 0;
    pthread_cond_broadcast(&s->cond);
    pthread_t th = s->thread;
    pthread_mutex_unlock(&s->lock);
    if (pthread_equal(th, pthread_self())) pthread_detach(th);   /* disabled from within the callback */
    else pthread_join(th, NULL);
    return 0;
}

EXPORT uint32_t adqGetIRQCount(uint32_t b, uint32_t m, uint32_t *count)
{
    sim_module *md;
    uint32_t e = irq_check(b, m, &md);
    if (e) return e;
    if (!count) return sim_err(3, SIM_E_INVALID_PARAMETER);
    irq_state *s = irq_get(md, b, m);
    pthread_mutex_lock(&s->lock);
    *count = s->count;
    pthread_mutex_unlock(&s->lock);
    return 0;
}
