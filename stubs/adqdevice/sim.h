/*
 * Simulated ADQ board driver (stand-in for adqDevice_64.dll), written for these programs: shared
 * declarations of every C file in stubs/adqdevice. It is no real driver: the boards and modules are
 * read from a plain text population file (stubs/adqsim.conf, or env ADQSIM_CONFIG), the settings a
 * board keeps (TTL level, calibration, filter, outputs, direction, ...) persist in a state file
 * (env ADQSIM_STATE, default adqsim.state in the temp dir), and input values are generated from
 * that state.
 *
 * Population file: one item per line, '#' starts a comment.
 *   system key=value ...          (dllversion)
 *   board  key=value ...          (a board; the module lines after it belong to it)
 *   module type=DI key=value ...  (a module of the last board; type DI DO DIO CNTR IRQ AI AO I2C
 *                                  PWM FIN I2SO or a number)
 * Values are numbers (0x.. hex allowed) or text, "quoted" when they hold blanks. Any line may
 * carry extra keys that a file reads with sim_conf_str/sim_conf_num (boards: sim_bconf_*).
 * Structures: Pack=4, strings UTF-16 (2 bytes per character).
 */
#ifndef ADQSIM_H
#define ADQSIM_H

#include <stdint.h>
#include <pthread.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wchar16;

/* error codes: type | parameter<<16 | code (as in AdqErrors) */
#define SIM_ERROR                0x40000000u
#define SIM_E_INTERNAL           0x01
#define SIM_E_INVALID_PARAMETER  0x02
#define SIM_E_NO_DEVICES         0x03
#define SIM_E_ALREADY_OPEN       0x04
#define SIM_E_NOT_OPEN           0x05
#define SIM_E_INVALID_BOARD      0x06
#define SIM_E_INVALID_MODULE     0x08
#define SIM_E_BUFFER_TOO_SMALL   0x0A
#define SIM_E_UNSUPPORTED        0x0B
#define SIM_E_TIMEOUT            0x0E
#define SIM_E_MODULE_BUSY        0x0F
#define SIM_E_AI_INVALID_CHANNEL 0x11
#define SIM_E_AI_INVALID_RANGE   0x12
#define SIM_E_STRUCT_SIZE_OR_ID  0x16
#define SIM_E_FREQUENCY_INVALID  0x1A
#define SIM_E_COUNTER_NOT_ENABLED 0x24
#define SIM_E_MODULE_HAS_NO_CLOCK 0x26
#define SIM_E_NOT_INPUT_MODULE   0x27
#define SIM_E_FREQUENCY_NOT_SET  0x28
#define SIM_E_NO_DATA            0x29
#define SIM_E_NOT_OUTPUT_MODULE  0x2B
#define SIM_E_NOT_IRQ_SOURCE     0x2F
#define SIM_E_INVALID_CALIBRATION 0x30
static inline uint32_t sim_err(unsigned param, unsigned code) { return SIM_ERROR | (param << 16) | code; }

/* module types and other constants (AdqConstants) */
enum {
    SIM_DI = 0x30000, SIM_DO, SIM_DIO, SIM_CNTR, SIM_IRQ, SIM_AI, SIM_AO, SIM_I2C, SIM_PWM, SIM_FIN, SIM_I2SO
};
#define SIM_DIO_INPUT   0x40000u
#define SIM_DIO_OUTPUT  0x40001u
#define SIM_CAL_FACTORY 0x70000u
#define SIM_CLOCK_NONE  0x80000u
#define SIM_BUS_PCI     0xB0000u
#define SIM_BUS_USB     0xB0001u

typedef struct sim_kv { char *key; char *val; } sim_kv;
typedef struct sim_conf { sim_kv *kv; int n; } sim_conf;

struct sim_board;

