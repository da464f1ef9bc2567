/*
 * Drives a board with six plug-in module positions by turning named relay and control lines into
 * single bits on four 40-bit I/O expanders, at bus addresses 0x60, 0x20, 0x21 and 0x27. Every
 * write goes through SetBMPort, which looks up each requested line in the module's row of
 * BMxPortsDict, groups the bits per expander and lets SetBMPortInstructions read, patch and
 * rewrite only the ports that changed. Reads go through GetBMPort, which samples all four
 * expanders and picks the module's bits back out. Module types are worked out once, in the
 * constructor, from INA226 bus voltages and kept in BMOccupancy, which Reset and the occupancy
 * queries read later. Public methods hold i2CModule's lock for the bus exchange, and each chip
 * group is addressed only between Enter and Leave of the path cloned for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.DS28CM00;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Owns every chip on the board and the six module objects. The private helpers below take no
    /// lock of their own, so each public entry point acquires i2CModule before calling them and
    /// releases it in a finally block.
    /// </summary>
    public class ADQ_LB_BB : LoadBox_I2CDevice
    {
        // used chips
        private PCA9698 pca9698_1;
        /// <summary>
        /// The expanders pca9698_1 to pca9698_4 sit at 0x60, 0x20, 0x21 and 0x27. BMxPortsDict
        /// writes the same addresses in decimal (96, 32, 33, 39), and Get40BitIndexByChipAddress
        /// turns them into rows 0 to 3 in that order.
        /// </summary>
        private PCA9698 pca9698_2;
        private PCA9698 pca9698_3;
        private PCA9698 pca9698_4;
        /// <summary>
        /// There are two INA226 per module. The Sense0 chip's bus voltage fills ID entries 0–3 and
        /// the Sense1 chip's fills entries 4–7 (see GetINA and GetPhysicalID). The Sense0 chips of
        /// modules 0 and 1 are also read for their shunt voltage in GetFanStatus and GetFanVoltage.
        /// </summary>
        private INA226 ina226_U25_M0_Sense0;
        private INA226 ina226_U24_M0_Sense1;
        private INA226 ina226_U27_M1_Sense0;
        private INA226 ina226_U26_M1_Sense1;
        private INA226 ina226_U29_M2_Sense0;
        private INA226 ina226_U28_M2_Sense1;
        private INA226 ina226_U32_M3_Sense0;
        private INA226 ina226_U31_M3_Sense1;
        private INA226 ina226_U34_M4_Sense0;
        private INA226 ina226_U33_M4_Sense1;
        private INA226 ina226_U36_M5_Sense0;
        private INA226 ina226_U35_M5_Sense1;
        /// <summary>
        /// Board-level INA226 at 0x4C on the INA route; GetReferenceVoltage passes that same
        /// address together with pathINAChips.
        /// </summary>
        private INA226 ina226_U30_12V;
        /// <summary>
        /// Serial number chip, addressed only while pathSerialNumberChip is entered.
        /// </summary>
        private DS28CM00 ds28CM00_U13;
        /// <summary>
        /// EEPROM at 0x50 on pathCommon. The DS28CM00 shares address 0x50 but is addressed only
        /// while pathSerialNumberChip is entered.
        /// </summary>
        private Eeprom eeprom;
        /// <summary>
        /// LM75A at 0x48, used on the board's own I2CPath. The INA226 that shares address 0x48
        /// (ina226_U31_M3_Sense1) is used only while pathINAChips is entered.
        /// </summary>
        private LM75A boardTemperatureChip;

        /// <summary>
        /// Four routes are cloned from the constructor's path. pathCommon and path40BitChips keep
        /// it as given, while the other two are rebuilt in the constructor. Every chip access in
        /// this class is wrapped in an Enter/Leave pair of the matching route.
        /// </summary>
        private I2CPath pathCommon;
        private I2CPath pathSerialNumberChip;
        private I2CPath pathINAChips;
        private I2CPath path40BitChips;

        /// <summary>
        /// One object per module position 0–5, built in the constructor with pathINAChips and this
        /// board. Its GetPhysicalID and GetID back this class's CheckConnectedModules,
        /// GetPhysicalID and GetID.
        /// </summary>
        private ADQ_LB_BM_Rev2_Module[] LB_BM_Rev2_Modules;
        /// <summary>
        /// Reference voltage passed to each module's GetID. It defaults to 12.0 and is read on
        /// every GetID call, so a change applies from the next call on.
        /// </summary>
        public double URef { get; set; } = 12.0;

        /// <summary>
        /// Occupancy per module position. Index 0 is judged from ID voltages 0–3 and index 1 from
        /// voltages 4–7. It is filled in the constructor by CheckConnectedModules and changes only
        /// when that method runs again. VLMModuleConnected, LMModuleConnected, GetModuleType and
        /// Reset all read it.
        /// </summary>
        private BMModuleType[,] BMOccupancy = new BMModuleType[6, 2];

        /// <summary>
        /// Kind of module found at a half-position; None when neither voltage test in
        /// GetModuleTypeFromVoltage matches.
        /// </summary>
        public enum BMModuleType
        {
            None = 0,
            LM = 1,
            VLM = 2,
        }

        /// <summary>
        /// One flag bit per controllable line of a module position, bits 0 to 25: BMx_0–3,
        /// BMx_FREE0–5, Mx_FINDER0–7 and Mx_FTR0–7. Combined values (BMx_ALL, BMx_FREE_ALL, ALL)
        /// work wherever an MxPort is passed, because SetBMPort and GetBMPort walk every single bit
        /// from BMx_0 to Mx_FTR7. Each single bit must have an entry in every row of BMxPortsDict.
        /// </summary>
        public enum MxPort : long
        {
            None = 0,
            BMx_0 = 1 << 0,
            BMx_1 = 1 << 1,
            BMx_2 = 1 << 2,
            BMx_3 = 1 << 3,
            BMx_FREE0 = 1 << 4,
            BMx_FREE1 = 1 << 5,
            BMx_FREE2 = 1 << 6,
            BMx_FREE3 = 1 << 7,
            BMx_FREE4 = 1 << 8,
            BMx_FREE5 = 1 << 9,
            BMx_ALL = BMx_0 | BMx_1 | BMx_2 | BMx_3,
            BMx_FREE_ALL = BMx_FREE0 | BMx_FREE1 | BMx_FREE2 | BMx_FREE3 | BMx_FREE4 | BMx_FREE5,
            Mx_FINDER0 = 1 << 10,
            Mx_FINDER1 = 1 << 11,
            Mx_FINDER2 = 1 << 12,
            Mx_FINDER3 = 1 << 13,
            Mx_FINDER4 = 1 << 14,
            Mx_FINDER5 = 1 << 15,
            Mx_FINDER6 = 1 << 16,
            Mx_FINDER7 = 1 << 17,
            Mx_FTR0 = 1 << 18,
            Mx_FTR1 = 1 << 19,
            Mx_FTR2 = 1 << 20,
            Mx_FTR3 = 1 << 21,
            Mx_FTR4 = 1 << 22,
            Mx_FTR5 = 1 << 23,
            Mx_FTR6 = 1 << 24,
            Mx_FTR7 = 1 << 25,
            ALL = BMx_0 | BMx_1 | BMx_2 | BMx_3 | BMx_FREE0 | BMx_FREE1 | BMx_FREE2 | BMx_FREE3 | BMx_FREE4 | BMx_FREE5 | Mx_FINDER0 | Mx_FINDER1 | Mx_FINDER2 | Mx_FINDER3 | Mx_FINDER4 | Mx_FINDER5 | Mx_FINDER6 | Mx_FINDER7 | Mx_FTR0 | Mx_FTR1 | Mx_FTR2 | Mx_FTR3 | Mx_FTR4 | Mx_FTR5 | Mx_FTR6 | Mx_FTR7,
        }

        /// <summary>
        /// Resistance selected on a VLM channel. The numeric value is the ohm count, which
        /// RelayValuesToResistorValue relies on when it computes 8 minus the relay code.
        /// </summary>
        public enum ResistorValue : uint
        {
            [Description("None")]
            None = 0,
            [Description("1 Ohm")]
            _1_Ohm = 1,
            [Description("2 Ohm")]
            _2_Ohm = 2,
            [Description("3 Ohm")]
            _3_Ohm = 3,
            [Description("4 Ohm")]
            _4_Ohm = 4,
            [Description("5 Ohm")]
            _5_Ohm = 5,
            [Description("6 Ohm")]
            _6_Ohm = 6,
            [Description("7 Ohm")]
            _7_Ohm = 7,
            [Description("8 Ohm")]
            _8_Ohm = 8,
        }

        /// <summary>
        /// VLM channels as bit flags, so several can be set in one SetVLMResistorValue call; All
        /// combines the four. Only the single flags map to relays in
        /// GetBMxPortFromVLMResistorValue.
        /// </summary>
        public enum ChannelVLM : byte
        {
            [Description("None")]
            None = 0x00,
            [Description("K2")]
            K2 = 0x04,
            [Description("K3")]
            K3 = 0x08,
            [Description("K6")]
            K6 = 0x40,
            [Description("K7")]
            K7 = 0x80,
            [Description("All")]
            All = K2 | K3 | K6 | K7,
        }

        /// <summary>
        /// Fan suppression and LM bypass each use one free line of the module, BMx_FREE5 and
        /// BMx_FREE4. The VLM resistor mapping never touches either line.
        /// </summary>
        private static readonly MxPort SUPRESS_FAN_PORT = MxPort.BMx_FREE5;
        private static readonly MxPort BYPASS_LM_PORT = MxPort.BMx_FREE4;

#pragma warning disable CS0169
        /// <summary>
        /// Location of one line: the expander address (written in decimal in BMxPortsDict), the
        /// port index 0–4 into the five bytes GetPorts returns, and the bit 0–7 within that port.
        /// </summary>
        private struct ChipPortBit
        {
            public byte chipAddress;
            public byte port;
            public byte bit;

            public ChipPortBit(byte chipAdress, byte port, byte bit)
            {
                this.chipAddress = chipAdress;
                this.port = port;
                this.bit = bit;
            }
        }
#pragma warning restore CS0169

        /// <summary>
        /// Wiring table indexed by module position 0–5. Each row maps every single-bit MxPort to
        /// the expander, port and bit that drives it on that position. Chip numbers 96, 32, 33 and
        /// 39 are the decimal forms of 0x60, 0x20, 0x21 and 0x27, the keys SetBMPort groups by.
        /// Positions 0–4 spread their lines over all four expanders, while position 5 puts its
        /// FINDER and FTR lines on chip 39, ports 3 and 4. A module index above 5 throws
        /// IndexOutOfRangeException wherever this table is indexed.
        /// </summary>
        private readonly Dictionary<MxPort, ChipPortBit>[] BMxPortsDict = new Dictionary<MxPort, ChipPortBit>[]
        {
            new Dictionary<MxPort, ChipPortBit>
            {
                { MxPort.BMx_0, new ChipPortBit(                39,0,7) },
                { MxPort.BMx_1, new ChipPortBit(                39,0,6) },
                { MxPort.BMx_2, new ChipPortBit(                39,0,5) },
                { MxPort.BMx_3, new ChipPortBit(                39,0,4) },

                { MxPort.BMx_FREE0, new ChipPortBit(            33,0,2) },
                { MxPort.BMx_FREE1, new ChipPortBit(            33,0,3) },
                { MxPort.BMx_FREE2, new ChipPortBit(            33,0,4) },
                { MxPort.BMx_FREE3, new ChipPortBit(            33,0,5) },
                { MxPort.BMx_FREE4, new ChipPortBit(            33,0,6) },
                { MxPort.BMx_FREE5, new ChipPortBit(            33,0,7) },

                { MxPort.Mx_FINDER0, new ChipPortBit(           32,1,7) },
                { MxPort.Mx_FINDER1, new ChipPortBit(           32,1,6) },
                { MxPort.Mx_FINDER2, new ChipPortBit(           32,1,5) },
                { MxPort.Mx_FINDER3, new ChipPortBit(           32,1,4) },
                { MxPort.Mx_FINDER4, new ChipPortBit(           32,1,3) },
                { MxPort.Mx_FINDER5, new ChipPortBit(           32,1,2) },
                { MxPort.Mx_FINDER6, new ChipPortBit(           32,1,1) },
                { MxPort.Mx_FINDER7, new ChipPortBit(           32,1,0) },

                { MxPort.Mx_FTR0, new ChipPortBit(              96,1,7) },
                { MxPort.Mx_FTR1, new ChipPortBit(              96,1,6) },
                { MxPort.Mx_FTR2, new ChipPortBit(              96,1,5) },
                { MxPort.Mx_FTR3, new ChipPortBit(              96,1,4) },
                { MxPort.Mx_FTR4, new ChipPortBit(              96,1,3) },
                { MxPort.Mx_FTR5, new ChipPortBit(              96,1,2) },
                { MxPort.Mx_FTR6, new ChipPortBit(              96,1,1) },
                { MxPort.Mx_FTR7, new ChipPortBit(              96,1,0) },
            },
            new Dictionary<MxPort, ChipPortBit>
            {
                { MxPort.BMx_0, new ChipPortBit(                39,0,3) },
                { MxPort.BMx_1, new ChipPortBit(                39,0,2) },
                { MxPort.BMx_2, new ChipPortBit(                39,0,1) },
                { MxPort.BMx_3, new ChipPortBit(                39,0,0) },

                { MxPort.BMx_FREE0, new ChipPortBit(            33,0,0) },
                { MxPort.BMx_FREE1, new ChipPortBit(            33,0,1) },
                { MxPort.BMx_FREE2, new ChipPortBit(            33,1,4) },
                { MxPort.BMx_FREE3, new ChipPortBit(            33,1,5) },
                { MxPort.BMx_FREE4, new ChipPortBit(            33,1,6) },
                { MxPort.BMx_FREE5, new ChipPortBit(            33,1,7) },

                { MxPort.Mx_FINDER0, new ChipPortBit(           32,0,7) },
                { MxPort.Mx_FINDER1, new ChipPortBit(           32,0,6) },
                { MxPort.Mx_FINDER2, new ChipPortBit(           32,0,5) },
                { MxPort.Mx_FINDER3, new ChipPortBit(           32,0,4) },
                { MxPort.Mx_FINDER4, new ChipPortBit(           32,0,3) },
                { MxPort.Mx_FINDER5, new ChipPortBit(           32,0,2) },
                { MxPort.Mx_FINDER6, new ChipPortBit(           32,0,1) },
                { MxPort.Mx_FINDER7, new ChipPortBit(           32,0,0) },

                { MxPort.Mx_FTR0, new ChipPortBit(              96,0,7) },
                { MxPort.Mx_FTR1, new ChipPortBit(              96,0,6) },
                { MxPort.Mx_FTR2, new ChipPortBit(              96,0,5) },
                { MxPort.Mx_FTR3, new ChipPortBit(              96,0,4) },
                { MxPort.Mx_FTR4, new ChipPortBit(              96,0,3) },
                { MxPort.Mx_FTR5, new ChipPortBit(              96,0,2) },
                { MxPort.Mx_FTR6, new ChipPortBit(              96,0,1) },
                { MxPort.Mx_FTR7, new ChipPortBit(              96,0,0) },
            },
            new Dictionary<MxPort, ChipPortBit>
            {
                { MxPort.BMx_0, new ChipPortBit(                39,1,4) },
                { MxPort.BMx_1, new ChipPortBit(                39,1,5) },
                { MxPort.BMx_2, new ChipPortBit(                39,1,6) },
                { MxPort.BMx_3, new ChipPortBit(                39,1,7) },

                { MxPort.BMx_FREE0, new ChipPortBit(            33,1,0) },
                { MxPort.BMx_FREE1, new ChipPortBit(            33,1,1) },
                { MxPort.BMx_FREE2, new ChipPortBit(            33,1,2) },
                { MxPort.BMx_FREE3, new ChipPortBit(            33,1,3) },
                { MxPort.BMx_FREE4, new ChipPortBit(            33,2,6) },
                { MxPort.BMx_FREE5, new ChipPortBit(            33,2,7) },

                { MxPort.Mx_FINDER0, new ChipPortBit(           32,2,0) },
                { MxPort.Mx_FINDER1, new ChipPortBit(           32,2,1) },
                { MxPort.Mx_FINDER2, new ChipPortBit(           32,2,2) },
                { MxPort.Mx_FINDER3, new ChipPortBit(           32,2,3) },
                { MxPort.Mx_FINDER4, new ChipPortBit(           32,2,4) },
                { MxPort.Mx_FINDER5, new ChipPortBit(           32,2,5) },
                { MxPort.Mx_FINDER6, new ChipPortBit(           32,2,6) },
                { MxPort.Mx_FINDER7, new ChipPortBit(           32,2,7) },

                { MxPort.Mx_FTR0, new ChipPortBit(              96,2,0) },
                { MxPort.Mx_FTR1, new ChipPortBit(              96,2,1) },
                { MxPort.Mx_FTR2, new ChipPortBit(              96,2,2) },
                { MxPort.Mx_FTR3, new ChipPortBit(              96,2,3) },
                { MxPort.Mx_FTR4, new ChipPortBit(              96,2,4) },
                { MxPort.Mx_FTR5, new ChipPortBit(              96,2,5) },
                { MxPort.Mx_FTR6, new ChipPortBit(              96,2,6) },
                { MxPort.Mx_FTR7, new ChipPortBit(              96,2,7) },
            },
            new Dictionary<MxPort, ChipPortBit>
            {
                { MxPort.BMx_0, new ChipPortBit(                39,1,0) },
                { MxPort.BMx_1, new ChipPortBit(                39,1,1) },
                { MxPort.BMx_2, new ChipPortBit(                39,1,2) },
                { MxPort.BMx_3, new ChipPortBit(                39,1,3) },

                { MxPort.BMx_FREE0, new ChipPortBit(            33,2,0) },
                { MxPort.BMx_FREE1, new ChipPortBit(            33,2,1) },
                { MxPort.BMx_FREE2, new ChipPortBit(            33,2,2) },
                { MxPort.BMx_FREE3, new ChipPortBit(            33,2,3) },
                { MxPort.BMx_FREE4, new ChipPortBit(            33,2,4) },
                { MxPort.BMx_FREE5, new ChipPortBit(            33,2,5) },

                { MxPort.Mx_FINDER0, new ChipPortBit(           32,4,7) },
                { MxPort.Mx_FINDER1, new ChipPortBit(           32,4,6) },
                { MxPort.Mx_FINDER2, new ChipPortBit(           32,4,5) },
                { MxPort.Mx_FINDER3, new ChipPortBit(           32,4,4) },
                { MxPort.Mx_FINDER4, new ChipPortBit(           32,4,3) },
                { MxPort.Mx_FINDER5, new ChipPortBit(           32,4,2) },
                { MxPort.Mx_FINDER6, new ChipPortBit(           32,4,1) },
                { MxPort.Mx_FINDER7, new ChipPortBit(           32,4,0) },

                { MxPort.Mx_FTR0, new ChipPortBit(              96,4,7) },
                { MxPort.Mx_FTR1, new ChipPortBit(              96,4,6) },
                { MxPort.Mx_FTR2, new ChipPortBit(              96,4,5) },
                { MxPort.Mx_FTR3, new ChipPortBit(              96,4,4) },
                { MxPort.Mx_FTR4, new ChipPortBit(              96,4,3) },
                { MxPort.Mx_FTR5, new ChipPortBit(              96,4,2) },
                { MxPort.Mx_FTR6, new ChipPortBit(              96,4,1) },
                { MxPort.Mx_FTR7, new ChipPortBit(              96,4,0) },
            },
            new Dictionary<MxPort, ChipPortBit>
            {
                { MxPort.BMx_0, new ChipPortBit(                39,2,4) },
                { MxPort.BMx_1, new ChipPortBit(                39,2,5) },
                { MxPort.BMx_2, new ChipPortBit(                39,2,6) },
                { MxPort.BMx_3, new ChipPortBit(                39,2,7) },

                { MxPort.BMx_FREE0, new ChipPortBit(            33,4,2) },
                { MxPort.BMx_FREE1, new ChipPortBit(            33,4,3) },
                { MxPort.BMx_FREE2, new ChipPortBit(            33,4,4) },
                { MxPort.BMx_FREE3, new ChipPortBit(            33,4,5) },
                { MxPort.BMx_FREE4, new ChipPortBit(            33,4,6) },
                { MxPort.BMx_FREE5, new ChipPortBit(            33,4,7) },

                { MxPort.Mx_FINDER0, new ChipPortBit(           32,3,7) },
                { MxPort.Mx_FINDER1, new ChipPortBit(           32,3,6) },
                { MxPort.Mx_FINDER2, new ChipPortBit(           32,3,5) },
                { MxPort.Mx_FINDER3, new ChipPortBit(           32,3,4) },
                { MxPort.Mx_FINDER4, new ChipPortBit(           32,3,3) },
                { MxPort.Mx_FINDER5, new ChipPortBit(           32,3,2) },
                { MxPort.Mx_FINDER6, new ChipPortBit(           32,3,1) },
                { MxPort.Mx_FINDER7, new ChipPortBit(           32,3,0) },

                { MxPort.Mx_FTR0, new ChipPortBit(              96,3,7) },
                { MxPort.Mx_FTR1, new ChipPortBit(              96,3,6) },
                { MxPort.Mx_FTR2, new ChipPortBit(              96,3,5) },
                { MxPort.Mx_FTR3, new ChipPortBit(              96,3,4) },
                { MxPort.Mx_FTR4, new ChipPortBit(              96,3,3) },
                { MxPort.Mx_FTR5, new ChipPortBit(              96,3,2) },
                { MxPort.Mx_FTR6, new ChipPortBit(              96,3,1) },
                { MxPort.Mx_FTR7, new ChipPortBit(              96,3,0) },
            },
            new Dictionary<MxPort, ChipPortBit>
            {
                { MxPort.BMx_0, new ChipPortBit(                39,2,0) },
                { MxPort.BMx_1, new ChipPortBit(                39,2,1) },
                { MxPort.BMx_2, new ChipPortBit(                39,2,2) },
                { MxPort.BMx_3, new ChipPortBit(                39,2,3) },

                { MxPort.BMx_FREE0, new ChipPortBit(            33,4,1) },
                { MxPort.BMx_FREE1, new ChipPortBit(            33,4,0) },
                { MxPort.BMx_FREE2, new ChipPortBit(            33,3,7) },
                { MxPort.BMx_FREE3, new ChipPortBit(            33,3,6) },
                { MxPort.BMx_FREE4, new ChipPortBit(            33,3,5) },
                { MxPort.BMx_FREE5, new ChipPortBit(            33,3,4) },

                { MxPort.Mx_FINDER0, new ChipPortBit(           39,3,7) },
                { MxPort.Mx_FINDER1, new ChipPortBit(           39,3,6) },
                { MxPort.Mx_FINDER2, new ChipPortBit(           39,3,5) },
                { MxPort.Mx_FINDER3, new ChipPortBit(           39,3,4) },
                { MxPort.Mx_FINDER4, new ChipPortBit(           39,3,3) },
                { MxPort.Mx_FINDER5, new ChipPortBit(           39,3,2) },
                { MxPort.Mx_FINDER6, new ChipPortBit(           39,3,1) },
                { MxPort.Mx_FINDER7, new ChipPortBit(           39,3,0) },

                { MxPort.Mx_FTR0, new ChipPortBit(              39,4,7) },
                { MxPort.Mx_FTR1, new ChipPortBit(              39,4,6) },
                { MxPort.Mx_FTR2, new ChipPortBit(              39,4,5) },
                { MxPort.Mx_FTR3, new ChipPortBit(              39,4,4) },
                { MxPort.Mx_FTR4, new ChipPortBit(              39,4,3) },
                { MxPort.Mx_FTR5, new ChipPortBit(              39,4,2) },
                { MxPort.Mx_FTR6, new ChipPortBit(              39,4,1) },
                { MxPort.Mx_FTR7, new ChipPortBit(              39,4,0) },
            },
        };

        /// <summary>
        /// Reference relays: channel _00n drives Mx_FTR(n-1), in order. The table is used both to
        /// turn a ChannelLB set into ports and, in GetActiveChannels, to turn line states back into
        /// channels.
        /// </summary>
        private static readonly Dictionary<ADQ_LB_UCM.ChannelLB, MxPort> RefRelaysMapping = new Dictionary<ADQ_LB_UCM.ChannelLB, MxPort>
        {
            {ADQ_LB_UCM.ChannelLB.C0, MxPort.Mx_FTR0 },
            {ADQ_LB_UCM.ChannelLB.C1, MxPort.Mx_FTR1 },
            {ADQ_LB_UCM.ChannelLB.C2, MxPort.Mx_FTR2 },
            {ADQ_LB_UCM.ChannelLB.C3, MxPort.Mx_FTR3 },
            {ADQ_LB_UCM.ChannelLB.C4, MxPort.Mx_FTR4 },
            {ADQ_LB_UCM.ChannelLB.C5, MxPort.Mx_FTR5 },
            {ADQ_LB_UCM.ChannelLB.C6, MxPort.Mx_FTR6 },
            {ADQ_LB_UCM.ChannelLB.C7, MxPort.Mx_FTR7 },
        };

        /// <summary>
        /// Load relays run in reverse inside each group of four: C0–C3 map to FINDER3 down to
        /// FINDER0, and C4–C7 map to FINDER7 down to FINDER4. The same FINDER lines carry the
        /// K2 and K6 resistor codes in GetBMxPortFromVLMResistorValue, so on a VLM position the
        /// load-relay state and the resistor setting share bits.
        /// </summary>
        private static readonly Dictionary<ADQ_LB_UCM.ChannelLB, MxPort> LoadRelaysMapping = new Dictionary<ADQ_LB_UCM.ChannelLB, MxPort>
        {
            {ADQ_LB_UCM.ChannelLB.C0, MxPort.Mx_FINDER3 },
            {ADQ_LB_UCM.ChannelLB.C1, MxPort.Mx_FINDER2 },
            {ADQ_LB_UCM.ChannelLB.C2, MxPort.Mx_FINDER1 },
            {ADQ_LB_UCM.ChannelLB.C3, MxPort.Mx_FINDER0 },
            {ADQ_LB_UCM.ChannelLB.C4, MxPort.Mx_FINDER7 },
            {ADQ_LB_UCM.ChannelLB.C5, MxPort.Mx_FINDER6 },
            {ADQ_LB_UCM.ChannelLB.C6, MxPort.Mx_FINDER5 },
            {ADQ_LB_UCM.ChannelLB.C7, MxPort.Mx_FINDER4 },
        };

        /// <summary>
        /// Builds the routes and chip objects, reads the factory signature, detects the module
        /// types and finally configures the expanders. The caller's path is stored only as clones,
        /// and a null path means a fresh I2CPath on i2CModule. During construction the bus lock is
        /// taken only by module detection.
        /// </summary>
        public ADQ_LB_BB(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }
            // This copy is what the temperature methods and setConfiguration enter.
            this.I2CPath = (I2CPath)i2CPath.Clone();

            // Only the first FactorySignature item is used; if data holds none, FactorySignature
            // keeps its default value. A null data list throws at the foreach.
            this.data = data;
            foreach (var d in data)
            {
                if (d.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((FactorySignature)d).Signature;
                    break;
                }
            }

            this.i2CModule = i2CModule;

            // pathCommon serves the EEPROM. path40BitChips is entered by GetBMPort and
            // SetBMPortInstructions for every expander access.
            this.pathCommon = (I2CPath)i2CPath.Clone();
            this.path40BitChips = (I2CPath)i2CPath.Clone();

            // Both the serial chip route and the INA route drop the last hop of the given path and
            // add one through the multiplexer at i2CAddressMuxer. They differ only in the second
            // argument: 2 for the serial chip, 4 for the INA chips.
            this.pathSerialNumberChip = (I2CPath)i2CPath.Clone();
            this.pathSerialNumberChip.RemoveLast();
            this.pathSerialNumberChip.InsertLast(i2CAddressMuxer, 2, 0);

            this.pathINAChips = (I2CPath)i2CPath.Clone();
            this.pathINAChips.RemoveLast();
            this.pathINAChips.InsertLast(i2CAddressMuxer, 4, 0);

            this.eeprom = new Eeprom(this.i2CModule, 0x50, this.pathCommon);

            this.boardTemperatureChip = new LM75A(i2CModule, 0x48);

            // The expanders and the LM75A are created without entering a route. setConfiguration
            // later enters I2CPath, a clone of the same path as path40BitChips.
            this.pca9698_1 = new PCA9698(i2CModule, 0x60);
            this.pca9698_2 = new PCA9698(i2CModule, 0x20);
            this.pca9698_3 = new PCA9698(i2CModule, 0x21);
            this.pca9698_4 = new PCA9698(i2CModule, 0x27);
            // Chips on the multiplexer routes are built with their route entered, so any bus
            // access their constructors make runs on that route.
            this.pathSerialNumberChip.Enter();
            this.ds28CM00_U13 = new DS28CM00(i2CModule, 0x50);
            this.pathSerialNumberChip.Leave();
            this.pathINAChips.Enter();
            this.ina226_U25_M0_Sense0 = new INA226(i2CModule, 0x43);
            this.ina226_U24_M0_Sense1 = new INA226(i2CModule, 0x42);
            this.ina226_U27_M1_Sense0 = new INA226(i2CModule, 0x45);
            this.ina226_U26_M1_Sense1 = new INA226(i2CModule, 0x44);
            this.ina226_U29_M2_Sense0 = new INA226(i2CModule, 0x47);
            this.ina226_U28_M2_Sense1 = new INA226(i2CModule, 0x46);
            this.ina226_U32_M3_Sense0 = new INA226(i2CModule, 0x49);
            this.ina226_U31_M3_Sense1 = new INA226(i2CModule, 0x48);
            this.ina226_U34_M4_Sense0 = new INA226(i2CModule, 0x4B);
            this.ina226_U33_M4_Sense1 = new INA226(i2CModule, 0x4A);
            this.ina226_U36_M5_Sense0 = new INA226(i2CModule, 0x4D);
            this.ina226_U35_M5_Sense1 = new INA226(i2CModule, 0x4E);
            this.ina226_U30_12V = new INA226(i2CModule, 0x4C);
            this.pathINAChips.Leave();


            // Detection runs once per position, right after that module object exists and before
            // setConfiguration touches the expanders. Each result stays in BMOccupancy.
            this.LB_BM_Rev2_Modules = new ADQ_LB_BM_Rev2_Module[6];
            for (uint i = 0; i < this.LB_BM_Rev2_Modules.Length; i++)
            {
                this.LB_BM_Rev2_Modules[i] = new ADQ_LB_BM_Rev2_Module(this.pathINAChips, i, this);
                this.CheckConnectedModules(i);
            }

            // Runs last and sets every line of all four expanders to output.
            this.setConfiguration();
        }

        /// <summary>
        /// Reads every line of the module and reports, as a ChannelLB set, the reference channels
        /// whose FTR bit is set. Example: FTR0 and FTR2 high give C0 | C2.
        /// </summary>
        public override void GetRefRelay(uint module, out ADQ_LB_UCM.ChannelLB channel)
        {
            try
            {
                this.i2CModule.Acquire();
                Dictionary<MxPort, bool> retVal = this.GetBMPort(module);
                // Lines not in RefRelaysMapping are ignored here.
                channel = this.GetActiveChannels(retVal, RefRelaysMapping);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Switches every channel in channel on or off together, with one read-modify-write per
        /// expander. Any relayValue other than On counts as off, and channels not in channel keep
        /// their state.
        /// </summary>
        public override void SetRefRelay(uint module, ADQ_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {
            try
            {
                this.i2CModule.Acquire();
                // A channel set with no mapped flags gives MxPort.None, which SetBMPort turns into
                // no writes at all.
                MxPort port = this.PortFromChannels(channel, RefRelaysMapping);
                this.SetBMPort(module, port, relayValue == GlobalEnums.RelayValue.On);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Sets reference relays from an array. relay_values[i] goes to the i-th port of
        /// RefRelaysMapping as enumerated, so with its entries listed C0 to C7, element 0
        /// drives Mx_FTR0. Fewer than eight values leave the remaining relays untouched. More than
        /// eight make ElementAt throw before anything is written, and a null array throws inside
        /// the try, so the lock is still released.
        /// </summary>
        public void SetRefRelay(uint module, bool[] relay_values)
        {
            try
            {
                this.i2CModule.Acquire();
                Dictionary<MxPort, bool> requestedValues = new Dictionary<MxPort, bool>();
                for (int i = 0; i < relay_values.Length; i++)
                {
                    requestedValues.Add(RefRelaysMapping.Values.ElementAt(i), relay_values[i]);
                }
                this.SetBMPort(module, requestedValues);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Same as GetRefRelay but over the FINDER lines; because the mapping is reversed, a high
        /// Mx_FINDER0 reports C3.
        /// </summary>
        public override void GetLoadRelay(uint module, out ADQ_LB_UCM.ChannelLB channel)
        {
            try
            {
                this.i2CModule.Acquire();
                Dictionary<MxPort, bool> retVal = this.GetBMPort(module);
                channel = this.GetActiveChannels(retVal, LoadRelaysMapping);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Load-relay counterpart of SetRefRelay. On a VLM position these FINDER lines also hold
        /// the K2 and K6 resistor codes, so switching them changes the resistor setting.
        /// </summary>
        public override void SetLoadRelay(uint module, ADQ_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {
            try
            {
                this.i2CModule.Acquire();
                MxPort port = this.PortFromChannels(channel, LoadRelaysMapping);
                this.SetBMPort(module, port, relayValue == GlobalEnums.RelayValue.On);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Element 0 goes to the first port of LoadRelaysMapping, Mx_FINDER3 for C0, and element
        /// 3 goes to Mx_FINDER0.
        /// </summary>
        public void SetLoadRelay(uint module, bool[] relay_values)
        {
            try
            {
                this.i2CModule.Acquire();
                Dictionary<MxPort, bool> requestedValues = new Dictionary<MxPort, bool>();
                for (int i = 0; i < relay_values.Length; i++)
                {
                    requestedValues.Add(LoadRelaysMapping.Values.ElementAt(i), relay_values[i]);
                }
                this.SetBMPort(module, requestedValues);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Locked wrapper around the module's own GetPhysicalID. A module index outside 0–5 throws
        /// after the lock is taken, and the finally block still releases it.
        /// </summary>
        public void GetPhysicalID(uint module, out double[] voltage, out double tolerance)
        {
            try
            {
                this.I2CModule.Acquire();
                this.LB_BM_Rev2_Modules[module].GetPhysicalID(out voltage, out tolerance);
            }
            finally
            {
                this.I2CModule.Release();
            }
        }

        /// <summary>
        /// Detects the modules fitted at one position again and overwrites both BMOccupancy entries
        /// for it. Like GetPhysicalID, it holds the bus lock for the exchange; the constructor calls it for
        /// positions 0–5.
        /// </summary>
        public void CheckConnectedModules(uint module)
        {
            double[] voltage;

            BMModuleType typeFirstLM;
            BMModuleType typeSecondLM;

            double tolerance;

            try
            {
                this.i2CModule.Acquire();
                this.LB_BM_Rev2_Modules[module].GetPhysicalID(out voltage, out tolerance);

                // Only the eight voltages decide the type; tolerance is not used.
                this.GetModuleTypeFromVoltage(voltage, out typeFirstLM, out typeSecondLM);

                BMOccupancy[module, 0] = typeFirstLM;
                BMOccupancy[module, 1] = typeSecondLM;
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Passes the current URef into the module's GetID; resistor and power are whatever that
        /// object returns.
        /// </summary>
        public void GetID(uint module, out double[] resistor, out double[] power)
        {
            try
            {
                this.I2CModule.Acquire();
                this.LB_BM_Rev2_Modules[module].GetID(this.URef, out resistor, out power);
            }
            finally
            {
                this.I2CModule.Release();
            }
        }

        /// <summary>
        /// The port map is built without bus access, so only the write happens under the lock. The
        /// codes for every channel flag in channel go out in one SetBMPort call, so each affected
        /// expander is rewritten at most once.
        /// </summary>
        public void SetVLMResistorValue(uint module, ChannelVLM channel, ResistorValue resistorValue)
        {
            Dictionary<MxPort, bool> requestedValues = this.GetBMxPortFromVLMResistorValue(channel, resistorValue);

            try
            {
                this.i2CModule.Acquire();
                this.SetBMPort(module, requestedValues);
            }
            finally
            {
                this.I2CModule.Release();
            }
        }

        /// <summary>
        /// Reads all 26 lines of the module once, then decodes each channel's four relay lines from
        /// that snapshot. A channel is decoded whether or not a VLM is fitted, and it gives None
        /// whenever its first relay line is low.
        /// </summary>
        public void GetVLMResistorValues(uint module, out ResistorValue resistorValueCh2, out ResistorValue resistorValueCh3, out ResistorValue resistorValueCh6, out ResistorValue resistorValueCh7)
        {
            Dictionary<MxPort, bool> portValues;
            try
            {
                this.i2CModule.Acquire();
                portValues = this.GetBMPort(module);
            }
            finally
            {
                this.i2CModule.Release();
            }

            // Each channel appears once in the list, so Add never meets a duplicate key, and all
            // four lookups below find their entry.
            Dictionary<ChannelVLM, ResistorValue> resistorValues = new Dictionary<ChannelVLM, ResistorValue>();
            List<ChannelVLM> channels = new List<ChannelVLM> { ChannelVLM.K2, ChannelVLM.K3, ChannelVLM.K6, ChannelVLM.K7 };
            foreach (var channel in channels)
            {
                try
                {
                    this.i2CModule.Acquire();
                    ResistorValue resistorValue = this.GetVLMResistorValueFromBMxPorts(channel, portValues);
                    resistorValues.Add(channel, resistorValue);
                }
                finally
                {
                    this.I2CModule.Release();
                }
            }

            resistorValueCh2 = resistorValues[ChannelVLM.K2];
            resistorValueCh3 = resistorValues[ChannelVLM.K3];
            resistorValueCh6 = resistorValues[ChannelVLM.K6];
            resistorValueCh7 = resistorValues[ChannelVLM.K7];
        }

        public void DebugSetMxPortsAtModule(uint module, MxPort port, bool value)
        {
            try
            {
                this.i2CModule.Acquire();
                this.SetBMPort(module, port, value);
            }
            finally
            {
                this.I2CModule.Release();
            }
        }

        /// <summary>
        /// Writes each of the 26 single bits with its own SetBMPort call, so every expander touched
        /// is read and rewritten once per bit rather than once overall. values[i] drives the line
        /// with flag bit i, in enum order from BMx_0 to Mx_FTR7.
        /// </summary>
        public void DebugSetAllMxPortsAtModule(uint module, bool[] values)
        {
            // Checked before the lock is taken. 26 is the number of single-bit MxPort values.
            if (values == null || values.Length != 26) throw new System.ArgumentException("DebugSetAllBMPortsAtModule: value array is not of size 26");

            try
            {
                this.i2CModule.Acquire();

                for (int i = 0; i < values.Length; i++)
                {
                    var value = values[i];
                    // i runs from 0 to 25, so 1 << i fits in an int and always matches one
                    // declared flag.
                    var port = (MxPort)(1 << i);
                    this.SetBMPort(module, port, value);
                }

            }
            finally
            {
                this.I2CModule.Release();
            }
        }

        /// <summary>
        /// All four expanders are read whatever the mask; the mask only decides which lines appear
        /// in dict. A combined flag in mask selects every line it contains.
        /// </summary>
        public void DebugGetMxPortsAtModule(uint module, out Dictionary<MxPort, bool> dict, MxPort mask = MxPort.ALL)
        {
            try
            {
                this.i2CModule.Acquire();
                dict = this.GetBMPort(module, mask);
            }
            finally
            {
                this.I2CModule.Release();
            }
        }

        /// <summary>
        /// Sets or clears BMx_FREE5 on the module; only that bit of its expander port changes.
        /// </summary>
        public void SupressFan(uint module, bool supressFans)
        {
            try
            {
                this.i2CModule.Acquire();
                this.SetBMPort(module, SUPRESS_FAN_PORT, supressFans);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Same as SupressFan, but on BMx_FREE4.
        /// </summary>
        public void BypassLM(uint module, bool bypassLM)
        {
            try
            {
                this.i2CModule.Acquire();
                this.SetBMPort(module, BYPASS_LM_PORT, bypassLM);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads just BMx_FREE5, so the returned dictionary holds that single key and the lookup
        /// after the lock is released cannot miss.
        /// </summary>
        public bool IsFanSupressed(uint module)
        {
            Dictionary<MxPort, bool> retVal;
            try
            {
                this.i2CModule.Acquire();
                retVal = this.GetBMPort(module, SUPRESS_FAN_PORT);
            }
            finally
            {
                this.i2CModule.Release();
            }
            return retVal[SUPRESS_FAN_PORT];
        }

        /// <summary>
        /// Same pattern as IsFanSupressed, but on BMx_FREE4.
        /// </summary>
        public bool IsLMByPassed(uint module)
        {
            Dictionary<MxPort, bool> retVal;
            try
            {
                this.i2CModule.Acquire();
                retVal = this.GetBMPort(module, BYPASS_LM_PORT);
            }
            finally
            {
                this.i2CModule.Release();
            }
            return retVal[BYPASS_LM_PORT];
        }


        public enum Fan { A, B }
        /// <summary>
        /// A shunt voltage above the threshold in GetFanStatus means PluggedAndOff. Any lower
        /// reading cannot tell a missing fan from a running one, so both share one value.
        /// </summary>
        public enum FanStatus : uint
        {
            NotPluggedOrRunning = 0,
            PluggedAndOff = 1,
        }
        /// <summary>
        /// Fan A reads the Sense0 INA226 of module 0, and fan B reads that of module 1. fanStatus
        /// starts as NotPluggedOrRunning and changes only when the reading exceeds the threshold.
        /// </summary>
        public void GetFanStatus(Fan fan, out FanStatus fanStatus)
        {
            fanStatus = FanStatus.NotPluggedOrRunning;

            try
            {
                this.i2CModule.Acquire();

                var extra_ina = fan == Fan.A ? this.ina226_U25_M0_Sense0 : this.ina226_U27_M1_Sense0;

                this.pathINAChips.Enter();
                extra_ina.GetShuntVoltageRegister(out short shuntVoltageRegister);
                this.pathINAChips.Leave();

                // The INA226 shunt register is signed and counts 2.5 µV per step, so this product
                // is in volts and the next line turns it into millivolts. Example: register 10800
                // gives 27 mV, above 26.85, so PluggedAndOff. Register 10740 gives exactly 26.85
                // mV, which is not greater, so the status stays NotPluggedOrRunning.
                double shuntVoltageRegisterDouble = shuntVoltageRegister * 2.5e-6;
                double fanVolatgeValue = shuntVoltageRegisterDouble * 1000;
                if (fanVolatgeValue > 26.85)
                {
                    fanStatus = FanStatus.PluggedAndOff;
                }
                else fanStatus = FanStatus.NotPluggedOrRunning;
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Same reading and scaling as GetFanStatus, returned in millivolts with no threshold;
        /// negative register values give negative millivolts.
        /// </summary>
        public double GetFanVoltage(Fan fan)
        {
            double fanVolatgeValue = 0;

            var extra_ina = fan == Fan.A ? this.ina226_U25_M0_Sense0 : this.ina226_U27_M1_Sense0;
            try
            {
                this.i2CModule.Acquire();
                this.pathINAChips.Enter();
                extra_ina.GetShuntVoltageRegister(out short shuntVoltageRegister);
                this.pathINAChips.Leave();

                double shuntVoltageRegisterDouble = shuntVoltageRegister * 2.5e-6;

                fanVolatgeValue = shuntVoltageRegisterDouble * 1000;

            }
            finally
            {
                this.i2CModule.Release();
            }
            return fanVolatgeValue;
        }

        /// <summary>
        /// 0x4C is the address of ina226_U30_12V, and pathINAChips is the route it was built on.
        /// </summary>
        public void GetReferenceVoltage(out double voltage)
        {
            this.GetReferenceVoltage(out voltage, 0x4C, this.pathINAChips);
        }

        /// <summary>
        /// Answers from BMOccupancy as last detected, with no bus access and no lock. firstVLM
        /// picks the half judged from voltages 0–3; otherwise the half judged from 4–7 is used.
        /// </summary>
        public bool VLMModuleConnected(uint module, bool firstVLM)
        {
            return BMOccupancy[module, firstVLM ? 0 : 1] == BMModuleType.VLM;
        }

        /// <summary>
        /// Reads the same table in the same way as VLMModuleConnected, testing for LM instead.
        /// </summary>
        public bool LMModuleConnected(uint module, bool firstLM)
        {
            return BMOccupancy[module, firstLM ? 0 : 1] == BMModuleType.LM;
        }

        public BMModuleType GetModuleType(uint module, bool firstLM)
        {
            return BMOccupancy[module, firstLM ? 0 : 1];
        }

        /// <summary>
        /// The read is wrapped in pathSerialNumberChip's Enter and Leave under the bus lock, since
        /// the DS28CM00 is reached only on that route.
        /// </summary>
        public void GetUniqueSerialNumber(out ulong serialNumber)
        {
            try
            {
                this.i2CModule.Acquire();
                this.pathSerialNumberChip.Enter();
                this.ds28CM00_U13.GetSerialNumber(out serialNumber);
                this.pathSerialNumberChip.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the resistor to None on every fitted VLM half: the first half owns channels K2 and
        /// K3, the second K6 and K7. Positions with an LM or nothing fitted are left alone. Each
        /// SetVLMResistorValue call takes and releases the lock itself, so no lock is held across
        /// the whole sweep.
        /// </summary>
        public void Reset()
        {
            for (uint module = 0; module < 6; module++)
            {
                if (this.VLMModuleConnected(module, true))
                {
                    SetVLMResistorValue(module, ChannelVLM.K2, ResistorValue.None);
                    SetVLMResistorValue(module, ChannelVLM.K3, ResistorValue.None);
                }

                if (this.VLMModuleConnected(module, false))
                {
                    SetVLMResistorValue(module, ChannelVLM.K6, ResistorValue.None);
                    SetVLMResistorValue(module, ChannelVLM.K7, ResistorValue.None);
                }
            }
        }

        /// <summary>
        /// All temperature methods follow one pattern: take the bus lock, enter the board's own
        /// I2CPath and call the LM75A.
        /// </summary>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.GetHysteresisTemperature(out hysteresisTemperature);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.GetOverTemperatureShutdown(out overTemperatureShutdown);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.GetPolarityOverTemperatureShutdown(out polarity);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void GetTemperature(out double temperature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.GetTemperature(out temperature);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.SetPolarityOverTemperatureShutdown(polarity);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// realHysteresisTemperature is whatever value the LM75A call reports back for the
        /// requested setting.
        /// </summary>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// realOverTemperatureShutdown is whatever value the LM75A call reports back for the
        /// requested setting.
        /// </summary>
        public void SetOverTemperatureShutdown(double desiredOverTemperatureShutdown, out double realOverTemperatureShutdown)
        {
            try
            {
                this.i2CModule.Acquire();
                this.I2CPath.Enter();
                this.boardTemperatureChip.SetOverTemperatureShutdown(desiredOverTemperatureShutdown, out realOverTemperatureShutdown);
                this.I2CPath.Leave();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the bus voltage of the module's two INA226 with pathINAChips entered, taking no
        /// lock of its own. Entries 0–3 all hold the Sense0 reading and entries 4–7 the Sense1
        /// reading.
        /// </summary>
        internal void GetPhysicalID(uint bmModuleIndex, out double[] voltage)
        {
            this.pathINAChips.Enter();

            this.GetINA(bmModuleIndex, out INA226 ina_C0_C3, out INA226 ina_C4_C7);

            ina_C0_C3.GetBusVoltageRegister(out short busVoltageRegisterFirst);

            ina_C4_C7.GetBusVoltageRegister(out short busVoltageRegisterSecond);

            voltage = new double[8];
            for (int i = 0; i < 4; i++)
            {
                // The INA226 bus register counts 1.25 mV per step, so register × 1.25 / 1000 gives
                // volts. Example: 240 gives 0.3 V and 400 gives 0.5 V.
                voltage[i] = busVoltageRegisterFirst * 1.25 / 1000;
                voltage[i + 4] = busVoltageRegisterSecond * 1.25 / 1000;
            }

            this.pathINAChips.Leave();
        }

        /// <summary>
        /// Classifies each half from its voltages. Any of the four readings at or above 0.425 V
        /// marks LM. A reading strictly between 0.225 and 0.425 V on entry 2 or 3 (6 or 7 for the
        /// second half) then marks VLM and overrides LM. Examples: 0.3 V gives VLM, 0.5 V gives LM,
        /// 0.2 V leaves None, and exactly 0.425 V counts as LM because the VLM range is open at the
        /// top. voltage needs at least eight entries.
        /// </summary>
        private void GetModuleTypeFromVoltage(double[] voltage, out BMModuleType typeFirst, out BMModuleType typeSecond)
        {
            double VLMVoltageMin = 0.225;
            double VLMVoltageMax = 0.425;
            double LMVoltageThreshold = 0.425;

            typeFirst = BMModuleType.None;
            typeSecond = BMModuleType.None;

            if (voltage[0] >= LMVoltageThreshold ||
                voltage[1] >= LMVoltageThreshold ||
                voltage[2] >= LMVoltageThreshold ||
                voltage[3] >= LMVoltageThreshold)
            {
                typeFirst = BMModuleType.LM;
            }

            if (voltage[4] >= LMVoltageThreshold ||
                voltage[5] >= LMVoltageThreshold ||
                voltage[6] >= LMVoltageThreshold ||
                voltage[7] >= LMVoltageThreshold)
            {
                typeSecond = BMModuleType.LM;
            }

            // Checked after the LM test, so VLM wins when the readings in one half match both
            // tests.
            if ((voltage[3] > VLMVoltageMin && voltage[3] < VLMVoltageMax) ||
                (voltage[2] > VLMVoltageMin && voltage[2] < VLMVoltageMax))
            {
                typeFirst = BMModuleType.VLM;
            }

            if ((voltage[7] > VLMVoltageMin && voltage[7] < VLMVoltageMax) ||
                (voltage[6] > VLMVoltageMin && voltage[6] < VLMVoltageMax))
            {
                typeSecond = BMModuleType.VLM;
            }
        }

        /// <summary>
        /// Position n gets its Sense0 chip as ina_C0_C3 and its Sense1 chip as ina_C4_C7; any index
        /// above 5 leaves both null.
        /// </summary>
        internal void GetINA(uint bmModuleIndex, out INA226 ina_C0_C3, out INA226 ina_C4_C7)
        {
            ina_C0_C3 = null;
            ina_C4_C7 = null;
            switch (bmModuleIndex)
            {
                case 0:
                    ina_C0_C3 = this.ina226_U25_M0_Sense0;
                    ina_C4_C7 = this.ina226_U24_M0_Sense1;
                    break;
                case 1:
                    ina_C0_C3 = this.ina226_U27_M1_Sense0;
                    ina_C4_C7 = this.ina226_U26_M1_Sense1;
                    break;
                case 2:
                    ina_C0_C3 = this.ina226_U29_M2_Sense0;
                    ina_C4_C7 = this.ina226_U28_M2_Sense1;
                    break;
                case 3:
                    ina_C0_C3 = this.ina226_U32_M3_Sense0;
                    ina_C4_C7 = this.ina226_U31_M3_Sense1;
                    break;
                case 4:
                    ina_C0_C3 = this.ina226_U34_M4_Sense0;
                    ina_C4_C7 = this.ina226_U33_M4_Sense1;
                    break;
                case 5:
                    ina_C0_C3 = this.ina226_U36_M5_Sense0;
                    ina_C4_C7 = this.ina226_U35_M5_Sense1;
                    break;
            }
        }

        /// <summary>
        /// Maps an address to its chip object and throws for any address other than the four
        /// expanders. SetBMPortInstructions calls it only with keys from chips_byPorts.
        /// </summary>
        internal void Get40BitChipByChipAdress(byte chipAdress, out PCA9698 fortyBitChip)
        {
            fortyBitChip = null;

            switch (chipAdress)
            {
                case 0x60:
                    fortyBitChip = this.pca9698_1;
                    break;
                case 0x20:
                    fortyBitChip = this.pca9698_2;
                    break;
                case 0x21:
                    fortyBitChip = this.pca9698_3;
                    break;
                case 0x27:
                    fortyBitChip = this.pca9698_4;
                    break;
                default:
                    throw new Exception("Unknown chip adress !");
            }
        }

        /// <summary>
        /// Gives the row of the 4×5 snapshot in GetBMPort. The order 0x60, 0x20, 0x21, 0x27 must
        /// match the order in which pca9698_1 to pca9698_4 are read there.
        /// </summary>
        internal int Get40BitIndexByChipAddress(byte chipAddress)
        {
            switch (chipAddress)
            {
                case 0x60:
                    return 0;
                case 0x20:
                    return 1;
                case 0x21:
                    return 2;
                case 0x27:
                    return 3;
                default:
                    throw new Exception("Unknown chip adress !");
            }
        }

        /// <summary>
        /// Turns a resistor choice into the four relay lines of every channel flag in channel.
        /// Enum.GetValues also yields None and All. None passes the subset test, and All passes
        /// only when channel holds all four flags, but neither has a case, so neither adds ports.
        /// Example: K2 | K6 with _6_Ohm gives eight entries, with Mx_FINDER3 and Mx_FINDER7 true as
        /// relay 0, and Mx_FINDER0 and Mx_FINDER4 true as relay 2.
        /// </summary>
        private Dictionary<MxPort, bool> GetBMxPortFromVLMResistorValue(ChannelVLM channel, ResistorValue resistorValue)
        {
            this.ResistorValueToRelayValuesArray(resistorValue, out bool[] relayValues);

            Dictionary<MxPort, bool> values = new Dictionary<MxPort, bool>();
            foreach (ChannelVLM chan in Enum.GetValues(typeof(ChannelVLM)))
            {
                // Skips flags that channel does not contain; for example, channel K3 skips K2, K6
                // and K7.
                if ((channel & chan) != chan) continue;

                switch (chan)
                {
                    // Relay index 0 is the enable line and indexes 1–3 are the code bits, as
                    // RelayValuesToResistorValue reads them. No two channels share a line, so Add
                    // never hits a duplicate key.
                    case ChannelVLM.K2:
                        values.Add(MxPort.Mx_FINDER3, relayValues[0]);
                        values.Add(MxPort.Mx_FINDER1, relayValues[1]);
                        values.Add(MxPort.Mx_FINDER0, relayValues[2]);
                        values.Add(MxPort.Mx_FINDER2, relayValues[3]);
                        break;
                    case ChannelVLM.K3:
                        values.Add(MxPort.BMx_FREE0, relayValues[0]);
                        values.Add(MxPort.BMx_FREE3, relayValues[1]);
                        values.Add(MxPort.BMx_1, relayValues[2]);
                        values.Add(MxPort.BMx_0, relayValues[3]);
                        break;
                    case ChannelVLM.K6:
                        values.Add(MxPort.Mx_FINDER7, relayValues[0]);
                        values.Add(MxPort.Mx_FINDER5, relayValues[1]);
                        values.Add(MxPort.Mx_FINDER4, relayValues[2]);
                        values.Add(MxPort.Mx_FINDER6, relayValues[3]);
                        break;
                    case ChannelVLM.K7:
                        values.Add(MxPort.BMx_FREE1, relayValues[0]);
                        values.Add(MxPort.BMx_FREE2, relayValues[1]);
                        values.Add(MxPort.BMx_3, relayValues[2]);
                        values.Add(MxPort.BMx_2, relayValues[3]);
                        break;
                }
            }

            return values;
        }

        /// <summary>
        /// Reverse of the mapping above: gathers a channel's four lines in the same relay order and
        /// decodes them. values must contain those lines, as GetBMPort with the default mask does.
        /// A channel outside K2, K3, K6 and K7 leaves all four false and decodes to None.
        /// </summary>
        private ResistorValue GetVLMResistorValueFromBMxPorts(ChannelVLM channel, Dictionary<MxPort, bool> values)
        {
            bool[] relayValues = new bool[4];

            switch (channel)
            {
                case ChannelVLM.K2:
                    {
                        relayValues[0] = values[MxPort.Mx_FINDER3];
                        relayValues[1] = values[MxPort.Mx_FINDER1];
                        relayValues[2] = values[MxPort.Mx_FINDER0];
                        relayValues[3] = values[MxPort.Mx_FINDER2];
                        break;
                    }
                case ChannelVLM.K3:
                    {
                        relayValues[0] = values[MxPort.BMx_FREE0];
                        relayValues[1] = values[MxPort.BMx_FREE3];
                        relayValues[2] = values[MxPort.BMx_1];
                        relayValues[3] = values[MxPort.BMx_0];
                        break;
                    }
                case ChannelVLM.K6:
                    {
                        relayValues[0] = values[MxPort.Mx_FINDER7];
                        relayValues[1] = values[MxPort.Mx_FINDER5];
                        relayValues[2] = values[MxPort.Mx_FINDER4];
                        relayValues[3] = values[MxPort.Mx_FINDER6];
                        break;
                    }
                case ChannelVLM.K7:
                    {
                        relayValues[0] = values[MxPort.BMx_FREE1];
                        relayValues[1] = values[MxPort.BMx_FREE2];
                        relayValues[2] = values[MxPort.BMx_3];
                        relayValues[3] = values[MxPort.BMx_2];
                        break;
                    }
            }

            this.RelayValuesToResistorValue(relayValues, out ResistorValue resistorValue);

            return resistorValue;
        }

        /// <summary>
        /// Relay 0 low means None, whatever the other relays show. Otherwise relays 1, 2 and 3 form
        /// a code with weights 1, 2 and 4, and the result is 8 minus that code. Examples: relays
        /// true, true, false, true give code 1 + 4 = 5 and 8 − 5 = 3 Ohm; all four true give 7 and
        /// 1 Ohm; relay 0 alone gives 8 Ohm.
        /// </summary>
        private void RelayValuesToResistorValue(bool[] relayValues, out ResistorValue resistorValue)
        {
            if (!relayValues[0])
            {
                resistorValue = ResistorValue.None;
            }
            else
            {
                byte actualRelay = 0x00;
                actualRelay = BitOperations.SetBit(actualRelay, 0, relayValues[1]);
                actualRelay = BitOperations.SetBit(actualRelay, 1, relayValues[2]);
                actualRelay = BitOperations.SetBit(actualRelay, 2, relayValues[3]);
                // A code of 0–7 keeps the result in 1–8, all of which are named ResistorValue
                // members.
                uint absoulteResistorValue = 0x08u - actualRelay;

                resistorValue = (ResistorValue)absoulteResistorValue;
            }
        }

        /// <summary>
        /// Inverse of RelayValuesToResistorValue. Relay 0 is on for every value except None, and
        /// relays 1–3 carry 8 minus the ohm value in binary; for example, 5 Ohm is code 3, so
        /// relays 1 and 2 are on. Values outside the enum match no case and give all four off, the
        /// same as None.
        /// </summary>
        private void ResistorValueToRelayValuesArray(ResistorValue resistorValue, out bool[] relayValues)
        {
            relayValues = new bool[4];

            switch (resistorValue)
            {
                case ResistorValue.None:
                    break;
                case ResistorValue._8_Ohm:
                    relayValues[0] = true;
                    break;
                case ResistorValue._7_Ohm:
                    relayValues[0] = true;
                    relayValues[1] = true;
                    break;
                case ResistorValue._6_Ohm:
                    relayValues[0] = true;
                    relayValues[2] = true;
                    break;
                case ResistorValue._5_Ohm:
                    relayValues[0] = true;
                    relayValues[1] = true;
                    relayValues[2] = true;
                    break;
                case ResistorValue._4_Ohm:
                    relayValues[0] = true;
                    relayValues[3] = true;
                    break;
                case ResistorValue._3_Ohm:
                    relayValues[0] = true;
                    relayValues[1] = true;
                    relayValues[3] = true;
                    break;
                case ResistorValue._2_Ohm:
                    relayValues[0] = true;
                    relayValues[2] = true;
                    relayValues[3] = true;
                    break;
                case ResistorValue._1_Ohm:
                    relayValues[0] = true;
                    relayValues[1] = true;
                    relayValues[2] = true;
                    relayValues[3] = true;
                    break;
            }
        }

        /// <summary>
        /// Single-line form of the dictionary overload. port may be a combined flag, which sets
        /// every line in it to value.
        /// </summary>
        private void SetBMPort(uint module, MxPort port, bool value)
        {
            this.SetBMPort(module, new Dictionary<MxPort, bool> { { port, value } });
        }

        /// <summary>
        /// Splits each requested flag into its single bits, looks each bit up in the module's
        /// wiring row and queues the location and value under the owning expander. Each expander is
        /// therefore read and written at most once per call. A key of None queues nothing.
        /// </summary>
        private void SetBMPort(uint module, Dictionary<MxPort, bool> values)
        {
            var bmToChipMapping = this.BMxPortsDict[module];

            // These four keys cover every chip number in BMxPortsDict (96, 32, 33, 39 in decimal),
            // so the Add below always finds its list.
            var chips_byPorts = new Dictionary<byte, List<Tuple<ChipPortBit, bool>>>()
            {
                { 0x60, new List<Tuple<ChipPortBit, bool>>() },
                { 0x20, new List<Tuple<ChipPortBit, bool>>() },
                { 0x21, new List<Tuple<ChipPortBit, bool>>() },
                { 0x27, new List<Tuple<ChipPortBit, bool>>() },
            };

            foreach (var port in values)
            {
                // Walks bits 0–25 by shifting. The long cast keeps the shift in MxPort's
                // underlying type, and the loop stops once the bit passes Mx_FTR7.
                for (MxPort bit = MxPort.BMx_0; bit <= MxPort.Mx_FTR7; bit = (MxPort)((long)bit << 1))
                {
                    if ((port.Key & bit) != bit) continue;

                    var chipPortBit = bmToChipMapping[bit];
                    var chipPortValue = new Tuple<ChipPortBit, bool>(chipPortBit, port.Value);
                    chips_byPorts[chipPortBit.chipAddress].Add(chipPortValue);
                }
            }

            this.SetBMPortInstructions(chips_byPorts);

        }

        /// <summary>
        /// For each expander with queued bits, reads its five ports, sets or clears the queued bits
        /// in a copy and writes back only the ports whose byte changed. Lines that were not named
        /// keep their current state. If one location is queued twice, the later entry in the list
        /// wins.
        /// </summary>
        private void SetBMPortInstructions(Dictionary<byte, List<Tuple<ChipPortBit, bool>>> instructions)
        {
            this.path40BitChips.Enter();
            foreach (var chip in instructions)
            {
                // Expanders with nothing queued are neither read nor written.
                if (chip.Value.Count <= 0) continue;
                this.Get40BitChipByChipAdress(chip.Key, out PCA9698 fortyBitChip);

                fortyBitChip.GetPorts(out byte p0, out byte p1, out byte p2, out byte p3, out byte p4);

                byte[] ports = new byte[] { p0, p1, p2, p3, p4 };
                // A separate copy keeps the bytes as read, for the change check below.
                byte[] portsToWrite = new byte[] { p0, p1, p2, p3, p4 };
                foreach (var item in chip.Value)
                {
                    var chipPortBit = item.Item1;
                    var value = item.Item2;
                    portsToWrite[chipPortBit.port] = BitOperations.SetBit(portsToWrite[chipPortBit.port], chipPortBit.bit, value);
                }

                // Only changed ports are written, so a request that matches the current state
                // causes no write.
                for (uint i = 0; i < portsToWrite.Length; i++)
                {
                    if (portsToWrite[i] == ports[i]) continue;
                    fortyBitChip.SetPort(i, portsToWrite[i]);
                }
            }
            this.path40BitChips.Leave();
        }

        /// <summary>
        /// Reads all five ports of all four expanders into a 4×5 snapshot, then extracts the bits
        /// of the given module position that are in mask. The result has one entry per single bit
        /// in mask: 26 for ALL, none for None.
        /// </summary>
        private Dictionary<MxPort, bool> GetBMPort(uint module, MxPort mask = MxPort.ALL)
        {
            this.path40BitChips.Enter();
            Dictionary<MxPort, bool> retVal = new Dictionary<MxPort, bool>();

            byte[,] fourtyBitChipPortVal = new byte[4, 5];
            this.pca9698_1.GetPorts(out fourtyBitChipPortVal[0, 0],
                                    out fourtyBitChipPortVal[0, 1],
                                    out fourtyBitChipPortVal[0, 2],
                                    out fourtyBitChipPortVal[0, 3],
                                    out fourtyBitChipPortVal[0, 4]);

            this.pca9698_2.GetPorts(out fourtyBitChipPortVal[1, 0],
                                    out fourtyBitChipPortVal[1, 1],
                                    out fourtyBitChipPortVal[1, 2],
                                    out fourtyBitChipPortVal[1, 3],
                                    out fourtyBitChipPortVal[1, 4]);

            this.pca9698_3.GetPorts(out fourtyBitChipPortVal[2, 0],
                                    out fourtyBitChipPortVal[2, 1],
                                    out fourtyBitChipPortVal[2, 2],
                                    out fourtyBitChipPortVal[2, 3],
                                    out fourtyBitChipPortVal[2, 4]);

            this.pca9698_4.GetPorts(out fourtyBitChipPortVal[3, 0],
                                    out fourtyBitChipPortVal[3, 1],
                                    out fourtyBitChipPortVal[3, 2],
                                    out fourtyBitChipPortVal[3, 3],
                                    out fourtyBitChipPortVal[3, 4]);

            var bmToChipMapping = this.BMxPortsDict[module];
            for (MxPort bit = MxPort.BMx_0; bit <= MxPort.Mx_FTR7; bit = (MxPort)((long)bit << 1))
            {
                // Bits outside the mask are skipped, so they never appear as keys in the result.
                if (!mask.HasFlag(bit)) continue;

                var chipPortBit = bmToChipMapping[bit];
                // chipAddress picks the snapshot row, port picks the column, and bit picks the
                // position within that byte.
                bool bitValue = BitOperations.GetBit(fourtyBitChipPortVal[this.Get40BitIndexByChipAddress(chipPortBit.chipAddress), chipPortBit.port], chipPortBit.bit);
                retVal.Add(bit, bitValue);
            }

            this.path40BitChips.Leave();

            return retVal;
        }

        /// <summary>
        /// ORs together the channels whose mapped line reads true. Lines missing from values are
        /// skipped, so a masked read that lacks them reports those channels as off.
        /// </summary>
        private ADQ_LB_UCM.ChannelLB GetActiveChannels(Dictionary<MxPort, bool> values, Dictionary<ADQ_LB_UCM.ChannelLB, MxPort> mapping)
        {
            ADQ_LB_UCM.ChannelLB ret = ADQ_LB_UCM.ChannelLB.None;
            foreach (var pair in mapping)
            {
                bool value;
                if (!values.TryGetValue(pair.Value, out value)) continue;
                if (value)
                {
                    ret |= pair.Key;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the combined MxPort for every channel contained in channel, so SetBMPort switches
        /// all their lines together.
        /// </summary>
        private MxPort PortFromChannels(ADQ_LB_UCM.ChannelLB channel, Dictionary<ADQ_LB_UCM.ChannelLB, MxPort> mapping)
        {
            MxPort ret = MxPort.None;

            foreach (var pair in mapping)
            {
                if (channel.HasFlag(pair.Key))
                    ret |= pair.Value;
            }
            return ret;
        }

        /// <summary>
        /// Gives every port of all four expanders the Source output structure, then the output
        /// direction, on the board's own path. It is called once, at the end of the constructor,
        /// without the bus lock.
        /// </summary>
        private void setConfiguration()
        {
            this.I2CPath.Enter();

            this.pca9698_1.SetOutStructureConfig(PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source);

            this.pca9698_2.SetOutStructureConfig(PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source);

            this.pca9698_3.SetOutStructureConfig(PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source);

            this.pca9698_4.SetOutStructureConfig(PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source,
                                                 PCA9698.OutStructureConfig.Source);
            // output ports
            this.pca9698_1.SetOutConfig(PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output);

            this.pca9698_2.SetOutConfig(PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output);

            this.pca9698_3.SetOutConfig(PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output);

            this.pca9698_4.SetOutConfig(PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output,
                                       PCA9698.OutConfig.Output);

            this.I2CPath.Leave();
        }

    }
}
