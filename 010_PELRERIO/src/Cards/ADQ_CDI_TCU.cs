/*
 * Drives the outputs of a card built around two PCA9698 40-bit expanders that are reached through
 * a shared I2C path. The constructor builds that path from the upstream path and the card's muxer
 * entry, configures both expanders as outputs, fills ChipPorts with one disabled, labelled entry
 * per pin, and then lets ConfigurePCAPorts enable the pins; ConfigurePCAPorts overwrites rows that
 * InitalizePCAPorts allocates, so that order must hold. Function IDs 8 to 87 map linearly onto
 * chip, port and pin. ToggleFunction and ToggleFunctions check ChipPorts before writing, while
 * Reset and the multiplexer methods write pins directly. Every hardware access acquires the
 * module, enters the path, reads or writes, leaves the path, and releases the module in a finally
 * block.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards
{
    /// <summary>
    /// Subclasses supply the two voltage readings and may override SetPCAConfiguration and
    /// ConfigurePCAPorts. Both overrides run from this constructor, before any derived constructor
    /// body, so derived fields still hold their defaults when they execute.
    /// </summary>
    public abstract class ADQ_CDI_TCU : I2CDevice
    {
        /// Eeprom of the TCU board
        private protected readonly Eeprom eeprom;
        /// <summary>
        /// Holds the upstream path followed by this card's muxer entry. It is also assigned to
        /// I2CPath, so every Enter and Leave below goes through it, and the eeprom shares it.
        /// </summary>
        private readonly I2CPath pathCommon;

        /// List containing each chip's port attributes
        internal PCAPort[][][] ChipPorts;

        #region Enums

        /// <summary>
        /// Values 0 to 7 match the channel numbers that SetMultiplexerChannel and
        /// GetMultiplexerChannel encode for U3.
        /// </summary>
        public enum MultiplexerPort_U3
        {
            MX1_1 = 0, MX1_2 = 1, MX1_3 = 2, MX1_4 = 3, MX1_5 = 4, MX1_6 = 5, MX1_7 = 6, MX1_8 = 7
        }

        /// <summary>
        /// Values 0 to 7 match the channel numbers that SetMultiplexerChannel and
        /// GetMultiplexerChannel encode for U9.
        /// </summary>
        public enum MultiplexerPort_U9
        {
            MX2_1 = 0, IN_B_plus = 1, MX2_3 = 2, MX2_4 = 3, MX2_5 = 4, MX2_6 = 5, MX2_7 = 6, MX2_8 = 7
        }

        /// <summary>
        /// Channel numbers 0 to 39 of Chip_1. Each member is named Func_(value + 48), the function
        /// ID that GetFunctionState and ToggleFunction use for the same pin, and the range checks
        /// below rely on this enum covering exactly 0 to 39.
        /// </summary>
        public enum FortyBitChipChannel_U1
        {
            Func_48 = 0, Func_49 = 1, Func_50 = 2, Func_51 = 3, Func_52 = 4, Func_53 = 5, Func_54 = 6, Func_55 = 7,
            Func_56 = 8, Func_57 = 9, Func_58 = 10,
            Func_59 = 11, Func_60 = 12, Func_61 = 13, Func_62 = 14, Func_63 = 15, Func_64 = 16, Func_65 = 17, Func_66 = 18,
            Func_67 = 19, Func_68 = 20, Func_69 = 21,
            Func_70 = 22, Func_71 = 23, Func_72 = 24, Func_73 = 25, Func_74 = 26, Func_75 = 27, Func_76 = 28,
            Func_77 = 29, Func_78 = 30, Func_79 = 31, Func_80 = 32,
            Func_81 = 33, Func_82 = 34, Func_83 = 35, Func_84 = 36, Func_85 = 37, Func_86 = 38, Func_87 = 39
        }

        /// <summary>
        /// Channel numbers 0 to 39 of Chip_0. Each member is named Func_(value + 8), and the range
        /// checks below rely on this enum covering exactly 0 to 39.
        /// </summary>
        public enum FortyBitChipChannel_U4
        {
            Func_8 = 0, Func_9 = 1, Func_10 = 2, Func_11 = 3, Func_12 = 4, Func_13 = 5, Func_14 = 6, Func_15 = 7,
            Func_16 = 8, Func_17 = 9, Func_18 = 10,
            Func_19 = 11, Func_20 = 12, Func_21 = 13, Func_22 = 14, Func_23 = 15, Func_24 = 16, Func_25 = 17, Func_26 = 18,
            Func_27 = 19, Func_28 = 20, Func_29 = 21,
            Func_30 = 22, Func_31 = 23, Func_32 = 24, Func_33 = 25, Func_34 = 26, Func_35 = 27, Func_36 = 28,
            Func_37 = 29, Func_38 = 30, Func_39 = 31, Func_40 = 32,
            Func_41 = 33, Func_42 = 34, Func_43 = 35, Func_44 = 36, Func_45 = 37, Func_46 = 38, Func_47 = 39
        }

        /// <summary>
        /// Stored per pin in PCAPort. ENABLED lets ToggleFunction, ToggleFunctions and
        /// SetSingleChannelOfFortyBitChip write the pin; DISABLED makes the first two throw and the
        /// last return silently.
        /// </summary>
        public enum FunctionState
        {
            DISABLED = 0, ENABLED = 1, UNACTIVE = 2, Missing = 3, Switch = 4
        }

        /// <summary>
        /// Selects which chip the abstract voltage readers query and keys SWAModes.
        /// </summary>
        public enum INAChip
        {
            Chip_0_U6 = 0, Chip_1_U10 = 1
        }

        /// <summary>
        /// Also used directly as the first index into ChipPorts and as the result of (functionId -
        /// 8) / 40, so Chip_0 holds functions 8 to 47 and Chip_1 holds 48 to 87.
        /// </summary>
        public enum FortyBitChip
        {
            Chip_0 = 0, Chip_1 = 1
        }
        
        /// <summary>
        /// Values start at 1, so casting a member to int does not give a row index into
        /// MuxPortNames. Both multiplexers share port Three of Chip_0, and any other value makes
        /// the get and set methods skip their switch.
        /// </summary>
        public enum MultiplexerChip
        {
            Chip_0_U3 = 1, Chip_1_U9 = 2
        }

        /// <summary>
        /// Filled in the constructor with address 0x20 for Chip_0 and 0x23 for Chip_1; every chip
        /// read and write looks up its expander here.
        /// </summary>
        private readonly Dictionary<FortyBitChip, PCA9698> pca9698s = new Dictionary<FortyBitChip, PCA9698>();

        #endregion Enums

        /// <summary>
        /// Both chips start at SWA1; this class only declares the table and never reads it.
        /// </summary>
        protected readonly Dictionary<INAChip, GlobalEnums.INASoftwareAveragingMode> SWAModes =
            new Dictionary<INAChip, GlobalEnums.INASoftwareAveragingMode>()
            {
                {INAChip.Chip_0_U6, GlobalEnums.INASoftwareAveragingMode.SWA1 },
                {INAChip.Chip_1_U10, GlobalEnums.INASoftwareAveragingMode.SWA1 }
            };

        /// <summary>
        /// Display labels, eight channels per row; row 0 carries the MX1 names of
        /// MultiplexerPort_U3 and row 1 the MX2 names. Nothing in this class reads them.
        /// </summary>
        public string[][] MuxPortNames = new string[2][]
        {
            new string[8]
            {"MX1_1", "MX1_2", "MX1_3", "MX1_4", "MX1_5", "MX1_6", "MX1_7", "MX1_8"},
            new string[8]
                {"MX2_1", "MX2_2", "MX2_3", "MX2_4", "MX2_5", "MX2_6", "MX2_7", "MX2_8"}
        };

        #region ChipPorts Item

        /// <summary>
        /// Enables the setting and getting of the pins' characteristics
        /// </summary>
        internal class PCAPort
        {
            /// <summary>
            /// GUI label. InitalizePCAPorts sets it to the function ID as a string, and
            /// SetFortyBitChip_BitText can replace it without touching hardware.
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// Checked before writes by ToggleFunction, ToggleFunctions and
            /// SetSingleChannelOfFortyBitChip; Reset, ToggleFunctionInternal, the port setters and
            /// the multiplexer methods ignore it.
            /// </summary>
            public FunctionState State { get; set; }

            public PCAPort(string text, FunctionState state)
            {
                Text = text;
                State = state;
            }
        }
        #endregion ChipPorts Item

        #region Constructors
        /// <summary>
        /// Initializes an instance of type ADQ_CDI_TCU,
        /// containing an I2C path and an Eeprom associated
        /// </summary>
        /// <param name="i2CModule">I2CModule to which the card or its downstream path is connected</param>
        /// <param name="data">An item data container with retrieved I2C bytes</param>
        /// <param name="i2CPath">An I2C path on which the card is stacked</param>
        public ADQ_CDI_TCU(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            // Stores the item data and derives FactorySignature from it before any chip is
            // touched.
            this.data = data;
            FactorySignature = ItemDataUtility.GetFactorySignature(data);

            this.i2CModule = i2CModule;

            // Each expander gets its own address on the same module and is keyed by FortyBitChip
            // for every later lookup.
            pca9698s.Add(FortyBitChip.Chip_0, new PCA9698(i2CModule, 0x20));
            pca9698s.Add(FortyBitChip.Chip_1, new PCA9698(i2CModule, 0x23));

            // Without a caller path, a new path on the same module is used as the upstream part,
            // so InsertFront below always receives a path.
            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }

            // Initializes a common path for both the PCA9698 chips and the multiplexers on the card
            pathCommon = new I2CPath(this.i2CModule);
            // The card's muxer entry is added first and the upstream path is then put in front of
            // it, so the resulting path runs from the caller's path to this card.
            pathCommon.InsertLast(i2CAddressMuxer, 1, 0);
            // Add path to the common path
            pathCommon.InsertFront(i2CPath);

            // From here on I2CPath is the common path, so every Enter and Leave in the methods
            // below routes through the card's muxer.
            I2CPath = pathCommon;
            
            //Initializes the eeprom with the common path
            eeprom = new Eeprom(this.i2CModule, 0x50, pathCommon);

            // SetPCAConfiguration uses I2CPath and pca9698s, so it must come after both are
            // assigned above.
            SetPCAConfiguration();

            // Allocates ChipPorts and fills it with disabled entries. ConfigurePCAPorts writes
            // into the rows created here, so the two calls cannot be swapped.
            InitalizePCAPorts();

            // The configuration may be changed by child classes
            ConfigurePCAPorts();
        }
        #endregion Constructors

        #region Calibration Method
        /// <summary>
        /// Implemented by subclasses; FACTORY is the calibration used when none is given.
        /// </summary>
        public abstract void GetBusVoltage(
            INAChip inaChip, out double voltageValue,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY);

         /// <summary>
         /// Differential reading of the chosen chip, with the same calibration default as
         /// GetBusVoltage.
         /// </summary>
         public abstract void GetDiffVoltage(
            INAChip inaChip, out double voltageValue,
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY);
		#endregion
		
        #region Functions

        /// <summary>
        /// Reinitializes the output ports of the two PCA9698 components to logical high.
        /// </summary>
        public void Reset()
        {
            // Turn on the output of function 40
            ToggleFunctionInternal(40, true);

            // Make sure the two PCA9698 chips in series are on, for half a second
            Tools.WaitAccurate(500);

            // Turn off the output of function 40
            ToggleFunctionInternal(40, false);

            // Turn off all the functions
            Toggle40bitChipPins(FortyBitChip.Chip_0,
                new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, false);

            // Function 40 maps to Chip_0, port index 4, pin 0 ((40 - 8) / 8 = 4), and the pulse
            // above skips the enabled check. A 0xFF mask on every port then clears all forty
            // outputs of each chip, including the pulsed pin, so every function ends low.
            Toggle40bitChipPins(FortyBitChip.Chip_1,
                new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, false);
        }

        /// <summary>
        /// Toggles a function (ON or OFF) in function of a boolean
        /// </summary>
        /// <param name="channel">Value between [0, 39]</param>
        /// <param name="on">Boolean value determining the state of the function</param>
        public void SetSingleChannelOfFortyBitChip(FortyBitChip chip, int channel, bool on)
        {
            // Both channel enums define exactly 0 to 39, so this rejects any channel outside one
            // chip's forty pins. A chip value other than Chip_0 or Chip_1 is not checked here.
            if ((chip == FortyBitChip.Chip_0 && !Enum.IsDefined(typeof(FortyBitChipChannel_U4), channel)) ||
                (chip == FortyBitChip.Chip_1 && !Enum.IsDefined(typeof(FortyBitChipChannel_U1), channel)))
            {
                // An invalid channel is ignored rather than reported, unlike ToggleFunction, which
                // throws.
                return;
            }

            // Channel 21 gives bit 5 of port 2, the same split that GetSingleChannelOf40BitChip
            // uses.
            int bit = channel % 8;
            PCA9698.Port port = (PCA9698.Port)((uint)channel / 8);

            // The enabled flag lives in ChipPorts, not on the chip, so this check needs no bus
            // traffic.
            FunctionState state = ChipPorts[(int) chip][(int) (uint) port][bit].State;

            // Checks if the function is in an enabled or disabled state.
            // Toggling a function on a disabled state could cause an error.
            if (state != FunctionState.ENABLED)
                return;

            // Reads the current port byte and writes back the modified byte, so the port's other
            // seven pins keep their levels.
            Toggle40BitChipBit(chip, port, bit, on);
        }

        /// <summary>
        /// Toggles a function (ON or OFF) in function of a boolean
        /// </summary> 
        /// <param name="functionId">Value between [8, 87]</param>
        /// <param name="toggleOn">Boolean value determining the state of the function</param>
        public void ToggleFunction(int functionId, bool toggleOn)
        {
            // GetFunctionState throws for IDs outside 8 to 87 before the enabled check is reached,
            // so both failures surface as ArgumentException.
            if (GetFunctionState(functionId) != FunctionState.ENABLED)
                throw new ArgumentException
                    ($"Invalid function number: trying to set a not enabled function: {functionId}");

            // Reached only for enabled functions; the internal method itself performs no checks.
            ToggleFunctionInternal(functionId, toggleOn);
        }

        /// <summary>
        /// Enables or disables a function, and disables all specified functions
        /// if the enable option is set to true.
        /// </summary>
        /// <param name="functionId">The function to be toggled</param>
        /// <param name="functionGroup">A list of functions that must be disabled if the first parameter is true</param>
        /// <param name="toggleOn">Enables or disables the first function</param>
        public void ToggleFunctionExclusive(int functionId, int[] functionGroup, bool toggleOn)
        {
            // Switching off leaves the rest of the group untouched. Switching on first clears
            // every other group member, so they are low before the chosen function goes high.
            if (toggleOn)
            {
                // The chosen function is filtered out so it is not switched off in the same batch.
                // Duplicates in the group are harmless because ToggleFunctions ORs them into
                // masks.
                var otherFunctions = functionGroup.Where(fid => fid != functionId);
                // If any group member is disabled or out of range, ToggleFunctions throws before
                // writing either chip, and the chosen function is left untouched.
                ToggleFunctions(otherFunctions, false);
            }

            // A disabled or out-of-range functionId still throws here, but only after the other
            // group members have already been switched off.
            ToggleFunction(functionId, toggleOn);
        }

        /// <summary>
        /// Toggles the function in batch [8, 87]
        /// </summary>
        /// <param name="functions">Functions to toggle</param>
        /// <param name="toggleOn">Boolean value determining the output state</param>
        public void ToggleFunctions(IEnumerable<int> functions, bool toggleOn)
        {
            // One five-byte mask per chip, one byte per port. Bits set here select the pins to
            // change, and all other pins keep their level.
            byte[][] outData = {new byte[5], new byte[5]};

            // Every ID is validated while the masks are built, so an invalid one throws before any
            // chip is written.
            foreach (int fid in functions)
            {
                if (GetFunctionState(fid) != FunctionState.ENABLED)
                    throw new ArgumentException
                        ($"Invalid function number: trying to set a not enabled function: {fid}");

                // Function 50 gives 50 - 8 = 42, which is chip 1, offset 2, port 0, pin 2, so
                // outData[1][0] gets 0x04. Function 9 gives chip 0, port 0, pin 1 and mask 0x02.
                int chipIndex = (fid - 8) / 40;
                int bitOffset = (fid - 8) % 40;
                int port = bitOffset / 8;
                int pin = bitOffset % 8;

                // OR combines several functions of the same port into one byte, and listing a
                // function twice only sets the same bit again.
                outData[chipIndex][port] |= (byte)(1 << pin);
            }

            // Both chips are read and written even when a mask is all zero, including for an empty
            // list; a zero mask writes back the levels just read.
            Toggle40bitChipPins(FortyBitChip.Chip_0, outData[0], toggleOn);
            Toggle40bitChipPins(FortyBitChip.Chip_1, outData[1], toggleOn);
        }

        /// <summary>
        /// Toggles the function state of a function ID.
        /// </summary>
        private void ToggleFunctionInternal(int functionId, bool toggleOn)
        {
            // Uses the same mapping as ToggleFunctions: function 40 gives chip 0, offset 32, port
            // 4, bit 0. No range or enabled check is made here.
            FortyBitChip chip = (FortyBitChip) ((functionId - 8) / 40);
            int offsetFromChip = (functionId - 8) % 40;
            PCA9698.Port port = (PCA9698.Port) (uint) (offsetFromChip / 8);

            int offsetFromPort = offsetFromChip % 8;

            Toggle40BitChipBit(chip, port, offsetFromPort, toggleOn);
        }

        /// <summary>
        /// Sets the 40bit chip port to logical high/low
        /// </summary>
        private void Toggle40BitChipBit(
            FortyBitChip chip, PCA9698.Port port, int bit, bool toggleOn)
        {
            // The read here and the write below each acquire the module separately; the other
            // seven bits are written back as read.
            GetFortyBitChipPort(chip, port, out byte data);
            if (toggleOn)
            {
                // With bit 3, switching on turns 0x10 into 0x18, and the else branch masks with
                // ~0x08, turning 0x18 back into 0x10.
                data |= (byte)(1 << bit);
            }
            else
            {
                // Hacky solution using bitwise AND
                data &= (byte)~(1 << bit);
            }

            // Writes the whole port byte back, because the chip is written one port at a time.
            SetFortyBitChipPort(chip, port, data);
        }

        /// <summary>
        /// Sets the 40bit chip port to logical high/low
        /// </summary>
        public void Toggle40bitChipPins(
            FortyBitChip chip, byte[] pins, bool toggleOn)
        {
            // One byte per port P0 to P4; any other length is rejected before the bus is touched.
            if (pins.Length != 5)
                throw new ArgumentException($"Argument <{nameof(pins)}> has an invalid size. Needs to be of length 5");

            // Indexing throws KeyNotFoundException for a chip value other than the two created in
            // the constructor, also before any bus access.
            PCA9698 pca9698 = pca9698s[chip];
            try
            {
                // The module is held across both the read and the write, so this five-port
                // read-modify-write happens in one acquisition, unlike Toggle40BitChipBit.
                i2CModule.Acquire();
                I2CPath.Enter();

                byte[] data = new byte[5];

                // All five ports are read in one call so that unmasked pins can be written back at
                // their current level.
                pca9698.GetPorts(out data[0], out data[1], out data[2], out data[3], out data[4]);

                for(int idx = 0; idx < 5; ++idx)
                {
                    // With a current byte of 0x0F and a mask of 0x81, switching on gives 0x8F and
                    // switching off gives 0x0E.
                    if (toggleOn)
                    {
                        data[idx] |= pins[idx];
                    }
                    else
                    {
                        data[idx] &= (byte)~pins[idx];
                    }
                }
                
                // All five ports are written back, even those whose mask byte is zero.
                pca9698.SetPorts(
                            data[0],
                            data[1],
                            data[2],
                            data[3],
                            data[4]);

                I2CPath.Leave();
            }
            finally
            {
                // Runs even when a chip call throws, so the module is always released.
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets one of the ports of one of the 40 bit chips to logic low or high
        /// </summary>
        public void SetFortyBitChipPort(
            FortyBitChip fortyBitChip, PCA9698.Port port, byte data)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();

                // An unknown chip value skips the write silently instead of throwing, unlike
                // Toggle40bitChipPins.
                if (pca9698s.TryGetValue(fortyBitChip, out PCA9698 pca9698))
                {
                    pca9698.SetPort((uint) port, data);
                }

                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets a single function
        /// </summary>
        /// <param name="functionId">Value between [8, 87]</param>
        /// <returns>Output state</returns>
        public bool GetFunctionToggled(int functionId)
        {
            // Checked here because the chip and offset derived below would otherwise fall outside
            // both chips.
            if (functionId < 8 || functionId > 87)
                throw new ArgumentException("Invalid function ID: value must be in [8, 87]");

            FortyBitChip chip = (FortyBitChip)((functionId - 8) / 40);
            // The offset within the chip is the channel 0 to 39; function 87 gives chip 1, channel
            // 39.
            int offsetFromChip = (functionId - 8) % 40;

            // Reads one port byte per call, so each call is a separate bus transaction;
            // GetFunctionsToggledDictionary reads all ports once for many functions.
            return GetSingleChannelOf40BitChip(chip, offsetFromChip);
        }

        /// <summary>
        /// Gets the state of a single channel of a 40 bit chip (PCA9698)
        /// </summary>
        public bool GetSingleChannelOf40BitChip(FortyBitChip chip, int channel)
        {
            // Same range check as SetSingleChannelOfFortyBitChip. An invalid channel reads as
            // false, which cannot be told apart from an output that is off.
            if ((chip == FortyBitChip.Chip_0 && !Enum.IsDefined(typeof(FortyBitChipChannel_U4), channel)) ||
                (chip == FortyBitChip.Chip_1 && !Enum.IsDefined(typeof(FortyBitChipChannel_U1), channel)))
            {
                return false;
            }

            int bit = channel % 8;
            PCA9698.Port port = (PCA9698.Port)((uint)channel / 8);

            GetFortyBitChipPort(chip, port, out byte data);

            // For port byte 0x24, bit 5 gives true and bit 4 gives false.
            return (data & (1 << bit)) != 0;
        }

        /// <summary>
        /// Retrieves the data containing the state of all the ports
        /// of one of the two 40 bit chips
        /// </summary>
        /// <param name="fortyBitChip">Chip which needs to be polled</param>
        /// <param name="port">Port to get the state</param>
        /// <param name="data">Read maximum 8-bit value</param>
        public void GetFortyBitChipPort(
            FortyBitChip fortyBitChip, PCA9698.Port port, out byte data)
        {
            // The out parameter must be assigned on every path. An unknown chip leaves it at 0,
            // which reads as all outputs off.
            data = 0;
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();

                if (pca9698s.TryGetValue(fortyBitChip, out PCA9698 pca9698))
                {
                    pca9698.GetPort((uint) port, out data);
                }

                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the output values of all the functions
        /// </summary>
        /// <returns>Dictionary containing the function
        /// IDs and Boolean tuples with the output state</returns>
        public Dictionary<int, bool> GetAllFunctionsToggled()
        {
            // Range(8, 80) yields the 80 IDs 8 to 87, one per pin of both chips.
            return GetFunctionsToggledDictionary(Enumerable.Range(8, 80));
        }

        /// <summary>
        /// Gets the output state of an array of functions
        /// whose values are in [8, 87]
        /// </summary>
        /// <param name="functions">A list of functions whose output state
        /// needs to be retrieved</param>
        /// <returns>Each index of the array is true
        /// if the output is on</returns>
        public bool[] GetFunctionsToggled(IEnumerable<int> functions)
        {
            // A duplicate ID makes building the dictionary throw, so this handles only lists
            // without repeats.
            Dictionary<int, bool> funcDict = GetFunctionsToggledDictionary(functions);
            // Index i of the result holds the state of the i-th requested ID, following the input
            // order.
            return functions.Select(f => funcDict[f]).ToArray();
        }

        /// <summary>
        /// Gets the output state of an array of functions
        /// whose values are in [8, 87]
        /// </summary>
        /// <param name="functions">A list of functions whose output state
        /// needs to be retrieved</param>
        /// <returns>Dictionary of tuples where the boolean is
        /// true if the function is toggled on</returns>
        public Dictionary<int, bool> GetFunctionsToggledDictionary(IEnumerable<int> functions)
        {
            int nFunctions = functions.Count();
            Dictionary<int, bool> outputStates = new Dictionary<int, bool>();
            // Snapshot of all five ports of both chips, indexed [chip][port], taken in one module
            // acquisition so every returned state comes from the same read.
            byte[][] data = {new byte[5], new byte[5]};
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                
                // Indexing assumes both chips exist, which the constructor ensures.
                pca9698s[FortyBitChip.Chip_0].GetPorts(out data[0][0], out data[0][1],
                    out data[0][2], out data[0][3], out data[0][4]);
                pca9698s[FortyBitChip.Chip_1].GetPorts(out data[1][0], out data[1][1],
                    out data[1][2], out data[1][3], out data[1][4]);

                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            // We can then iterate over the specific functions and store the result
            foreach (int fid in functions)
            {
                // IDs are checked only after the bus read, so an invalid ID still costs the full
                // read before the ArgumentException.
                if (fid < 8 || fid > 87)
                    throw new ArgumentException
                        ("Invalid function number: value must be element of [8, 87]");

                // Function 67 gives 59, which is chip 1, offset 19, port 2, pin 3, so the result
                // is bit 3 of data[1][2].
                int chipIndex = (fid - 8) / 40;
                int bitOffset = (fid - 8) % 40;
                int port = bitOffset / 8;
                int pin = bitOffset % 8;

                var chip = data[chipIndex];
                bool output = (chip[port] & (1 << pin)) != 0;
                // Add throws on a repeated ID, which ends the call without a result.
                outputStates.Add(fid, output);
            }
            return outputStates;
        }

        /// <summary>
        /// Sets the bit text to display on GUI
        /// </summary>
        public void SetFortyBitChip_BitText(
            FortyBitChip chip, PCA9698.Port port, uint bit, string text)
        {
            // Only the label changes. A bit above 7 or a port index above 4 throws
            // IndexOutOfRangeException.
            ChipPorts[(int) chip][(int) (uint) port][bit].Text = text;
        }

        /// <summary>
        /// Gets the bit texts to display on GUI
        /// </summary>
        public string[] GetFortyBitChip_PortTexts(
             FortyBitChip chip, PCA9698.Port port)
        {
            // Returns the eight labels of one port in pin order 0 to 7.
            return ChipPorts[(int) chip][(int) (uint) port].Select(p => p.Text).ToArray();
        }

        /// <summary>
        /// Sets the bit enabled state
        /// </summary>
        public void SetFortyBitChip_BitEnabledState(
            FortyBitChip chip, PCA9698.Port port, uint bit, bool enabledState)
        {
            // Changes only what the enabled checks allow; the pin's current output level is left
            // as it is.
            ChipPorts[(int) chip][(int) (uint) port][bit].State = enabledState ? FunctionState.ENABLED : FunctionState.DISABLED;
        }

        /// <summary>
        /// Gets a functions state
        /// </summary>
        public FunctionState GetFunctionState(int functionId)
        {
            // A pure lookup in ChipPorts with no bus access; function 87 gives chip 1, offset 39,
            // port 4, pin 7.
            if (functionId < 8 || functionId > 87)
                throw new ArgumentException("Invalid function number: value must be in [8, 87]");

            int chip = (functionId - 8) / 40;
            int offsetFromChip = (functionId - 8) % 40;
            int port = offsetFromChip / 8;

            int offsetFromPort = offsetFromChip % 8;

            return ChipPorts[chip][port][offsetFromPort].State;
        }

        /// <summary>
        /// Gets the text of the function state
        /// </summary>
        public string GetFunctionText(int functionId)
        {
            // Uses the same mapping as GetFunctionState. Returns the label, which is the ID as
            // text unless SetFortyBitChip_BitText or ConfigurePCAPorts changed it.
            if (functionId < 8 || functionId > 87)
                throw new ArgumentException("Invalid function number: value must be in [8, 87]");

            int chip = (functionId - 8) / 40;
            int offsetFromChip = (functionId - 8) % 40;
            int port = offsetFromChip / 8;

            int offsetFromPort = offsetFromChip % 8;

            return ChipPorts[chip][port][offsetFromPort].Text;
        }

        /// <summary>
        /// Gets the enabled states of a certain port
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="port"></param>
        public bool[] GetFortyBitChip_PortEnabledStates(
            FortyBitChip chip, PCA9698.Port port)
        {
            // One flag per pin, in pin order 0 to 7.
            return ChipPorts[(int) chip][(int) (uint) port].Select(
                p => p.State == FunctionState.ENABLED).ToArray();
        }

        /// <summary>
        /// Gets all the multiplexer states and creates an ORed state
        /// </summary>
        /// <param name="multiplexerChip"> Enum specifying the multiplexer chip </param>
        /// <param name="channel"> Channel that is active in the multiplexer </param>
        public void GetMultiplexerChannel(MultiplexerChip multiplexerChip, out int channel)
        {
            // Both multiplexer channels are encoded on port Three of Chip_0, the pins of functions
            // 32 to 39 in this class's mapping.
            GetFortyBitChipPort(FortyBitChip.Chip_0, PCA9698.Port.Three, out byte data);

            int channel0 = 0;
            int channel1 = 0;
            int channel2 = 0;

            switch (multiplexerChip)
            {
                case MultiplexerChip.Chip_0_U3:
                    // For U3, bit 0 weighs 1, bit 2 weighs 2 and bit 1 weighs 4, so port byte 0x06
                    // gives 0 + 2 + 4 = channel 6.
                    channel0 = (data & 0x01) == 0x00 ? 0b0000 : 0b0001;
                    channel1 = (data & 0x04) != 0x00 ? 0b0010 : 0b0000;
                    channel2 = (data & 0x02) != 0x00 ? 0b0100 : 0b0000;  
                    break;

                case MultiplexerChip.Chip_1_U9:
                    // For U9, bit 3 weighs 1, bit 5 weighs 2 and bit 4 weighs 4, so port byte 0x28
                    // gives 1 + 2 + 0 = channel 3.
                    channel0 = (data & 0x08) == 0x00 ? 0b0000 : 0b0001;
                    channel1 = (data & 0x20) != 0x00 ? 0b0010 : 0b0000;
                    channel2 = (data & 0x10) != 0x00 ? 0b0100 : 0b0000;
                    break; 
            }

            // A MultiplexerChip value outside the two cases leaves all three parts at 0, so the
            // channel reads as 0.
            channel = channel2 | channel1 | channel0;
        }

        /// <summary>
        /// Gets all the multiplexer states and creates an channel
        /// </summary>
        /// <param name="multiplexerChip"> Enum specifying the multiplexer chip </param>
        /// <param name="channel"> Channel that should be active in the multiplexer </param>
        public void SetMultiplexerChannel(MultiplexerChip multiplexerChip, int channel)
        {
            // The port is read first so the other multiplexer's three bits and the remaining pins
            // are written back unchanged. The enabled flags of functions 32 to 39 are not
            // consulted.
            GetFortyBitChipPort(FortyBitChip.Chip_0, PCA9698.Port.Three, out byte data);

            /* Bit masks */
            bool channel0 = (channel & 0x01) != 0x00;
            // Only the low three bits of channel count, so channel 9 selects the same as channel
            // 1.
            bool channel1 = (channel & 0x02) != 0x00;
            bool channel2 = (channel & 0x04) != 0x00;

            /* Set the 3 and return to the corresponding chip */
            switch (multiplexerChip)
            {
                case MultiplexerChip.Chip_0_U3:
                    // Clears bits 0 to 2, U3's three bits, before setting them, so bits of the
                    // previous channel do not carry over.
                    data &= 0b11111000;
                    // Mirrors the read mapping: channel 6 sets 0x04 and 0x02, giving 0x06 in the
                    // low bits.
                    data = channel0 ? (byte)(data | 0x01) : data;
                    data = channel1 ? (byte)(data | 0x04) : data;
                    data = channel2 ? (byte)(data | 0x02) : data;
                    break;

                case MultiplexerChip.Chip_1_U9:
                    // Clears bits 3 to 5, U9's bits; channel 5 (0b101) then sets 0x08 and 0x10.
                    data &= 0b11000111;
                    data = channel0 ? (byte)(data | 0x08) : data;
                    data = channel1 ? (byte)(data | 0x20) : data;
                    data = channel2 ? (byte)(data | 0x10) : data;
                    break;
            }

            /* Set the functions */
            SetFortyBitChipPort(FortyBitChip.Chip_0, PCA9698.Port.Three, data);
        }

		#endregion Functions

		/// <summary>
		/// Sets all five ports of both expanders to OutStructureConfig.Source and OutConfig.Output,
		/// Chip_1 before Chip_0. It enters I2CPath without acquiring the module and runs from the
		/// constructor; an override replaces this whole sequence.
		/// </summary>
		protected virtual void SetPCAConfiguration()
        {
            I2CPath.Enter();
            
            // This is required since the 205-01 card has the PCAs in series
            pca9698s[FortyBitChip.Chip_1].SetOutStructureConfig(
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source);
            pca9698s[FortyBitChip.Chip_1].SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);

            // Chip_0 is configured only after every setting of Chip_1 has been written.
            pca9698s[FortyBitChip.Chip_0].SetOutStructureConfig(
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source);
            pca9698s[FortyBitChip.Chip_0].SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);

            I2CPath.Leave();
        }

        /// <summary>
        /// Child classes may need to modify the port functionality
        /// </summary>
        protected virtual void ConfigurePCAPorts()
        {
             /* Configures the functions for the functions used */
            ChipPorts[0][0] = new[] {
                    new PCAPort("8", FunctionState.ENABLED),
                    new PCAPort("9", FunctionState.ENABLED),
                    new PCAPort("10", FunctionState.ENABLED),
                    new PCAPort("11", FunctionState.ENABLED),
                    new PCAPort("12", FunctionState.ENABLED),
                    new PCAPort("13", FunctionState.ENABLED),
                    new PCAPort("14", FunctionState.ENABLED),
                    new PCAPort("15", FunctionState.ENABLED)
            };

            // Each row replaces the disabled entries from InitalizePCAPorts with enabled entries
            // labelled with their function ID. An override can leave some pins disabled so that
            // ToggleFunction rejects them.
            ChipPorts[0][1] = new[] {
                new PCAPort("16", FunctionState.ENABLED),
                new PCAPort("17", FunctionState.ENABLED),
                new PCAPort("18", FunctionState.ENABLED),
                new PCAPort("19", FunctionState.ENABLED),
                new PCAPort("20", FunctionState.ENABLED),
                new PCAPort("21", FunctionState.ENABLED),
                new PCAPort("22", FunctionState.ENABLED),
                new PCAPort("23", FunctionState.ENABLED)
            };

            ChipPorts[0][2] = new[] {
                 new PCAPort("24", FunctionState.ENABLED),
                new PCAPort("25", FunctionState.ENABLED),
                new PCAPort("26", FunctionState.ENABLED),
                new PCAPort("27", FunctionState.ENABLED),
                new PCAPort("28", FunctionState.ENABLED),
                new PCAPort("29", FunctionState.ENABLED),
                new PCAPort("30", FunctionState.ENABLED),
                new PCAPort("31", FunctionState.ENABLED)
            };

            ChipPorts[0][3] = new[] {
                new PCAPort("32", FunctionState.ENABLED),
                new PCAPort("33", FunctionState.ENABLED),
                new PCAPort("34", FunctionState.ENABLED),
                new PCAPort("35", FunctionState.ENABLED),
                new PCAPort("36", FunctionState.ENABLED),
                new PCAPort("37", FunctionState.ENABLED),
                new PCAPort("38", FunctionState.ENABLED),
                new PCAPort("39", FunctionState.ENABLED)
            };

            ChipPorts[0][4] = new[] {
                new PCAPort("40", FunctionState.ENABLED),
                new PCAPort("41", FunctionState.ENABLED),
                new PCAPort("42", FunctionState.ENABLED),
                new PCAPort("43", FunctionState.ENABLED),
                new PCAPort("44", FunctionState.ENABLED),
                new PCAPort("45", FunctionState.ENABLED),
                new PCAPort("46", FunctionState.ENABLED),
                new PCAPort("47", FunctionState.ENABLED)
            };

            // Chip_1 rows cover functions 48 to 87, continuing the numbering after Chip_0's port 4
            // ends at 47.
            ChipPorts[1][0] = new[] {
                new PCAPort("48", FunctionState.ENABLED),
                new PCAPort("49", FunctionState.ENABLED),
                new PCAPort("50", FunctionState.ENABLED),
                new PCAPort("51", FunctionState.ENABLED),
                new PCAPort("52", FunctionState.ENABLED),
                new PCAPort("53", FunctionState.ENABLED),
                new PCAPort("54", FunctionState.ENABLED),
                new PCAPort("55", FunctionState.ENABLED)
            };

            ChipPorts[1][1] = new[] {
                new PCAPort("56", FunctionState.ENABLED),
                new PCAPort("57", FunctionState.ENABLED),
                new PCAPort("58", FunctionState.ENABLED),
                new PCAPort("59", FunctionState.ENABLED),
                new PCAPort("60", FunctionState.ENABLED),
                new PCAPort("61", FunctionState.ENABLED),
                new PCAPort("62", FunctionState.ENABLED),
                new PCAPort("63", FunctionState.ENABLED)
            };

            ChipPorts[1][2] = new[] {
                 new PCAPort("64", FunctionState.ENABLED),
                new PCAPort("65", FunctionState.ENABLED),
                new PCAPort("66", FunctionState.ENABLED),
                new PCAPort("67", FunctionState.ENABLED),
                new PCAPort("68", FunctionState.ENABLED),
                new PCAPort("69", FunctionState.ENABLED),
                new PCAPort("70", FunctionState.ENABLED),
                new PCAPort("71", FunctionState.ENABLED)
            };

            ChipPorts[1][3] = new[] {
                new PCAPort("72", FunctionState.ENABLED),
                new PCAPort("73", FunctionState.ENABLED),
                new PCAPort("74", FunctionState.ENABLED),
                new PCAPort("75", FunctionState.ENABLED),
                new PCAPort("76", FunctionState.ENABLED),
                new PCAPort("77", FunctionState.ENABLED),
                new PCAPort("78", FunctionState.ENABLED),
                new PCAPort("79", FunctionState.ENABLED)
            };

            // The labels repeat the defaults, so after this method all 80 pins are enabled.
            ChipPorts[1][4] = new[] {
                new PCAPort("80", FunctionState.ENABLED),
                new PCAPort("81", FunctionState.ENABLED),
                new PCAPort("82", FunctionState.ENABLED),
                new PCAPort("83", FunctionState.ENABLED),
                new PCAPort("84", FunctionState.ENABLED),
                new PCAPort("85", FunctionState.ENABLED),
                new PCAPort("86", FunctionState.ENABLED),
                new PCAPort("87", FunctionState.ENABLED)
            };
        }

        /// <summary>
        /// Initializes an array containing all the connected pins
        /// of each PCA chip port.
        /// </summary>
        private void InitalizePCAPorts()
        {
            // Replaces any earlier array, so calling this again would drop labels and flags set
            // since.
            ChipPorts = new PCAPort[2][][];
            // The counter runs across chips and ports, so labels go from 8 to 87 in the same order
            // as the function ID mapping.
            int funcIdx = 8;

            for (int pcaChip = 0; pcaChip <= 1; pcaChip++)
            {
                ChipPorts[pcaChip] = new PCAPort[5][]; // 5 ports - P0, P1, P2, P3, P4

                for (int port = 0; port <= 4; port++)
                {
                    // 8 pins, so we take 8 actions
                    ChipPorts[pcaChip][port] = new PCAPort[8];
                    for (int pin = 0; pin <= 7; pin++)
                    {
                        // Entries start DISABLED; without ConfigurePCAPorts, every toggle of a
                        // function would be rejected.
                        ChipPorts[pcaChip][port][pin] = new PCAPort(funcIdx.ToString(), FunctionState.DISABLED);
                        funcIdx++;     
                    }
                }
            }
        }
    }
}
