/*
 * Controls a load-box base board that sits behind an I2C multiplexer. Four PCA9698 40-bit
 * expanders switch the reference, load, resistor and fan-suppression lines. Thirteen INA226
 * monitors read the modules' bus voltages, the fan shunt voltage and the U30_12V rail. A DS28CM00,
 * an EEPROM and an LM75A give the serial number, stored data and board temperature. The
 * constructor derives per-group paths from the caller's path, builds the chips and six module
 * objects, and configures every expander as outputs. Chip traffic is bracketed by Acquire/Release
 * of the I2C module and Enter/Leave of the group's path, and relay calls map a module index,
 * channel and relay to an expander, port and bit.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.DS28CM00;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Board object derived from LoadBox_I2CDevice. Its relay overrides take a module index from 0
    /// to 5 and pass the work to the internal port methods. The six GALLETEC_LB_BM_Rev2_Module
    /// objects it creates receive this instance in their constructor.
    /// </summary>
    public class GALLETEC_LB_BB : LoadBox_I2CDevice
    {
        /// <summary>
        /// Expander at 0b_0110_0000. Its five ports carry the reference-side relay bits for modules
        /// 0 to 4, as assigned in getPortsToModule.
        /// </summary>
        private PCA9698 pca9698_1;
        /// <summary>
        /// Expander at 0b_0010_0000. Ports one, zero, two, four and three carry the load-side bits
        /// of modules 0, 1, 2, 3 and 4. It also carries the K2 and K6 resistor relays of modules 0
        /// to 4 listed in dicResistorRelayPorts.
        /// </summary>
        private PCA9698 pca9698_2;
        /// <summary>
        /// Expander at 0b_0010_0001. It holds the fan-suppression bits from FAN_PORT_AND_BIT and
        /// part of the K3/K7 resistor relays.
        /// </summary>
        private PCA9698 pca9698_3;
        /// <summary>
        /// Expander at 0b_0010_0111. Port four holds module 5's reference bits and port three its
        /// load bits. Other bits on its ports carry resistor relays for several modules.
        /// </summary>
        private PCA9698 pca9698_4;

        /// <summary>
        /// Monitors come in one pair per module. GetINA returns Sense0 for voltage slots 0 to 3 and
        /// Sense1 for slots 4 to 7. The Sense0 monitors of modules 0 and 1 also serve fan A and fan
        /// B in GetFanStatus.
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
        /// Its address, 0b_0100_1100, is the one GetReferenceVoltage passes in together with
        /// pathINAChips.
        /// </summary>
        private INA226 ina226_U30_12V;

        /// <summary>
        /// Shares address 0b_0101_0000 with the EEPROM. It is reached only with
        /// pathSerialNumberChip entered, which selects a different multiplexer route.
        /// </summary>
        private DS28CM00 ds28CM00_U13;

        /// <summary>
        /// Created at 0b_0101_0000 with pathCommon.
        /// </summary>
        private Eeprom eeprom;
        /// <summary>
        /// Read with the base I2CPath entered. ina226_U31_M3_Sense1 uses the same address
        /// 0b_0100_1000, but only behind pathINAChips.
        /// </summary>
        private LM75A boardTemperatureChip;

        /// <summary>
        /// Clone of the constructor path, given to the EEPROM.
        /// </summary>
        private I2CPath pathCommon;
        /// <summary>
        /// Constructor path with its last hop replaced by the board multiplexer, called with
        /// arguments 2 and 0.
        /// </summary>
        private I2CPath pathSerialNumberChip;
        /// <summary>
        /// Built like pathSerialNumberChip but with multiplexer argument 4. Every INA226 access in
        /// this class enters it.
        /// </summary>
        private I2CPath pathINAChips;
        /// <summary>
        /// Unchanged clone of the constructor path, entered around every expander read and write.
        /// </summary>
        private I2CPath path40BitChips;

        /// <summary>
        /// Six module objects indexed 0 to 5. The wrapper methods index the array directly, so a
        /// module of 6 or more throws IndexOutOfRangeException.
        /// </summary>
        private GALLETEC_LB_BM_Rev2_Module[] LB_BM_Rev2_Modules;

        /// <summary>
        /// Reference voltage handed to each module's GetID. It defaults to 12.0 and is read at
        /// every GetID call, so a change takes effect on the next call.
        /// </summary>
        public double URef { get; set; } = 12.0;

        /// <summary>
        /// Names one expander port for the relay methods. Chip2PortTwo has the value 0, the same as
        /// Chip1PortZero, so no switch can hold both labels. In the load-side switches the
        /// Chip1PortZero label therefore selects chip 2 port two, and getPortsToModule returns that
        /// value as module 2's load port.
        /// </summary>
        public enum GALLETEC_LB_BB_Port : uint
        {
            [Description("Port zero of chip 1")]
            Chip1PortZero = 0,
            [Description("Port one of chip 1")]
            Chip1PortOne = 1,
            [Description("Port two of chip 1")]
            Chip1PortTwo = 2,
            [Description("Port three of chip 1")]
            Chip1PortThree = 3,
            [Description("Port four of chip 1")]
            Chip1PortFour = 4,
            [Description("Port zero of chip 2")]
            Chip2PortZero = 5,
            [Description("Port one of chip 2")]
            Chip2PortOne = 6,
            [Description("Port two of chip 2")]
            Chip2PortTwo = 0,
            [Description("Port three of chip 2")]
            Chip2PortThree = 7,
            [Description("Port four of chip 2")]
            Chip2PortFour = 8,
            /// <summary>
            /// Chip 4 ports belong to module 5: port three is its load port and port four its
            /// reference port.
            /// </summary>
            [Description("Port three of chip 4")]
            Chip4PortThree = 9,
            [Description("Port four of chip 4")]
            Chip4PortFour = 10
        }

        /// <summary>
        /// One bit per VLM channel (bits 2, 3, 6 and 7), so values can be OR-combined. All is the
        /// union 0b_1100_1100, and GetListOfChannels splits a combination back into single
        /// channels.
        /// </summary>
        public enum ChannelVLM : byte
        {
            [Description("None")]
            None = 0,
            [Description("K2")]
            K2 = 0b_0000_0100,
            [Description("K3")]
            K3 = 0b_0000_1000,
            [Description("K6")]
            K6 = 0b_0100_0000,
            [Description("K7")]
            K7 = 0b_1000_0000,
            [Description("All")]
            All = 0b_1100_1100
        }

        /// <summary>
        /// Chooses the INA226 that GetFanStatus reads: A uses module 0's Sense0 monitor and B uses
        /// module 1's Sense0.
        /// </summary>
        public enum Fan
        {
            A = 0,
            B = 1
        }

        /// <summary>
        /// Result of GetFanStatus, chosen from the shunt voltage thresholds there.
        /// </summary>
        public enum FanStatus : uint
        {
            NotPlugged = 0,
            Plugged = 1,
            On = 2
        }

        /// <summary>
        /// Port and bit of one fan-suppression line on pca9698_3.
        /// </summary>
        public struct PortAndBit
        {
            public uint port;
            public uint bit;
        }

        /// <summary>
        /// The numeric value equals the ohm count, or 0 for None. RelayValuesToResistorValue relies
        /// on this when it casts 8 minus the relay code straight to this enum.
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
            _8_Ohm = 8
        }

        /// <summary>
        /// Builds the board on cloned paths, creates every chip object, then configures the
        /// expanders. With a null i2CPath a new path is built from i2CModule, so all derived paths
        /// start at the module itself. If setConfiguration throws, the finally block still releases
        /// the I2C module and the exception leaves the constructor.
        /// </summary>
        public GALLETEC_LB_BB(Interface_I2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }

            // This clone becomes the board's I2CPath, which the temperature methods and
            // setConfiguration enter.
            I2CPath = (I2CPath)i2CPath.Clone();
            this.data = data;

            // Takes the signature from the first FactorySignature item and stops there. If no such
            // item exists, FactorySignature is not assigned here. A null data list throws at the
            // foreach, and a matching item that is not a FactorySignature instance throws
            // InvalidCastException at the cast.
            foreach (ItemHeader x in this.data)
            {
                if (x.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)(object)x).Signature;
                    break;
                }
            }

            //Componenets
            this.i2CModule = i2CModule;
            // pathCommon and path40BitChips keep the supplied path unchanged.
            pathCommon = (I2CPath)i2CPath.Clone();
            path40BitChips = (I2CPath)i2CPath.Clone();
            pathSerialNumberChip = (I2CPath)i2CPath.Clone();
            pathSerialNumberChip.RemoveLast();
            pathSerialNumberChip.InsertLast(i2CAddressMuxer, 2, 0);

            pathINAChips = (I2CPath)i2CPath.Clone();
            pathINAChips.RemoveLast();
            pathINAChips.InsertLast(i2CAddressMuxer, 4, 0);

            eeprom = new Eeprom(this.i2CModule, 0b_0101_0000, pathCommon);


            // Created without entering any path; every temperature method enters I2CPath around
            // its call instead.
            boardTemperatureChip = new LM75A(i2CModule, 0b_0100_1000);

            //40-Bit chips
            pca9698_1 = new PCA9698(i2CModule, 0b_0110_0000);
            // These addresses must match the cases in Get40BitChipByChipAdress and the chipAdress
            // values in dicResistorRelayPorts, or the resistor methods throw.
            pca9698_2 = new PCA9698(i2CModule, 0b_0010_0000);
            pca9698_3 = new PCA9698(i2CModule, 0b_0010_0001);
            pca9698_4 = new PCA9698(i2CModule, 0b_0010_0111);

            // Construction is bracketed by Enter and Leave of the chip's own path, in the same way
            // as each later access to it.
            pathSerialNumberChip.Enter();
            ds28CM00_U13 = new DS28CM00(i2CModule, 0b_0101_0000);
            pathSerialNumberChip.Leave();

            pathINAChips.Enter();
            //INA chips
            ina226_U25_M0_Sense0 = new INA226(i2CModule, 0b_0100_0011);
            // For modules 0 to 4, Sense0 has the odd address and Sense1 the even one below it;
            // module 2, for example, uses 0b_0100_0111 and 0b_0100_0110. Module 5 uses
            // 0b_0100_1101 and 0b_0100_1110.
            ina226_U24_M0_Sense1 = new INA226(i2CModule, 0b_0100_0010);

            ina226_U27_M1_Sense0 = new INA226(i2CModule, 0b_0100_0101);
            ina226_U26_M1_Sense1 = new INA226(i2CModule, 0b_0100_0100);

            ina226_U29_M2_Sense0 = new INA226(i2CModule, 0b_0100_0111);
            ina226_U28_M2_Sense1 = new INA226(i2CModule, 0b_0100_0110);

            ina226_U32_M3_Sense0 = new INA226(i2CModule, 0b_0100_1001);
            ina226_U31_M3_Sense1 = new INA226(i2CModule, 0b_0100_1000);

            ina226_U34_M4_Sense0 = new INA226(i2CModule, 0b_0100_1011);
            ina226_U33_M4_Sense1 = new INA226(i2CModule, 0b_0100_1010);

            ina226_U36_M5_Sense0 = new INA226(i2CModule, 0b_0100_1101);
            ina226_U35_M5_Sense1 = new INA226(i2CModule, 0b_0100_1110);

            ina226_U30_12V = new INA226(i2CModule, 0b_0100_1100);
            pathINAChips.Leave();

            //Components
            LB_BM_Rev2_Modules = new GALLETEC_LB_BM_Rev2_Module[6];

            // Each module object receives pathINAChips, its index and this board. The bound of 5
            // fixes six modules, matching the array size, FAN_PORT_AND_BIT and the dictionary
            // keys.
            pathINAChips.Enter();
            for (uint module = 0; module <= 5; module++)
            {
                LB_BM_Rev2_Modules[module] = new GALLETEC_LB_BM_Rev2_Module(pathINAChips, module, this);
            }
            pathINAChips.Leave();

            // setConfiguration writes to all four expanders, so the I2C module is held for its
            // whole run and released in finally.
            try
            {
                i2CModule.Acquire();
                setConfiguration();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Resistor relay wiring for modules 0 to 5 and VLM channels 2, 3, 6 and 7, with four
        /// relays each (96 entries). Relay 0 is the enable relay and relays 1 to 3 hold the
        /// three-bit code decoded in RelayValuesToResistorValue. The indexer throws
        /// KeyNotFoundException for any key not listed, such as module 6. Every chipAdress must be
        /// one that Get40BitChipByChipAdress knows.
        /// </summary>
        private Dictionary<string, ChipPortBit> dicResistorRelayPorts = new Dictionary<string, ChipPortBit>
        {
            //ModuleIndex#Channel#RelayIndex
            //Module 0
            {"0#2#0", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=4} },
            {"0#2#1", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=6} },
            {"0#2#2", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=7} },
            {"0#2#3", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=5} },

            {"0#3#0", new ChipPortBit{chipAdress=0b_0010_0001, port=0, bit=2} },
            {"0#3#1", new ChipPortBit{chipAdress=0b_0010_0001, port=0, bit=5} },
            {"0#3#2", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=6} },
            {"0#3#3", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=7} },

            {"0#6#0", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=0} },
            {"0#6#1", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=2} },
            {"0#6#2", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=3} },
            {"0#6#3", new ChipPortBit{chipAdress=0b_0010_0000, port=1, bit=1} },

            {"0#7#0", new ChipPortBit{chipAdress=0b_0010_0001, port=0, bit=3} },
            {"0#7#1", new ChipPortBit{chipAdress=0b_0010_0001, port=0, bit=4} },
            {"0#7#2", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=4} },
            {"0#7#3", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=5} },

            //Module 1
            {"1#2#0", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=4} },
            {"1#2#1", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=6} },
            {"1#2#2", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=7} },
            {"1#2#3", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=5} },

            {"1#3#0", new ChipPortBit{chipAdress=0b_0010_0001, port=0, bit=0} },
            {"1#3#1", new ChipPortBit{chipAdress=0b_0010_0001, port=1, bit=5} },
            {"1#3#2", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=2} },
            {"1#3#3", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=3} },

            {"1#6#0", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=0} },
            {"1#6#1", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=2} },
            {"1#6#2", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=3} },
            {"1#6#3", new ChipPortBit{chipAdress=0b_0010_0000, port=0, bit=1} },

            {"1#7#0", new ChipPortBit{chipAdress=0b_0010_0001, port=0, bit=1} },
            {"1#7#1", new ChipPortBit{chipAdress=0b_0010_0001, port=1, bit=4} },
            {"1#7#2", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=0} },
            {"1#7#3", new ChipPortBit{chipAdress=0b_0010_0111, port=0, bit=1} },

            //Module 2
            {"2#2#0", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=3} },
            {"2#2#1", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=1} },
            {"2#2#2", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=0} },
            {"2#2#3", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=2} },

            {"2#3#0", new ChipPortBit{chipAdress=0b_0010_0001, port=1, bit=0} },
            {"2#3#1", new ChipPortBit{chipAdress=0b_0010_0001, port=1, bit=3} },
            {"2#3#2", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=5} },
            {"2#3#3", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=4} },

            {"2#6#0", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=7} },
            {"2#6#1", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=5} },
            {"2#6#2", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=4} },
            {"2#6#3", new ChipPortBit{chipAdress=0b_0010_0000, port=2, bit=6} },

            {"2#7#0", new ChipPortBit{chipAdress=0b_0010_0001, port=1, bit=1} },
            {"2#7#1", new ChipPortBit{chipAdress=0b_0010_0001, port=1, bit=2} },
            {"2#7#2", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=7} },
            {"2#7#3", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=6} },

            //Module 3
            {"3#2#0", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=4} },
            {"3#2#1", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=6} },
            {"3#2#2", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=7} },
            {"3#2#3", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=5} },

            {"3#3#0", new ChipPortBit{chipAdress=0b_0010_0001, port=2, bit=0} },
            {"3#3#1", new ChipPortBit{chipAdress=0b_0010_0001, port=2, bit=3} },
            {"3#3#2", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=1} },
            {"3#3#3", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=0} },

            {"3#6#0", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=0} },
            {"3#6#1", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=2} },
            {"3#6#2", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=3} },
            {"3#6#3", new ChipPortBit{chipAdress=0b_0010_0000, port=4, bit=1} },

            {"3#7#0", new ChipPortBit{chipAdress=0b_0010_0001, port=2, bit=1} },
            {"3#7#1", new ChipPortBit{chipAdress=0b_0010_0001, port=2, bit=2} },
            {"3#7#2", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=3} },
            {"3#7#3", new ChipPortBit{chipAdress=0b_0010_0111, port=1, bit=2} },

            //Module 4
            {"4#2#0", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=4} },
            {"4#2#1", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=6} },
            {"4#2#2", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=7} },
            {"4#2#3", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=5} },

            {"4#3#0", new ChipPortBit{chipAdress=0b_0010_0001, port=4, bit=2} },
            {"4#3#1", new ChipPortBit{chipAdress=0b_0010_0001, port=4, bit=5} },
            {"4#3#2", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=5} },
            {"4#3#3", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=4} },

            {"4#6#0", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=0} },
            {"4#6#1", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=2} },
            {"4#6#2", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=3} },
            {"4#6#3", new ChipPortBit{chipAdress=0b_0010_0000, port=3, bit=1} },

            {"4#7#0", new ChipPortBit{chipAdress=0b_0010_0001, port=4, bit=3} },
            {"4#7#1", new ChipPortBit{chipAdress=0b_0010_0001, port=4, bit=4} },
            {"4#7#2", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=7} },
            {"4#7#3", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=6} },


            //Module 5
            {"5#2#0", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=4} },
            {"5#2#1", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=6} },
            {"5#2#2", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=7} },
            {"5#2#3", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=5} },

            {"5#3#0", new ChipPortBit{chipAdress=0b_0010_0001, port=4, bit=1} },
            {"5#3#1", new ChipPortBit{chipAdress=0b_0010_0001, port=3, bit=6} },
            {"5#3#2", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=1} },
            {"5#3#3", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=0} },

            {"5#6#0", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=0} },
            {"5#6#1", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=2} },
            {"5#6#2", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=3} },
            {"5#6#3", new ChipPortBit{chipAdress=0b_0010_0111, port=3, bit=1} },

            {"5#7#0", new ChipPortBit{chipAdress=0b_0010_0001, port=4, bit=0} },
            {"5#7#1", new ChipPortBit{chipAdress=0b_0010_0001, port=3, bit=7} },
            {"5#7#2", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=3} },
            {"5#7#3", new ChipPortBit{chipAdress=0b_0010_0111, port=2, bit=2} }
        };

        /// <summary>
        /// Location of one relay: the expander address plus the port and bit on it.
        /// </summary>
        private struct ChipPortBit
        {
            public byte chipAdress;
            public uint port;
            public uint bit;
        }

        /// <summary>
        /// Fan-suppression line of each module 0 to 5 on pca9698_3, indexed by module. A set bit
        /// means suppressed, as read by isFanSupressed.
        /// </summary>
        private PortAndBit[] FAN_PORT_AND_BIT = new PortAndBit[]
        {
            new PortAndBit{ port = 0, bit = 7},
            new PortAndBit{ port = 1, bit = 7},
            new PortAndBit{ port = 2, bit = 7},
            new PortAndBit{ port = 2, bit = 5},
            new PortAndBit{ port = 4, bit = 7},
            new PortAndBit{ port = 3, bit = 4},
        };

        /// <summary>
        /// Reads the relay bits of the module's reference port. The load port that getPortsToModule
        /// also returns is not used.
        /// </summary>
        public override void GetRefRelay(uint module, out GALLETEC_LB_UCM.ChannelLB channel)
        {
            GALLETEC_LB_BB_Port portRef, portLoad;
            getPortsToModule(module, out portRef, out portLoad);
            GetPortRef(portRef, out channel);
        }

        /// <summary>
        /// Turns the flagged reference relays of the module on or off. Relays whose flags are
        /// absent from channel keep their current state.
        /// </summary>
        public override void SetRefRelay(uint module, GALLETEC_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {
            GALLETEC_LB_BB_Port portRef, portLoad;
            getPortsToModule(module, out portRef, out portLoad);
            SetPortRef(portRef, channel, relayValue);
        }

        /// <summary>
        /// The out arguments are passed in swapped order, so the local named portRef receives
        /// getPortsToModule's load port. That load port is what GetPortLoad then reads.
        /// </summary>
        public override void GetLoadRelay(uint module, out GALLETEC_LB_UCM.ChannelLB channel)
        {
            GALLETEC_LB_BB_Port portRef, portLoad;
            getPortsToModule(module, out portLoad, out portRef);
            GetPortLoad(portRef, out channel);
        }

        /// <summary>
        /// Same swapped out order as GetLoadRelay: the module's load port ends up in portRef and is
        /// passed to SetPortLoad.
        /// </summary>
        public override void SetLoadRelay(uint module, GALLETEC_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {
            GALLETEC_LB_BB_Port portRef, portLoad;
            getPortsToModule(module, out portLoad, out portRef);
            SetPortLoad(portRef, channel, relayValue);
        }

        /// <summary>
        /// Holds the I2C module while the module object produces its voltages and tolerance. The
        /// lock is released even when that call throws.
        /// </summary>
        public void GetPhysicalID(uint module, out double[] voltage, out double tolerance)
        {
            try
            {
                I2CModule.Acquire();
                LB_BM_Rev2_Modules[module].GetPhysicalID(out voltage, out tolerance);
            }
            finally
            {
                I2CModule.Release();
            }
        }

        /// <summary>
        /// Passes the current URef to the module's GetID while the I2C module is held.
        /// </summary>
        public void GetID(uint module, out double[] resistor, out double[] power)
        {
            try
            {
                I2CModule.Acquire();
                LB_BM_Rev2_Modules[module].GetID(URef, out resistor, out power);
            }
            finally
            {
                I2CModule.Release();
            }
        }

        /// <summary>
        /// Converts the resistor value to four relay states and writes them to every channel
        /// flagged in channel. For example, _6_Ohm turns relays 0 and 2 on and relays 1 and 3 off,
        /// and ChannelVLM.All applies that to K2, K3, K6 and K7. A channel of None writes nothing.
        /// </summary>
        public void SetVLMResistorValue(uint module, ChannelVLM channel, ResistorValue resistorValue)
        {
            bool[] relayValues;
            ResistorValueToRelayValuesArray(resistorValue, out relayValues);
            SetResistorRelays(module, channel, relayValues);
        }

        /// <summary>
        /// Reads each of the four channels separately, and each read acquires the I2C module on its
        /// own. A channel whose relay 0 is off reports None whatever relays 1 to 3 hold.
        /// </summary>
        public void GetVLMResistorValues(uint module,
            out ResistorValue resistorValueCh2,
            out ResistorValue resistorValueCh3,
            out ResistorValue resistorValueCh6,
            out ResistorValue resistorValueCh7)
        {
            Dictionary<ChannelVLM, ResistorValue> y = new Dictionary<ChannelVLM, ResistorValue>();
            bool[] relayValues = new bool[4];
            List<ChannelVLM> channels = new List<ChannelVLM>()
            {
                ChannelVLM.K2, ChannelVLM.K3, ChannelVLM.K6, ChannelVLM.K7
            };

            foreach (ChannelVLM x in channels)
            {
                GetResistorRelays(module, x, out relayValues);

                ResistorValue resistorValue;
                RelayValuesToResistorValue(relayValues, out resistorValue);
                // Dictionary.Add throws on a duplicate key; the four channels listed are distinct,
                // so each is added once.
                y.Add(x, resistorValue);
            }

            //Return
            resistorValueCh2 = y[ChannelVLM.K2];
            resistorValueCh3 = y[ChannelVLM.K3];
            resistorValueCh6 = y[ChannelVLM.K6];
            resistorValueCh7 = y[ChannelVLM.K7];
        }

        /// <summary>
        /// Public wrapper that acquires the I2C module around the private supressFan, which does
        /// not lock.
        /// </summary>
        public void SupressFan(uint module, bool supressFans)
        {
            try
            {
                i2CModule.Acquire();
                supressFan(module, supressFans);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Measures the fan's shunt voltage with suppression lifted and classifies it. The monitor
        /// depends only on fan, while connectedBMModule only picks which suppression line is
        /// checked and cleared for the reading. If that line was set, it is set again afterwards.
        /// </summary>
        public void GetFanStatus(Fan fan, uint connectedBMModule, out FanStatus fanStatus)
        {
            fanStatus = FanStatus.NotPlugged;

            short shuntRegisterValueRaw = 0;
            try
            {
                i2CModule.Acquire();

                INA226 u_ina226 = fan == Fan.A ? ina226_U25_M0_Sense0 : ina226_U27_M1_Sense0;
                // Reads the suppression state first so it can be restored exactly as found.
                bool fanSupressed = isFanSupressed(connectedBMModule);

                if (fanSupressed)
                {
                    supressFan(connectedBMModule, false);
                }

                // The wait sits between lifting suppression and taking the shunt reading.
                Tools.WaitAccurate(500);
                pathINAChips.Enter();

                u_ina226.GetShuntVoltageRegister(out shuntRegisterValueRaw);
                // The INA226 shunt register steps in 2.5 µV, so the extra factor of 1000 gives
                // millivolts despite the variable name. A raw value of 4000 gives 10.0.
                double shuntRegisterValueVolts = shuntRegisterValueRaw * 2.5e-6 * 1000;

                pathINAChips.Leave();

                if (fanSupressed)
                {
                    supressFan(connectedBMModule, true);
                }

                // Thresholds are in the same millivolt units: above 26.85 gives Plugged, above
                // 9.95 up to 26.85 gives NotPlugged, and 9.95 or less (negative readings included)
                // gives On. For example, raw 12000 gives 30.0 and Plugged, raw 6000 gives 15.0 and
                // NotPlugged, and raw 2000 gives 5.0 and On.
                if (shuntRegisterValueVolts > 26.85)
                {
                    fanStatus = FanStatus.Plugged;
                    return;
                }

                if (shuntRegisterValueVolts > 9.95)
                {
                    fanStatus = FanStatus.NotPlugged;
                    return;
                }

                fanStatus = FanStatus.On;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetReferenceVoltage(out double voltage)
        {
            // Uses the three-argument GetReferenceVoltage, passing the U30_12V monitor's address
            // 0b_0100_1100 and pathINAChips.
            GetReferenceVoltage(out voltage, 0b_0100_1100, pathINAChips);
        }

        /// <summary>
        /// Reports a VLM as present when either of its two voltage slots lies strictly between
        /// 0.225 and 0.425: slot 3 or 2 for the first VLM, slot 7 or 6 for the second. A reading of
        /// 0.30 in slot 2 returns true, while exactly 0.425 does not. This method does not call
        /// Acquire itself, unlike the public GetPhysicalID.
        /// </summary>
        public bool VLMModuleConnected(uint module, bool firstVLM)
        {
            double minTolerance = 0.225;
            double maxTolerance = 0.425;

            double[] voltages;
            double toelrance;

            LB_BM_Rev2_Modules[module].GetPhysicalID(out voltages, out toelrance);

            if (firstVLM)
            {
                return (voltages[3] > minTolerance && voltages[3] < maxTolerance) || (voltages[2] > minTolerance && voltages[2] < maxTolerance);
            }

            return (voltages[7] > minTolerance && voltages[7] < maxTolerance) || (voltages[6] > minTolerance && voltages[6] < maxTolerance);
        }

        /// <summary>
        /// Reads the 64-bit serial from the DS28CM00 behind pathSerialNumberChip while the I2C
        /// module is held.
        /// </summary>
        public void GetUniqueSerialNumber(out ulong serialNumber)
        {
            try
            {
                i2CModule.Acquire();
                pathSerialNumberChip.Enter();
                ds28CM00_U13.GetSerialNumber(out serialNumber);
                pathSerialNumberChip.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets each detected VLM's two channels to None, which clears all four relays of each
        /// channel. Channels of a VLM that is not detected are not written. Each
        /// SetVLMResistorValue call locks the I2C module on its own.
        /// </summary>
        public void Reset()
        {
            for (uint module = 0; module <= 5; module++)
            {
                if (VLMModuleConnected(module, true))
                {
                    SetVLMResistorValue(module, ChannelVLM.K2, ResistorValue.None);
                    SetVLMResistorValue(module, ChannelVLM.K3, ResistorValue.None);
                }

                if (VLMModuleConnected(module, false))
                {
                    SetVLMResistorValue(module, ChannelVLM.K6, ResistorValue.None);
                    SetVLMResistorValue(module, ChannelVLM.K7, ResistorValue.None);
                }
            }
        }

        /// <summary>
        /// The temperature methods below share one pattern: hold the I2C module, enter the base
        /// I2CPath, make one LM75A call, then leave the path and release.
        /// </summary>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetHysteresisTemperature(out hysteresisTemperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetOverTemperatureShutdown(out overTemperatureShutdown);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetPolarityOverTemperatureShutdown(out polarity);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetTemperature(out double temperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.GetTemperature(out temperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.SetPolarityOverTemperatureShutdown(polarity);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// realHysteresisTemperature is whatever the LM75A call reports back for the desired value.
        /// </summary>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// realOverTemperature is whatever the LM75A call reports back for the desired value.
        /// </summary>
        public void SetOverTemperatureShutdown(double desiredOverTemperature, out double realOverTemperature)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                boardTemperatureChip.SetOverTemperatureShutdown(desiredOverTemperature, out realOverTemperature);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #region Internal Functions
        /// <summary>
        /// Reads the bus-voltage registers of the module's two INA226s and spreads them over eight
        /// slots. Slots 0 to 3 all get the Sense0 reading and slots 4 to 7 the Sense1 reading, at
        /// 1.25 mV per step. Raw 260 gives 0.325 V in four slots. This method does not acquire the
        /// I2C module itself.
        /// </summary>
        internal void GetPhysicalID(uint bmModuleIndex, out double[] voltage)
        {
            pathINAChips.Enter();
            INA226 ina_C0_C3;
            INA226 ina_C4_C7;
            GetINA(bmModuleIndex, out ina_C0_C3, out ina_C4_C7);

            short voltageC0_C3Raw, voltageC4_C7Raw;
            ina_C0_C3.GetBusVoltageRegister(out voltageC0_C3Raw);
            ina_C4_C7.GetBusVoltageRegister(out voltageC4_C7Raw);

            voltage = new double[8];
            for (int i = 0; i < 4; i++)
            {
                voltage[i] = voltageC0_C3Raw * 1.25 / 1000;
                voltage[i + 4] = voltageC4_C7Raw * 1.25 / 1000;
            }
            pathINAChips.Leave();
        }

        /// <summary>
        /// Maps a module index to its Sense0/Sense1 pair. Any index above 5 matches no case and
        /// leaves both outputs null.
        /// </summary>
        internal void GetINA(uint bmModuleIndex, out INA226 ina_C0_C3, out INA226 ina_C4_C7)
        {
            ina_C0_C3 = null;
            ina_C4_C7 = null;

            pathINAChips.Enter();

            switch (bmModuleIndex)
            {
                case 0:
                    ina_C0_C3 = ina226_U25_M0_Sense0;
                    ina_C4_C7 = ina226_U24_M0_Sense1;
                    break;
                case 1:
                    ina_C0_C3 = ina226_U27_M1_Sense0;
                    ina_C4_C7 = ina226_U26_M1_Sense1;
                    break;
                case 2:
                    ina_C0_C3 = ina226_U29_M2_Sense0;
                    ina_C4_C7 = ina226_U28_M2_Sense1;
                    break;
                case 3:
                    ina_C0_C3 = ina226_U32_M3_Sense0;
                    ina_C4_C7 = ina226_U31_M3_Sense1;
                    break;
                case 4:
                    ina_C0_C3 = ina226_U34_M4_Sense0;
                    ina_C4_C7 = ina226_U33_M4_Sense1;
                    break;
                case 5:
                    ina_C0_C3 = ina226_U36_M5_Sense0;
                    ina_C4_C7 = ina226_U35_M5_Sense1;
                    break;
            }
        }

        /// <summary>
        /// Resolves an address taken from dicResistorRelayPorts to its expander object. Any address
        /// other than the four listed throws.
        /// </summary>
        internal void Get40BitChipByChipAdress(byte chipAdress, out PCA9698 fortyBitChip)
        {
            fortyBitChip = null;
            switch (chipAdress)
            {
                case 0b_0110_0000:
                    fortyBitChip = pca9698_1;
                    break;
                case 0b_0010_0000:
                    fortyBitChip = pca9698_2;
                    break;
                case 0b_0010_0001:
                    fortyBitChip = pca9698_3;
                    break;
                case 0b_0010_0111:
                    fortyBitChip = pca9698_4;
                    break;
                default:
                    throw new Exception("Unknown chip adress !");
            }
        }

        /// <summary>
        /// Reads the reference bits and the load bits in two separate locked reads.
        /// </summary>
        internal void GetPorts(GALLETEC_LB_BB_Port portRef, GALLETEC_LB_BB_Port portLoad, out GALLETEC_LB_UCM.ChannelLB bitsPortRef, out GALLETEC_LB_UCM.ChannelLB bitsPortLoad)
        {
            GetPortRef(portRef, out bitsPortRef);
            GetPortLoad(portLoad, out bitsPortLoad);
        }

        /// <summary>
        /// Reads chip 1's five ports, chip 2's five ports and chip 4's ports three and four, then
        /// converts only the requested reference port. Bits are reversed, so pin bit 7 becomes bit
        /// 0 of the result; 0b_1100_0000 turns into 0b_0000_0011. Chip 1 port two is returned as
        /// read. Ports without a case, such as Chip2PortOne, yield 0.
        /// </summary>
        internal void GetPortRef(GALLETEC_LB_BB_Port portRef, out GALLETEC_LB_UCM.ChannelLB bitsPortRef)
        {
            bitsPortRef = 0;

            try
            {
                i2CModule.Acquire();
                path40BitChips.Enter();

                byte regValezeroC1, regValeOneC1, regValueTwoC1, regValueThreeC1, regValueFourC1;
                pca9698_1.GetPorts(out regValezeroC1, out regValeOneC1, out regValueTwoC1, out regValueThreeC1, out regValueFourC1);

                byte regValezeroC2, regValeOneC2, regValueTwoC2, regValueThreeC2, regValueFourC2;
                pca9698_2.GetPorts(out regValezeroC2, out regValeOneC2, out regValueTwoC2, out regValueThreeC2, out regValueFourC2);

                byte regValueThreeC4, regValueFourC4;
                pca9698_4.GetPorts(out _, out _, out _, out regValueThreeC4, out regValueFourC4);

                byte regValue = 0;
                switch (portRef)
                {
                    case GALLETEC_LB_BB_Port.Chip1PortZero:
                        regValue = regValue.SetBit(0, regValezeroC1.GetBit(7));
                        regValue = regValue.SetBit(1, regValezeroC1.GetBit(6));
                        regValue = regValue.SetBit(2, regValezeroC1.GetBit(5));
                        regValue = regValue.SetBit(3, regValezeroC1.GetBit(4));
                        regValue = regValue.SetBit(4, regValezeroC1.GetBit(3));
                        regValue = regValue.SetBit(5, regValezeroC1.GetBit(2));
                        regValue = regValue.SetBit(6, regValezeroC1.GetBit(1));
                        regValue = regValue.SetBit(7, regValezeroC1.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortOne:
                        regValue = regValue.SetBit(0, regValeOneC1.GetBit(7));
                        regValue = regValue.SetBit(1, regValeOneC1.GetBit(6));
                        regValue = regValue.SetBit(2, regValeOneC1.GetBit(5));
                        regValue = regValue.SetBit(3, regValeOneC1.GetBit(4));
                        regValue = regValue.SetBit(4, regValeOneC1.GetBit(3));
                        regValue = regValue.SetBit(5, regValeOneC1.GetBit(2));
                        regValue = regValue.SetBit(6, regValeOneC1.GetBit(1));
                        regValue = regValue.SetBit(7, regValeOneC1.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortTwo:
                        //since pins are mapped with big ENDIANS we just give back value
                        regValue = regValueTwoC1;
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortThree:
                        regValue = regValue.SetBit(0, regValueThreeC1.GetBit(7));
                        regValue = regValue.SetBit(1, regValueThreeC1.GetBit(6));
                        regValue = regValue.SetBit(2, regValueThreeC1.GetBit(5));
                        regValue = regValue.SetBit(3, regValueThreeC1.GetBit(4));
                        regValue = regValue.SetBit(4, regValueThreeC1.GetBit(3));
                        regValue = regValue.SetBit(5, regValueThreeC1.GetBit(2));
                        regValue = regValue.SetBit(6, regValueThreeC1.GetBit(1));
                        regValue = regValue.SetBit(7, regValueThreeC1.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortFour:
                        regValue = regValue.SetBit(0, regValueFourC1.GetBit(7));
                        regValue = regValue.SetBit(1, regValueFourC1.GetBit(6));
                        regValue = regValue.SetBit(2, regValueFourC1.GetBit(5));
                        regValue = regValue.SetBit(3, regValueFourC1.GetBit(4));
                        regValue = regValue.SetBit(4, regValueFourC1.GetBit(3));
                        regValue = regValue.SetBit(5, regValueFourC1.GetBit(2));
                        regValue = regValue.SetBit(6, regValueFourC1.GetBit(1));
                        regValue = regValue.SetBit(7, regValueFourC1.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip4PortFour:
                        regValue = regValue.SetBit(0, regValueFourC4.GetBit(7));
                        regValue = regValue.SetBit(1, regValueFourC4.GetBit(6));
                        regValue = regValue.SetBit(2, regValueFourC4.GetBit(5));
                        regValue = regValue.SetBit(3, regValueFourC4.GetBit(4));
                        regValue = regValue.SetBit(4, regValueFourC4.GetBit(3));
                        regValue = regValue.SetBit(5, regValueFourC4.GetBit(2));
                        regValue = regValue.SetBit(6, regValueFourC4.GetBit(1));
                        regValue = regValue.SetBit(7, regValueFourC4.GetBit(0));
                        break;
                }

                // The reordered byte is cast straight to ChannelLB, so the result's numeric value
                // equals that byte.
                bitsPortRef = (GALLETEC_LB_UCM.ChannelLB)regValue;
                path40BitChips.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Mirror of GetPortRef for load ports, reversing the bits in the same way.
        /// </summary>
        internal void GetPortLoad(GALLETEC_LB_BB_Port portLoad, out GALLETEC_LB_UCM.ChannelLB bitsPortLoad)
        {
            bitsPortLoad = 0;

            try
            {
                i2CModule.Acquire();
                path40BitChips.Enter();

                byte regValezeroC1, regValeOneC1, regValueTwoC1, regValueThreeC1, regValueFourC1;
                pca9698_1.GetPorts(out regValezeroC1, out regValeOneC1, out regValueTwoC1, out regValueThreeC1, out regValueFourC1);

                byte regValezeroC2, regValeOneC2, regValueTwoC2, regValueThreeC2, regValueFourC2;
                pca9698_2.GetPorts(out regValezeroC2, out regValeOneC2, out regValueTwoC2, out regValueThreeC2, out regValueFourC2);

                byte regValueThreeC4, regValueFourC4;
                pca9698_4.GetPorts(out _, out _, out _, out regValueThreeC4, out regValueFourC4);

                byte regValue = 0;
                switch (portLoad)
                {
                    case GALLETEC_LB_BB_Port.Chip2PortZero:
                        regValue = regValue.SetBit(0, regValezeroC2.GetBit(7));
                        regValue = regValue.SetBit(1, regValezeroC2.GetBit(6));
                        regValue = regValue.SetBit(2, regValezeroC2.GetBit(5));
                        regValue = regValue.SetBit(3, regValezeroC2.GetBit(4));
                        regValue = regValue.SetBit(4, regValezeroC2.GetBit(3));
                        regValue = regValue.SetBit(5, regValezeroC2.GetBit(2));
                        regValue = regValue.SetBit(6, regValezeroC2.GetBit(1));
                        regValue = regValue.SetBit(7, regValezeroC2.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip2PortOne:
                        regValue = regValue.SetBit(0, regValeOneC2.GetBit(7));
                        regValue = regValue.SetBit(1, regValeOneC2.GetBit(6));
                        regValue = regValue.SetBit(2, regValeOneC2.GetBit(5));
                        regValue = regValue.SetBit(3, regValeOneC2.GetBit(4));
                        regValue = regValue.SetBit(4, regValeOneC2.GetBit(3));
                        regValue = regValue.SetBit(5, regValeOneC2.GetBit(2));
                        regValue = regValue.SetBit(6, regValeOneC2.GetBit(1));
                        regValue = regValue.SetBit(7, regValeOneC2.GetBit(0));
                        break;

                    // Value 0 is also Chip2PortTwo, module 2's load port, so this case returns
                    // chip 2 port two unreversed.
                    case GALLETEC_LB_BB_Port.Chip1PortZero:
                        regValue = regValueTwoC2;
                        break;

                    case GALLETEC_LB_BB_Port.Chip2PortThree:
                        regValue = regValue.SetBit(0, regValueThreeC2.GetBit(7));
                        regValue = regValue.SetBit(1, regValueThreeC2.GetBit(6));
                        regValue = regValue.SetBit(2, regValueThreeC2.GetBit(5));
                        regValue = regValue.SetBit(3, regValueThreeC2.GetBit(4));
                        regValue = regValue.SetBit(4, regValueThreeC2.GetBit(3));
                        regValue = regValue.SetBit(5, regValueThreeC2.GetBit(2));
                        regValue = regValue.SetBit(6, regValueThreeC2.GetBit(1));
                        regValue = regValue.SetBit(7, regValueThreeC2.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip2PortFour:
                        regValue = regValue.SetBit(0, regValueFourC2.GetBit(7));
                        regValue = regValue.SetBit(1, regValueFourC2.GetBit(6));
                        regValue = regValue.SetBit(2, regValueFourC2.GetBit(5));
                        regValue = regValue.SetBit(3, regValueFourC2.GetBit(4));
                        regValue = regValue.SetBit(4, regValueFourC2.GetBit(3));
                        regValue = regValue.SetBit(5, regValueFourC2.GetBit(2));
                        regValue = regValue.SetBit(6, regValueFourC2.GetBit(1));
                        regValue = regValue.SetBit(7, regValueFourC2.GetBit(0));
                        break;

                    case GALLETEC_LB_BB_Port.Chip4PortThree:
                        regValue = regValue.SetBit(0, regValueThreeC4.GetBit(7));
                        regValue = regValue.SetBit(1, regValueThreeC4.GetBit(6));
                        regValue = regValue.SetBit(2, regValueThreeC4.GetBit(5));
                        regValue = regValue.SetBit(3, regValueThreeC4.GetBit(4));
                        regValue = regValue.SetBit(4, regValueThreeC4.GetBit(3));
                        regValue = regValue.SetBit(5, regValueThreeC4.GetBit(2));
                        regValue = regValue.SetBit(6, regValueThreeC4.GetBit(1));
                        regValue = regValue.SetBit(7, regValueThreeC4.GetBit(0));
                        break;
                }

                bitsPortLoad = (GALLETEC_LB_UCM.ChannelLB)regValue;
                path40BitChips.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Applies the same relayValue to both ports, each under its own lock.
        /// </summary>
        internal void SetPorts(GALLETEC_LB_BB_Port portRef, GALLETEC_LB_BB_Port portLoad, GALLETEC_LB_UCM.ChannelLB bitsPortRef, GALLETEC_LB_UCM.ChannelLB bitsPortLoad, GlobalEnums.RelayValue relayValue)
        {
            SetPortRef(portRef, bitsPortRef, relayValue);
            SetPortLoad(portLoad, bitsPortLoad, relayValue);
        }

        /// <summary>
        /// Read-modify-write of one reference port. It reads the current registers, changes only
        /// the flagged bits through setBitsInByte and writes that port back. The reversed pattern
        /// matches GetPortRef, so flag C0 drives pin bit 7, while chip 1 port two uses the identity
        /// pattern. Any relayValue other than On clears the flagged bits, and a port without a case
        /// writes nothing.
        /// </summary>
        internal void SetPortRef(GALLETEC_LB_BB_Port portRef, GALLETEC_LB_UCM.ChannelLB bitsPortRef, GlobalEnums.RelayValue relayValue)
        {
            try
            {
                i2CModule.Acquire();
                path40BitChips.Enter();

                bool setBits = relayValue == GlobalEnums.RelayValue.On;

                byte regValezeroC1, regValeOneC1, regValueTwoC1, regValueThreeC1, regValueFourC1;
                pca9698_1.GetPorts(out regValezeroC1, out regValeOneC1, out regValueTwoC1, out regValueThreeC1, out regValueFourC1);

                byte regValezeroC2, regValeOneC2, regValueTwoC2, regValueThreeC2, regValueFourC2;
                pca9698_2.GetPorts(out regValezeroC2, out regValeOneC2, out regValueTwoC2, out regValueThreeC2, out regValueFourC2);

                byte regValueThreeC4, regValueFourC4;
                pca9698_4.GetPorts(out _, out _, out _, out regValueThreeC4, out regValueFourC4);

                byte newRegValue = 0;
                switch (portRef)
                {
                    case GALLETEC_LB_BB_Port.Chip1PortZero:
                        newRegValue = setBitsInByte(bitsPortRef, regValezeroC1, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_1.SetPort(PCA9698.Port.Zero, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortOne:
                        newRegValue = setBitsInByte(bitsPortRef, regValeOneC1, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_1.SetPort(PCA9698.Port.One, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortTwo:
                        newRegValue = setBitsInByte(bitsPortRef, regValueTwoC1, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBits);
                        pca9698_1.SetPort(PCA9698.Port.Two, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortThree:
                        newRegValue = setBitsInByte(bitsPortRef, regValueThreeC1, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);

                        pca9698_1.SetPort(PCA9698.Port.Three, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortFour:
                        newRegValue = setBitsInByte(bitsPortRef, regValueFourC1, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_1.SetPort(PCA9698.Port.Four, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip4PortFour:
                        newRegValue = setBitsInByte(bitsPortRef, regValueFourC4, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_4.SetPort(PCA9698.Port.Four, newRegValue);
                        break;
                }

                path40BitChips.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Load-side counterpart of SetPortRef. The Chip1PortZero case writes chip 2 port two with
        /// the identity pattern, because that label shares the value 0 with Chip2PortTwo.
        /// </summary>
        internal void SetPortLoad(GALLETEC_LB_BB_Port portLoad, GALLETEC_LB_UCM.ChannelLB bitsPortLoad, GlobalEnums.RelayValue relayValue)
        {
            try
            {
                i2CModule.Acquire();
                path40BitChips.Enter();

                bool setBits = relayValue == GlobalEnums.RelayValue.On;

                byte regValezeroC1, regValeOneC1, regValueTwoC1, regValueThreeC1, regValueFourC1;
                pca9698_1.GetPorts(out regValezeroC1, out regValeOneC1, out regValueTwoC1, out regValueThreeC1, out regValueFourC1);

                byte regValezeroC2, regValeOneC2, regValueTwoC2, regValueThreeC2, regValueFourC2;
                pca9698_2.GetPorts(out regValezeroC2, out regValeOneC2, out regValueTwoC2, out regValueThreeC2, out regValueFourC2);

                byte regValueThreeC4, regValueFourC4;
                pca9698_4.GetPorts(out _, out _, out _, out regValueThreeC4, out regValueFourC4);

                byte newRegValue = 0;
                switch (portLoad)
                {
                    case GALLETEC_LB_BB_Port.Chip2PortZero:
                        newRegValue = setBitsInByte(bitsPortLoad, regValezeroC2, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_2.SetPort(PCA9698.Port.Zero, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip2PortOne:
                        newRegValue = setBitsInByte(bitsPortLoad, regValeOneC2, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_2.SetPort(PCA9698.Port.One, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip1PortZero:
                        newRegValue = setBitsInByte(bitsPortLoad, regValueTwoC2, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBits);
                        pca9698_2.SetPort(PCA9698.Port.Two, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip2PortThree:
                        newRegValue = setBitsInByte(bitsPortLoad, regValueThreeC2, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_2.SetPort(PCA9698.Port.Three, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip2PortFour:
                        newRegValue = setBitsInByte(bitsPortLoad, regValueFourC2, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_2.SetPort(PCA9698.Port.Four, newRegValue);
                        break;

                    case GALLETEC_LB_BB_Port.Chip4PortThree:
                        newRegValue = setBitsInByte(bitsPortLoad, regValueThreeC4, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBits);
                        pca9698_4.SetPort(PCA9698.Port.Three, newRegValue);
                        break;
                }

                path40BitChips.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Decodes four relay states. Relay 0 off means None. Otherwise relays 1, 2 and 3 form bits
        /// 0, 1 and 2 of a code, and the resistance is 8 minus the code. Relays 1 and 3 on give
        /// code 5 and _3_Ohm; all three off give code 0 and _8_Ohm. The array needs at least four
        /// entries.
        /// </summary>
        private void RelayValuesToResistorValue(bool[] relayValues, out ResistorValue resistorValue)
        {
            if (!relayValues[0])
            {
                resistorValue = ResistorValue.None;
                return;
            }

            byte value = 0;
            value = value.SetBit(0, relayValues[1]);
            value = value.SetBit(1, relayValues[2]);
            value = value.SetBit(2, relayValues[3]);

            uint u_resistorValue = (uint)(8 - value);
            resistorValue = (ResistorValue)u_resistorValue;
        }

        /// <summary>
        /// Inverse of RelayValuesToResistorValue: relay 0 is on for every value except None, and
        /// relays 1 to 3 hold the bits of 8 minus the ohm count. None, or any value without a case,
        /// leaves all four relays false.
        /// </summary>
        private void ResistorValueToRelayValuesArray(ResistorValue resistorValue, out bool[] relayValues)
        {
            relayValues = new bool[4];

            switch (resistorValue)
            {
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
        /// For each flagged channel, writes relays 0 to 3 in order, each as a single-bit
        /// read-modify-write. The port is re-read before every bit, so changes from earlier relays
        /// on a shared port are kept. relayValues needs at least four entries.
        /// </summary>
        private void SetResistorRelays(uint module, ChannelVLM channel, bool[] relayValues)
        {
            try
            {
                bool setBit = false;
                i2CModule.Acquire();
                path40BitChips.Enter();

                foreach (ChannelVLM chanelVLM in GetListOfChannels(channel))
                {
                    for (int i = 0; i <= 3; i++)
                    {
                        // The key reads module#channel#relay. Module 4, K6, relay 2 gives "4#6#2",
                        // which maps to 0b_0010_0000, port 3, bit 3.
                        string keyToSearchFor = module.ToString() + "#" + VLMChannelEnumToNumericStringValue(chanelVLM) + "#" + i.ToString();

                        byte chipAdress = dicResistorRelayPorts[keyToSearchFor].chipAdress;
                        uint port = dicResistorRelayPorts[keyToSearchFor].port;
                        uint bit = dicResistorRelayPorts[keyToSearchFor].bit;

                        PCA9698 fourtyBitChip;
                        Get40BitChipByChipAdress(chipAdress, out fourtyBitChip);

                        byte registerValue;
                        fourtyBitChip.GetPort(port, out registerValue);

                        setBit = relayValues[i];
                        registerValue = registerValue.SetBit(bit, setBit);

                        // Writes the whole port byte back with only this relay's bit changed.
                        fourtyBitChip.SetPort(port, registerValue);
                    }
                }

                path40BitChips.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Splits a flag combination into single channels in the order K2, K3, K6, K7. None gives
        /// an empty list, and bits outside those four are ignored.
        /// </summary>
        private List<ChannelVLM> GetListOfChannels(ChannelVLM channel)
        {
            List<ChannelVLM> list = new List<ChannelVLM>();

            if (channel.HasFlag(ChannelVLM.K2))
            {
                list.Add(ChannelVLM.K2);
            }

            if (channel.HasFlag(ChannelVLM.K3))
            {
                list.Add(ChannelVLM.K3);
            }

            if (channel.HasFlag(ChannelVLM.K6))
            {
                list.Add(ChannelVLM.K6);
            }

            if (channel.HasFlag(ChannelVLM.K7))
            {
                list.Add(ChannelVLM.K7);
            }

            return list;
        }

        /// <summary>
        /// Turns a single channel flag into its number for the dictionary key. Combined flags such
        /// as All, or None, throw, so callers must pass channels one at a time.
        /// </summary>
        private string VLMChannelEnumToNumericStringValue(ChannelVLM channel)
        {
            uint value = 0;
            switch (channel)
            {
                case ChannelVLM.K2:
                    value = 2;
                    break;
                case ChannelVLM.K3:
                    value = 3;
                    break;
                case ChannelVLM.K6:
                    value = 6;
                    break;
                case ChannelVLM.K7:
                    value = 7;
                    break;
                default:
                    throw new Exception("VLM channel out of range !");
            }
            return value.ToString();
        }

        /// <summary>
        /// Reads the four relay bits of one channel, each from the expander and port found in
        /// dicResistorRelayPorts. channel must be a single flag, or
        /// VLMChannelEnumToNumericStringValue throws.
        /// </summary>
        private void GetResistorRelays(uint module, ChannelVLM channel, out bool[] relayValues)
        {
            try
            {
                relayValues = new bool[4];
                i2CModule.Acquire();
                path40BitChips.Enter();
                for (int v = 0; v <= 3; v++)
                {
                    string keyToSearchFor = module.ToString() + "#" + VLMChannelEnumToNumericStringValue(channel) + "#" + v.ToString();

                    byte chipAdress = dicResistorRelayPorts[keyToSearchFor].chipAdress;
                    uint port = dicResistorRelayPorts[keyToSearchFor].port;
                    uint bit = dicResistorRelayPorts[keyToSearchFor].bit;

                    PCA9698 fourtyBitChip;
                    Get40BitChipByChipAdress(chipAdress, out fourtyBitChip);

                    byte registerValue;
                    fourtyBitChip.GetPort(port, out registerValue);
                    relayValues[v] = registerValue.GetBit(bit);
                }
                path40BitChips.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets or clears the module's suppression bit on pca9698_3 by read-modify-write. Module 3
        /// maps to port 2, bit 5, so suppressing ORs in 0b_0010_0000 and releasing ANDs with its
        /// complement. It does not acquire the I2C module; both callers shown hold it. A module
        /// above 5 throws IndexOutOfRangeException.
        /// </summary>
        private void supressFan(uint module, bool supressFans)
        {
            path40BitChips.Enter();
            uint port = FAN_PORT_AND_BIT[module].port;
            int bit = (int)FAN_PORT_AND_BIT[module].bit;

            byte regValue;
            pca9698_3.GetPort(port, out regValue);
            regValue = supressFans ? (byte)(regValue | (1 << bit)) : (byte)(regValue & ~(1 << bit));
            pca9698_3.SetPort(port, regValue);
            path40BitChips.Leave();
        }

        private bool isFanSupressed(uint module)
        {
            path40BitChips.Enter();
            uint port = FAN_PORT_AND_BIT[module].port;
            int bit = (int)FAN_PORT_AND_BIT[module].bit;

            byte regValue;
            pca9698_3.GetPort(port, out regValue);
            // Shift binds tighter than &, so this tests only the single bit at position bit.
            bool isSupressed = (regValue & 1 << bit) > 0;
            path40BitChips.Leave();

            return isSupressed;
        }

        /// <summary>
        /// Sets all five ports of every expander to Source output structure and to output
        /// direction. It runs from the constructor, before any relay or fan method writes port
        /// values.
        /// </summary>
        private void setConfiguration()
        {
            I2CPath.Enter();

            pca9698_1.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);
            pca9698_2.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);
            pca9698_3.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);
            pca9698_4.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);

            pca9698_1.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);
            pca9698_2.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);
            pca9698_3.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);
            pca9698_4.SetOutConfig(PCA9698.OutConfig.Output, PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);

            I2CPath.Leave();
        }

        /// <summary>
        /// Changes only the bits whose ChannelLB flag is present: flag Cn drives pin pattern[n],
        /// and every other bit keeps currentValue. With the reversed pattern, flags C0 and C2,
        /// currentValue 0b_0000_0001 and setBitOn true give 0b_1010_0001. A pattern that is not
        /// exactly eight long throws ArgumentException.
        /// </summary>
        private byte setBitsInByte(GALLETEC_LB_UCM.ChannelLB channel, byte currentValue, byte[] pattern, bool setBitOn)
        {
            if (pattern.Length != 8)
            {
                throw new ArgumentException("pattern");
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C0))
            {
                currentValue = currentValue.SetBit(pattern[0], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C1))
            {
                currentValue = currentValue.SetBit(pattern[1], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C2))
            {
                currentValue = currentValue.SetBit(pattern[2], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C3))
            {
                currentValue = currentValue.SetBit(pattern[3], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C4))
            {
                currentValue = currentValue.SetBit(pattern[4], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C5))
            {
                currentValue = currentValue.SetBit(pattern[5], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C6))
            {
                currentValue = currentValue.SetBit(pattern[6], setBitOn);
            }

            if (channel.HasFlag(GALLETEC_LB_UCM.ChannelLB.C7))
            {
                currentValue = currentValue.SetBit(pattern[7], setBitOn);
            }


            return currentValue;
        }

        /// <summary>
        /// Fixed wiring of modules to expander ports. Reference ports are on chip 1, except module
        /// 5 on chip 4 port four. Load ports are on chip 2, except module 5 on chip 4 port three;
        /// module 2's load value 0 equals Chip2PortTwo and selects chip 2 port two in the load
        /// methods. Module indices above 5 throw ArgumentException.
        /// </summary>
        private void getPortsToModule(uint module, out GALLETEC_LB_BB_Port portRef, out GALLETEC_LB_BB_Port portLoad)
        {
            switch (module)
            {
                case 0:
                    portLoad = GALLETEC_LB_BB_Port.Chip2PortOne;
                    portRef = GALLETEC_LB_BB_Port.Chip1PortOne;
                    break;
                case 1:
                    portLoad = GALLETEC_LB_BB_Port.Chip2PortZero;
                    portRef = GALLETEC_LB_BB_Port.Chip1PortZero;
                    break;
                case 2:
                    portLoad = GALLETEC_LB_BB_Port.Chip1PortZero;
                    portRef = GALLETEC_LB_BB_Port.Chip1PortTwo;
                    break;
                case 3:
                    portLoad = GALLETEC_LB_BB_Port.Chip2PortFour;
                    portRef = GALLETEC_LB_BB_Port.Chip1PortFour;
                    break;
                case 4:
                    portLoad = GALLETEC_LB_BB_Port.Chip2PortThree;
                    portRef = GALLETEC_LB_BB_Port.Chip1PortThree;
                    break;
                case 5:
                    portLoad = GALLETEC_LB_BB_Port.Chip4PortThree;
                    portRef = GALLETEC_LB_BB_Port.Chip4PortFour;
                    break;
                default:
                    throw new ArgumentException("module");
            }
        }
        #endregion
    }
}
