/*
 * Simulated I2C bus (stand-in written for these programs): the chips' shared structure, used by
 * bus.c (topology, switches, transfers) and chips.c (what each chip answers, register by register).
 */
#ifndef I2CBUS_CHIPS_H
#define I2CBUS_CHIPS_H

#include <stdint.h>

enum chip_type {
    CHIP_PCA9546A, CHIP_M24256, CHIP_PCA9698, CHIP_INA226, CHIP_INA228, CHIP_LM75A, CHIP_MCP9600,
    CHIP_DS28CM00, CHIP_PCF8574, CHIP_CY8C9520A, CHIP_PCA9536, CHIP_MAX9723, CHIP_MCP4551,
    CHIP_TC74, CHIP_DS1374, CHIP_LTC2606, CHIP_COUNT
};

typedef struct chip {
    int type;
    unsigned addr;
    struct chip *parent;      /* switch this chip sits behind (NULL: on the bus itself) */
    unsigned chmask;          /* channel bit of that switch */
    unsigned ptr;             /* register pointer, kept between transfers (16-bit for EEPROMs) */
    unsigned bi;              /* byte index within the current register */
    int ai;                   /* auto-increment requested with the last command (PCA9698) */
    uint8_t reg[256][5];      /* register contents, most significant byte first */
    uint8_t mask;             /* PCA9546A channels, PCF8574 latch, MAX9723 command */
    int port;                 /* CY8C9520A port select */
    uint8_t dir[3];           /* CY8C9520A direction per port (1 = input) */
    unsigned long long in;    /* levels driven from outside onto input pins (key in=) */
    double vbus, vshunt, temp, t_ready, t_base;
    unsigned long long serial;
    char file[4400];          /* M24256 contents */
} chip;

double chip_now(void);
void chip_init(chip *c);
void chip_write(chip *c, const uint8_t *d, unsigned n);
void chip_read(chip *c, uint8_t *d, unsigned n);
int  chip_type_of(const char *name);

#endif