typedef struct sim_module {
    struct sim_board *board;
    unsigned index;
    unsigned type;
    sim_conf conf;
    /* runtime (not persistent) */
    pthread_mutex_t lock;
    pthread_cond_t cond;
    int running;              /* a blocking operation is in progress (sim_begin/sim_end) */
    int stop;                 /* set by adqStop/adqResetModule, ends sim_wait */
    double frequency;         /* actual frequency set by adqSetFrequency, 0 = not set */
    unsigned ai_channel, ai_range;   /* set by adqAISetChannelAndRange */
    int cntr_configured;      /* counter state for sim_cntr_value (adqCNTRConfig in acq.c) */
    unsigned cntr_clock_source, cntr_mode, cntr_start_value;
    double cntr_t0;
    void *ext[8];             /* free slots for other files (name the slot in a comment here) */
                              /* ext[1]: ai.c (AI channel list, continuous acquisition, trigger) */
                              /* ext[2]: dio.c (continuous DI/DIO read) */
                              /* ext[3]: modules.c (continuous writes, PWM, I2SO, calibration, averaging) */
} sim_module;

typedef struct sim_board {
    unsigned conf_index;      /* index of the board in the population */
    sim_conf conf;
    unsigned serial;
    int remote;               /* opened through adqOpenEx */
    char host[256];
    unsigned nmodules;
    sim_module *modules;
} sim_board;

/* population / open boards (NULL when absent or the driver is not open) */
sim_board  *sim_board_get(unsigned b);
sim_module *sim_module_get(unsigned b, unsigned m);
/* common checks: 0 or the error code for a closed driver / bad board / bad module index */
uint32_t sim_check(unsigned b, unsigned m, sim_board **pb, sim_module **pm);
uint32_t sim_check_board(unsigned b, sim_board **pb);

/* key=value lookup on a module / board line */
const char *sim_conf_str(sim_module *m, const char *key, const char *def);
double      sim_conf_num(sim_module *m, const char *key, double def);
const char *sim_bconf_str(sim_board *b, const char *key, const char *def);
double      sim_bconf_num(sim_board *b, const char *key, double def);
/* n-th comma-separated number of a list value, def when absent */
double      sim_conf_list(sim_module *m, const char *key, int n, double def);
int         sim_conf_list_len(sim_module *m, const char *key);

/* persistent state (survives between programs, saved in the state file) */
unsigned long long sim_state_get(sim_module *m, const char *key, unsigned long long def);
void               sim_state_set(sim_module *m, const char *key, unsigned long long value);
unsigned long long sim_bstate_get(sim_board *b, const char *key, unsigned long long def);
void               sim_bstate_set(sim_board *b, const char *key, unsigned long long value);

/* runtime: blocking operations (all use m->lock) */
void sim_begin(sim_module *m);            /* marks running, clears stop */
void sim_end(sim_module *m);              /* clears running, wakes waiters */
int  sim_wait(sim_module *m, double seconds); /* sleeps; non-zero when stopped meanwhile */
void sim_stop(sim_module *m);             /* what adqStop does: ends waits */
double sim_now(void);                     /* seconds since the library was loaded (monotonic) */

/* signal model */
unsigned sim_ai_code(sim_module *m, unsigned ch, unsigned range, double t);
unsigned sim_di_value(sim_module *m, double t);
unsigned long long sim_cntr_value(sim_module *m, double t);
unsigned sim_port_mask(sim_module *m);    /* (1<<PortWidthBits)-1 */
int sim_is_clocked(sim_module *m);        /* clock= other than none (the module takes a frequency) */

/* ranges "rangeN=digmin,digmax,unit,physmin,physmax" (unit V, A, Ohm or a number) of AI/AO modules */
int sim_range_count(sim_module *m);
int sim_range_get(sim_module *m, unsigned r, unsigned *digmin, unsigned *digmax, unsigned *unit, double *pmin, double *pmax);

/* modules.c: continuous reads handed a callback (ai.c, dio.c); free space of a continuous write (dout.c) */
uint32_t sim_cb_read_start(sim_module *m, unsigned b, unsigned mi, unsigned notify, unsigned long long stop, unsigned framelen, void *cb, void *ctx, int ai);
unsigned sim_wc_free(sim_module *m);
/* ai.c: the continuous acquisition (frames available and acquired, frame length, start time); non-zero while it runs */
int sim_ai_cont_status(sim_module *m, unsigned long long *available, unsigned long long *acquired, unsigned *framelen, double *t0);

/* UTF-16 helper: copies s into dst of n characters (zero terminated) */
void sim_wstr(wchar16 *dst, const char *s, int n);

#endif
