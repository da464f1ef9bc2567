/*
 * Simulated I2C bus, written for these programs (shared by the board-driver stand-in's I2C modules,
 * stubs/adqdevice/i2c.c, and by the MCP2221 stand-in, stubs/mcp2221). It is no real hardware access:
 * a topology file (stubs/i2cbus.topo, or env ADQSIM_I2C_TOPOLOGY) lists per I2C module and per USB
 * box the PCA9546A switches and, behind their channels, the chips of the extension boards; each
 * chip answers at register level. EEPROM contents are kept in files in env ADQSIM_EEPROM_DIR
 * (default adqsim-eeprom in the temp dir), so that what the programs write persists.
 */
#ifndef I2CBUS_H
#define I2CBUS_H

#include <stdint.h>

typedef struct i2cbus i2cbus;

/* the bus behind I2C module (board, module) of the board-driver stand-in; never NULL (a bus
 * the topology does not list has no chips) */
i2cbus *i2cbus_module(unsigned board, unsigned module);
/* USB boxes: product id (0xEC18 ADQ-153, 0xEDCE ADQ-151, 0xED93 ADQ-51), their count, serial
 * number text and bus */
unsigned    i2cbus_usb_count(unsigned pid);
const char *i2cbus_usb_serial(unsigned pid, unsigned index);
i2cbus     *i2cbus_usb(unsigned pid, unsigned index);

/* one transfer (start, 7-bit address, data, stop): 0 = acknowledged, -1 = no chip acknowledged */
int i2cbus_write(i2cbus *bus, unsigned addr, const uint8_t *data, unsigned n);
int i2cbus_read(i2cbus *bus, unsigned addr, uint8_t *data, unsigned n);
/* hardware reset line of the bus' switches (all channels off) */
void i2cbus_reset_switches(i2cbus *bus);

#endif
