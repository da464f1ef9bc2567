/*
 * Drives the reference and load relays of one module, numbered 0 to 4, and identifies the fitted
 * parts from two measured voltages. The constructor maps the module number to one port on the
 * first expander object (reference relays), a mirrored port on the second (load relays), and two
 * INA226 chips addressed on the second object's I2C module. Relay methods read all five port bytes
 * and translate between channel flags and the wiring-specific bit order of the selected port.
 * Writes change only the requested bits before writing the whole port back. GetID calls
 * GetPhysicalID, scales the two bus voltages by 12/uRef and matches each one against a lookup
 * table within a fixed tolerance.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.ADQ_LB_UCM_Components
{
    /// <summary>
    /// Holds no relay state of its own: every getter reads the hardware through the two ADQ_UCM_X
    /// objects, so results reflect the port bytes at the moment of the call.
    /// </summary>
    class ADQ_LB_BM_Module
    {
        /// <summary>
        /// Half-width of the open window used to match a scaled voltage to a table key. Table keys
        /// are at least 0.75 apart, so windows of ±0.325 (0.65 wide) cannot overlap and at most one
        /// key can match a reading. The same value is handed back to callers of GetPhysicalID.
        /// </summary>
        private const double TOLERANCE = 0.325;

        /// <summary>
        /// INA226 addresses indexed by module number; entry m becomes the low-nibble chip of module
        /// m, so module 2 uses 71. The array is public and mutable and is read only by the
        /// constructor, so a change affects modules constructed afterwards.
        /// </summary>
        public static byte[] inaAddressesLMZero = new byte[] { 67, 69, 71, 73, 75 };
        /// <summary>
        /// Addresses for the high-nibble chip, indexed the same way; each entry is one below its
        /// partner in the other array, so module 2 uses 70.
        /// </summary>
        public static byte[] inaAddressesLMOne = new byte[] { 66, 68, 70, 72, 74 };

        /// <summary>
        /// Chip used for low-nibble channel sets; GetPhysicalID copies its single bus voltage into
        /// result indices 0 to 3.
        /// </summary>
        public INA226 iNA226_channel_zero_to_three;
        /// <summary>
        /// Chip used for high-nibble channel sets; its bus voltage fills result indices 4 to 7.
        /// </summary>
        public INA226 iNA226_channel_four_to_seven;

        /// <summary>
        /// Expander whose portRef byte carries the reference relays; the field is readonly, so the
        /// same object serves every call.
        /// </summary>
        private readonly ADQ_UCM_X aDQ_UCM_X_A;
        /// <summary>
        /// Expander whose portLoad byte carries the load relays; its I2C module also carries both
        /// INA226 chips.
        /// </summary>
        private readonly ADQ_UCM_X aDQ_UCM_X_B;

        /// <summary>
        /// Entered before and left after the bus-voltage reads in GetPhysicalID; no other method
        /// here uses it.
        /// </summary>
        private readonly I2CPath pathINAChips;

        /// <summary>
        /// Port of the reference relays on aDQ_UCM_X_A. Only the constructor assigns it, always to
        /// one of the five port values, so the switches below always hit a case.
        /// </summary>
        private PCA9698.Port portRef;
        /// <summary>
        /// Port of the load relays on aDQ_UCM_X_B; it mirrors portRef, so the two port numbers
        /// always sum to four.
        /// </summary>
        private PCA9698.Port portLoad;

        /// <summary>
        /// Validates module before storing anything, so the address arrays are never indexed out of
        /// range; a value above 4 throws ArgumentException and leaves no fields set.
        /// </summary>
        public ADQ_LB_BM_Module(ADQ_UCM_X aDQ_UCM_X_A, ADQ_UCM_X aDQ_UCM_X_B, I2CPath pathINAChips, uint module)
        {
            switch (module)
            {
                // The mapping is mirrored: module m uses port 4 - m for reference relays and port
                // m for load relays. For example, module 1 gives Three and One, and module 2 uses
                // port Two on both expanders.
                case 0:
                    portRef = PCA9698.Port.Four;
                    portLoad = PCA9698.Port.Zero;
                    break;
                case 1:
                    portRef = PCA9698.Port.Three;
                    portLoad = PCA9698.Port.One;
                    break;
                case 2:
                    portRef = PCA9698.Port.Two;
                    portLoad = PCA9698.Port.Two;
                    break;
                case 3:
                    portRef = PCA9698.Port.One;
                    portLoad = PCA9698.Port.Three;
                    break;
                case 4:
                    portRef = PCA9698.Port.Zero;
                    portLoad = PCA9698.Port.Four;
                    break;
                default: throw new ArgumentException("module");
            }
            this.aDQ_UCM_X_A = aDQ_UCM_X_A;
            this.aDQ_UCM_X_B = aDQ_UCM_X_B;
            this.pathINAChips = pathINAChips;
            // Both chips share aDQ_UCM_X_B's I2C module; module 0 gives addresses 67 and 66,
            // module 4 gives 75 and 74. Only the objects are created here; their configuration is
            // done by SetConfiguration.
            iNA226_channel_zero_to_three = new INA226(aDQ_UCM_X_B.i2CModule, inaAddressesLMZero[module]);
            iNA226_channel_four_to_seven = new INA226(aDQ_UCM_X_B.i2CModule, inaAddressesLMOne[module]);
        }


        /// <summary>
        /// Meassures the physical ID and returns it in Volt
        /// </summary>
        /// <param name="voltage">The value measured</param>
        /// <param name="tolerance">The tolerance</param>
        public void GetPhysicalID(out double[] voltage, out double tolerance)
        {
            // The path is entered before either chip is touched and left in the finally block, so
            // a failed register read still releases it.
            pathINAChips.Enter();
            try
            {
                // One bus voltage is read per chip: C0 selects the low-nibble chip and C4 the
                // high-nibble chip through GetINA226WithCannel.
                GetINA226WithCannel(ADQ_LB_UCM.ChannelLB.C0).GetBusVoltageRegister(out short voltageINAZero);
                GetINA226WithCannel(ADQ_LB_UCM.ChannelLB.C4).GetBusVoltageRegister(out short voltageINAOne);

                // Results are grouped by chip: indices 0 to 3 all hold the first chip's value and
                // 4 to 7 the second's. This is why GetID sees identical voltages within each
                // group.
                voltage = new double[8];
                for (int i = 0; i < 4; i++)
                {
                    // The INA226 bus-voltage register counts 1.25 mV per step, so raw times 1.25
                    // gives millivolts and dividing by 1000 gives volts; raw 4800 gives 6.0 V.
                    voltage[i] = voltageINAZero * 1.25 / 1000;
                    voltage[i + 4] = voltageINAOne * 1.25 / 1000;
                }
            }
            finally
            {
                pathINAChips.Leave();
            }
            // Assigned only after a successful read; if a read throws, the method exits through
            // the exception and no tolerance is returned.
            tolerance = TOLERANCE;
        }

        /// <summary>
        /// Resolves a resistor and power pair for each of the eight channels. Voltages are
        /// normalised to a 12 V reference by multiplying with 12/uRef, then matched against
        /// key_id_resistor_power within ±TOLERANCE. Example: a reading of 3.0 V with uRef 6 scales
        /// to 6.0, which lies between 5.675 and 6.325, so key 6 matches and channel 0 gets (2,
        /// 100). With uRef 0 every scaled value becomes infinite or NaN, no key matches and the
        /// method throws.
        /// </summary>
        public void GetID(double uRef, out double[] resistor, out double[] power)
        {
            GetPhysicalID(out double[] voltages, out double tolerance);

            resistor = new double[8];
            power = new double[8];
            double unitConverter = 12.0 / uRef;
            // Channels are resolved in order, and the first one without a match aborts the whole
            // call by throwing, so the caller gets no partial results.
            for (uint i = 0; i < 8; i++)
            {
                bool found = false;
                // Enumeration order does not matter because the non-overlapping windows let at
                // most one key match; the break only ends the search early.
                foreach (double key in key_id_resistor_power.Keys)
                {
                    // Both bounds are strict, so a scaled value exactly 0.325 from a key matches
                    // nothing. For example, 6.325 fails key 6 (it needs more than 6.0 below) and
                    // key 6.75 (it needs less than 6.65 above).
                    if (key < voltages[i] * unitConverter + TOLERANCE && key > voltages[i] * unitConverter - TOLERANCE)
                    {
                        (resistor[i], power[i]) = GetIDFromDictionary(i, key);
                        found = true;
                        break;
                    }
                }
                // Channels in a group share one reading, so a failure can only happen at channel 0
                // or 4. The message therefore shows the scaled value of each group, one of which
                // is the value that failed.
                if (!found) throw new Exception($"Can't find a ID for C0-3: {voltages[0] * unitConverter}, C4-7: {voltages[4] * unitConverter} with the tolerance {TOLERANCE}.");
            }
        }

        /// <summary>
        /// Maps a scaled voltage to four (resistor, power) pairs, one per channel position within a
        /// group of four; GetIDFromDictionary picks the pair with channel % 4. Eleven keys repeat
        /// one pair four times, keys 5.25 and 6.75 give different pairs per position, and key 0
        /// maps to all zeros. Measured values are never looked up directly, only compared through
        /// the tolerance window.
        /// </summary>
        private static Dictionary<double, ((double, double), (double, double), (double, double), (double, double))> key_id_resistor_power
            = new Dictionary<double, ((double, double), (double, double), (double, double), (double, double))>()
        {
            { 0, ((0, 0), (0, 0), (0, 0), (0, 0)) },
            { 6, ((2, 100), (2, 100), (2, 100), (2, 100)) },
            { 3, ((4, 100), (4, 100), (4, 100), (4, 100)) },
            { 9, ((8, 100), (8, 100), (8, 100), (8, 100)) },
            { 1.5, ((10, 100), (10, 100), (10, 100), (10, 100)) },
            { 4.5, ((16, 100), (16, 100), (16, 100), (16, 100)) },
            { 7.5, ((2, 200), (2, 200), (2, 200), (2, 200)) },
            { 10.5, ((4, 200), (4, 200), (4, 200), (4, 200)) },
            { 0.75, ((8, 200), (8, 200), (8, 200), (8, 200)) },
            { 2.25, ((10, 200), (10, 200), (10, 200), (10, 200)) },
            { 3.75, ((16, 200), (16, 200), (16, 200), (16, 200)) },
            { 5.25, ((8, 200), (8, 200), (10, 200), (2, 200)) },
            { 6.75, ((4, 200), (4, 200), (10, 200), (10, 200)) }
        };


        /// <summary>
        /// Reads back the current state of both relay groups as channel flags. Each expander's port
        /// bytes are fetched, and the module's byte is reordered so that result bit k comes from
        /// the port bit wired to channel k. The orders match the patterns in SetPorts, so a flag
        /// that is written reads back as the same flag.
        /// </summary>
        public void GetPorts(out ADQ_LB_UCM.ChannelLB bitsPortRef, out ADQ_LB_UCM.ChannelLB bitsPortLoad)
        {
            byte valueRef = 0;
            aDQ_UCM_X_A.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
            // Ports Zero, One and Four are wired in order and copied whole. Port Two keeps bits
            // 0-3 and reverses the upper nibble, so port2 = 0x80 gives 0x10. Port Three is fully
            // reversed, so port3 = 0x01 gives 0x80.
            switch (portRef)
            {
                case PCA9698.Port.Zero:
                    valueRef = port0;
                    break;
                case PCA9698.Port.One:
                    valueRef = port1;
                    break;
                case PCA9698.Port.Two:
                    valueRef = BitOperations.SetBit(valueRef, 0, BitOperations.GetBit(port2, 0));
                    valueRef = BitOperations.SetBit(valueRef, 1, BitOperations.GetBit(port2, 1));
                    valueRef = BitOperations.SetBit(valueRef, 2, BitOperations.GetBit(port2, 2));
                    valueRef = BitOperations.SetBit(valueRef, 3, BitOperations.GetBit(port2, 3));
                    valueRef = BitOperations.SetBit(valueRef, 4, BitOperations.GetBit(port2, 7));
                    valueRef = BitOperations.SetBit(valueRef, 5, BitOperations.GetBit(port2, 6));
                    valueRef = BitOperations.SetBit(valueRef, 6, BitOperations.GetBit(port2, 5));
                    valueRef = BitOperations.SetBit(valueRef, 7, BitOperations.GetBit(port2, 4));
                    break;
                case PCA9698.Port.Three:
                    valueRef = BitOperations.SetBit(valueRef, 0, BitOperations.GetBit(port3, 7));
                    valueRef = BitOperations.SetBit(valueRef, 1, BitOperations.GetBit(port3, 6));
                    valueRef = BitOperations.SetBit(valueRef, 2, BitOperations.GetBit(port3, 5));
                    valueRef = BitOperations.SetBit(valueRef, 3, BitOperations.GetBit(port3, 4));
                    valueRef = BitOperations.SetBit(valueRef, 4, BitOperations.GetBit(port3, 3));
                    valueRef = BitOperations.SetBit(valueRef, 5, BitOperations.GetBit(port3, 2));
                    valueRef = BitOperations.SetBit(valueRef, 6, BitOperations.GetBit(port3, 1));
                    valueRef = BitOperations.SetBit(valueRef, 7, BitOperations.GetBit(port3, 0));
                    break;
                case PCA9698.Port.Four:
                    valueRef = port4;
                    break;
            }
            bitsPortRef = (ADQ_LB_UCM.ChannelLB)valueRef;

            byte valueLoad = 0;
            // The out variables from the first read are reused; this second call overwrites each
            // of them with the load expander's bytes.
            aDQ_UCM_X_B.GetPorts(out port0, out port1, out port2, out port3, out port4);
            // The load side always reorders. Ports Zero, One and Four reverse each nibble in
            // place, so port0 = 0x01 gives 0x08. Port Two reverses only the lower nibble, and port
            // Three swaps the nibbles, so port3 = 0x01 gives 0x10.
            switch (portLoad)
            {
                case PCA9698.Port.Zero:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port0, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port0, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port0, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port0, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port0, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port0, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port0, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port0, 4));
                    break;
                case PCA9698.Port.One:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port1, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port1, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port1, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port1, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port1, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port1, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port1, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port1, 4));
                    break;
                case PCA9698.Port.Two:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port2, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port2, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port2, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port2, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port2, 4));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port2, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port2, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port2, 7));
                    break;
                case PCA9698.Port.Three:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port3, 4));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port3, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port3, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port3, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port3, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port3, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port3, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port3, 3));
                    break;
                case PCA9698.Port.Four:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port4, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port4, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port4, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port4, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port4, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port4, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port4, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port4, 4));
                    break;
            }
            bitsPortLoad = (ADQ_LB_UCM.ChannelLB)valueLoad;
        }


        /// <summary>
        /// Applies one relay value to both groups: the channels in bitsPortRef on the reference
        /// port and those in bitsPortLoad on the load port. Each side is a read-modify-write, so
        /// channels not named keep the state read from the expander. Any relayValue other than On
        /// clears the bits.
        /// </summary>
        public void SetPorts(ADQ_LB_UCM.ChannelLB bitsPortRef, ADQ_LB_UCM.ChannelLB bitsPortLoad, GlobalEnums.RelayValue relayValue)
        {
            bool setBitOn = relayValue == GlobalEnums.RelayValue.On;

            // The current bytes are needed because SetPort writes a whole byte; starting from zero
            // would switch off every other relay on that port.
            aDQ_UCM_X_A.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
            byte valuePort = 0;
            switch (portRef)
            {
                // For channel k, each pattern gives the port bit it drives. The patterns are the
                // inverse of the reorderings in GetPorts; for example, port Three's pattern sends
                // C0 to bit 7.
                case PCA9698.Port.Zero: valuePort = SetBitsInByte(bitsPortRef, port0, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBitOn); break;
                case PCA9698.Port.One: valuePort = SetBitsInByte(bitsPortRef, port1, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBitOn); break;
                case PCA9698.Port.Two: valuePort = SetBitsInByte(bitsPortRef, port2, new byte[] { 0, 1, 2, 3, 7, 6, 5, 4 }, setBitOn); break;
                case PCA9698.Port.Three: valuePort = SetBitsInByte(bitsPortRef, port3, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBitOn); break;
                case PCA9698.Port.Four: valuePort = SetBitsInByte(bitsPortRef, port4, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBitOn); break;
            }
            // Only the module's own port is written; the other four bytes read above are
            // discarded.
            aDQ_UCM_X_A.SetPort(portRef, valuePort);


            aDQ_UCM_X_B.GetPorts(out port0, out port1, out port2, out port3, out port4);
            valuePort = 0;
            switch (portLoad)
            {
                // Example: with port0 = 0x00, channels C1 and C4 and On, the pattern
                // {3,2,1,0,7,6,5,4} sets bits 2 and 7, and 0x84 is written.
                case PCA9698.Port.Zero: valuePort = SetBitsInByte(bitsPortLoad, port0, new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, setBitOn); break;
                case PCA9698.Port.One: valuePort = SetBitsInByte(bitsPortLoad, port1, new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, setBitOn); break;
                case PCA9698.Port.Two: valuePort = SetBitsInByte(bitsPortLoad, port2, new byte[] { 3, 2, 1, 0, 4, 5, 6, 7 }, setBitOn); break;
                case PCA9698.Port.Three: valuePort = SetBitsInByte(bitsPortLoad, port3, new byte[] { 4, 5, 6, 7, 0, 1, 2, 3 }, setBitOn); break;
                case PCA9698.Port.Four: valuePort = SetBitsInByte(bitsPortLoad, port4, new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, setBitOn); break;
            }
            aDQ_UCM_X_B.SetPort(portLoad, valuePort);
        }



        /// <summary>
        /// Gives the same result as the reference half of GetPorts. Port One is copied bit by bit
        /// in order, which equals copying the byte, and the other ports use the same orders as
        /// there.
        /// </summary>
        public void GetRefRelay(out ADQ_LB_UCM.ChannelLB channel)
        {
            aDQ_UCM_X_A.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
            byte valueRef = 0;
            switch (portRef)
            {
                case PCA9698.Port.Zero:
                    valueRef = port0;
                    break;
                case PCA9698.Port.One:
                    valueRef = BitOperations.SetBit(valueRef, 0, BitOperations.GetBit(port1, 0));
                    valueRef = BitOperations.SetBit(valueRef, 1, BitOperations.GetBit(port1, 1));
                    valueRef = BitOperations.SetBit(valueRef, 2, BitOperations.GetBit(port1, 2));
                    valueRef = BitOperations.SetBit(valueRef, 3, BitOperations.GetBit(port1, 3));
                    valueRef = BitOperations.SetBit(valueRef, 4, BitOperations.GetBit(port1, 4));
                    valueRef = BitOperations.SetBit(valueRef, 5, BitOperations.GetBit(port1, 5));
                    valueRef = BitOperations.SetBit(valueRef, 6, BitOperations.GetBit(port1, 6));
                    valueRef = BitOperations.SetBit(valueRef, 7, BitOperations.GetBit(port1, 7));
                    break;
                case PCA9698.Port.Two:
                    valueRef = BitOperations.SetBit(valueRef, 0, BitOperations.GetBit(port2, 0));
                    valueRef = BitOperations.SetBit(valueRef, 1, BitOperations.GetBit(port2, 1));
                    valueRef = BitOperations.SetBit(valueRef, 2, BitOperations.GetBit(port2, 2));
                    valueRef = BitOperations.SetBit(valueRef, 3, BitOperations.GetBit(port2, 3));
                    valueRef = BitOperations.SetBit(valueRef, 4, BitOperations.GetBit(port2, 7));
                    valueRef = BitOperations.SetBit(valueRef, 5, BitOperations.GetBit(port2, 6));
                    valueRef = BitOperations.SetBit(valueRef, 6, BitOperations.GetBit(port2, 5));
                    valueRef = BitOperations.SetBit(valueRef, 7, BitOperations.GetBit(port2, 4));
                    break;
                case PCA9698.Port.Three:
                    valueRef = BitOperations.SetBit(valueRef, 0, BitOperations.GetBit(port3, 7));
                    valueRef = BitOperations.SetBit(valueRef, 1, BitOperations.GetBit(port3, 6));
                    valueRef = BitOperations.SetBit(valueRef, 2, BitOperations.GetBit(port3, 5));
                    valueRef = BitOperations.SetBit(valueRef, 3, BitOperations.GetBit(port3, 4));
                    valueRef = BitOperations.SetBit(valueRef, 4, BitOperations.GetBit(port3, 3));
                    valueRef = BitOperations.SetBit(valueRef, 5, BitOperations.GetBit(port3, 2));
                    valueRef = BitOperations.SetBit(valueRef, 6, BitOperations.GetBit(port3, 1));
                    valueRef = BitOperations.SetBit(valueRef, 7, BitOperations.GetBit(port3, 0));
                    break;
                case PCA9698.Port.Four:
                    valueRef = port4;
                    break;
            }
            channel = (ADQ_LB_UCM.ChannelLB)valueRef;
        }

        /// <summary>
        /// Reference-only counterpart of SetPorts, with the same patterns; the load port is left
        /// untouched.
        /// </summary>
        public void SetRefRelay(ADQ_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {
            aDQ_UCM_X_A.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
            byte valuePort = 0;
            bool setBitOn = relayValue == GlobalEnums.RelayValue.On;
            switch (portRef)
            {
                case PCA9698.Port.Zero: valuePort = SetBitsInByte(channel, port0, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBitOn); break;
                case PCA9698.Port.One: valuePort = SetBitsInByte(channel, port1, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBitOn); break;
                case PCA9698.Port.Two: valuePort = SetBitsInByte(channel, port2, new byte[] { 0, 1, 2, 3, 7, 6, 5, 4 }, setBitOn); break;
                case PCA9698.Port.Three: valuePort = SetBitsInByte(channel, port3, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, setBitOn); break;
                case PCA9698.Port.Four: valuePort = SetBitsInByte(channel, port4, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, setBitOn); break;
            }

            // Writes back the modified byte; bits of channels absent from channel keep the value
            // read above.
            aDQ_UCM_X_A.SetPort(portRef, valuePort);
        }



        /// <summary>
        /// Reads only the load side, using the same bit orders as the load half of GetPorts. For
        /// example, a port Two byte of 0x10 yields 0x10 because its upper nibble is in order.
        /// </summary>
        public void GetLoadRelay(out ADQ_LB_UCM.ChannelLB channel)
        {
            aDQ_UCM_X_B.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);

            byte valueLoad = 0;
            switch (portLoad)
            {
                case PCA9698.Port.Zero:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port0, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port0, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port0, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port0, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port0, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port0, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port0, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port0, 4));
                    break;
                case PCA9698.Port.One:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port1, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port1, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port1, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port1, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port1, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port1, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port1, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port1, 4));
                    break;
                case PCA9698.Port.Two:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port2, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port2, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port2, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port2, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port2, 4));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port2, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port2, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port2, 7));
                    break;
                case PCA9698.Port.Three:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port3, 4));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port3, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port3, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port3, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port3, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port3, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port3, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port3, 3));
                    break;
                case PCA9698.Port.Four:
                    valueLoad = BitOperations.SetBit(valueLoad, 0, BitOperations.GetBit(port4, 3));
                    valueLoad = BitOperations.SetBit(valueLoad, 1, BitOperations.GetBit(port4, 2));
                    valueLoad = BitOperations.SetBit(valueLoad, 2, BitOperations.GetBit(port4, 1));
                    valueLoad = BitOperations.SetBit(valueLoad, 3, BitOperations.GetBit(port4, 0));
                    valueLoad = BitOperations.SetBit(valueLoad, 4, BitOperations.GetBit(port4, 7));
                    valueLoad = BitOperations.SetBit(valueLoad, 5, BitOperations.GetBit(port4, 6));
                    valueLoad = BitOperations.SetBit(valueLoad, 6, BitOperations.GetBit(port4, 5));
                    valueLoad = BitOperations.SetBit(valueLoad, 7, BitOperations.GetBit(port4, 4));
                    break;
            }

            channel = (ADQ_LB_UCM.ChannelLB)valueLoad;
        }

        /// <summary>
        /// Load-only counterpart of SetPorts. The pattern for port Three swaps the nibbles, so C0
        /// drives bit 4 and C4 drives bit 0.
        /// </summary>
        public void SetLoadRelay(ADQ_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {
            aDQ_UCM_X_B.GetPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4);
            byte valuePort = 0;
            bool setBitOn = relayValue == GlobalEnums.RelayValue.On;
            switch (portLoad)
            {
                case PCA9698.Port.Zero: valuePort = SetBitsInByte(channel, port0, new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, setBitOn); break;
                case PCA9698.Port.One: valuePort = SetBitsInByte(channel, port1, new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, setBitOn); break;
                case PCA9698.Port.Two: valuePort = SetBitsInByte(channel, port2, new byte[] { 3, 2, 1, 0, 4, 5, 6, 7 }, setBitOn); break;
                case PCA9698.Port.Three: valuePort = SetBitsInByte(channel, port3, new byte[] { 4, 5, 6, 7, 0, 1, 2, 3 }, setBitOn); break;
                case PCA9698.Port.Four: valuePort = SetBitsInByte(channel, port4, new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, setBitOn); break;
            }

            aDQ_UCM_X_B.SetPort(portLoad, valuePort);
        }

        /// <summary>
        /// Gives both chips averaging mode A4 and 1.1 ms for both conversion-time arguments. Unlike
        /// GetPhysicalID, it does not enter pathINAChips itself, so any path selection around it is
        /// up to the caller.
        /// </summary>
        public void SetConfiguration()
        {
            iNA226_channel_zero_to_three.SetConfig(INA226.AveragingMode.A4, INA226.ConversionTime.CT1Dot1MilliSec,
                INA226.ConversionTime.CT1Dot1MilliSec);
            iNA226_channel_four_to_seven.SetConfig(INA226.AveragingMode.A4, INA226.ConversionTime.CT1Dot1MilliSec,
                INA226.ConversionTime.CT1Dot1MilliSec);
        }

        /// <summary>
        /// Chooses the chip from the channel set's nibbles. Some low bits and no high bits give the
        /// first chip; some high bits and no low bits give the second. Mixed or empty sets throw
        /// ArgumentException: 0x05 and 0x30 resolve, but 0x11 and 0x00 do not.
        /// </summary>
        private INA226 GetINA226WithCannel(ADQ_LB_UCM.ChannelLB channel)
        {
            if (((byte)channel & 0x0f) > 0 && (channel & (ADQ_LB_UCM.ChannelLB)0xf0) == 0)
            {
                return iNA226_channel_zero_to_three;
            }
            else if ((channel & (ADQ_LB_UCM.ChannelLB)0x0f) == 0 && ((byte)channel & 0xf0) > 0)
            {
                return iNA226_channel_four_to_seven;
            }
            else
            {
                throw new ArgumentException("channel");
            }
        }

        /// <summary>
        /// Picks the pair for the channel's position within its group of four, so channels 2 and 6
        /// both get Item3. channel % 4 is always 0 to 3, so the default branch cannot be reached.
        /// </summary>
        private (double resistor, double power) GetIDFromDictionary(uint channel, double key)
        {
            // The key always comes from the dictionary's own Keys in GetID, so the indexer finds
            // it.
            var valueTuple = key_id_resistor_power[key];
            switch (channel % 4)
            {
                case 0: return valueTuple.Item1;
                case 1: return valueTuple.Item2;
                case 2: return valueTuple.Item3;
                case 3: return valueTuple.Item4;
                default: throw new Exception("Error in GetIDFromDictionary.");
            }
        }

        /// <summary>
        /// For each channel flag present, sets or clears the port bit that pattern names at that
        /// channel's index; bits of absent flags keep their value from currentValue. pattern must
        /// hold exactly eight entries, one per channel C0 to C7. The byte is passed by value, so
        /// the caller sees the change only through the return value.
        /// </summary>
        private byte SetBitsInByte(ADQ_LB_UCM.ChannelLB channel, byte currentValue, byte[] pattern, bool setBitOn)
        {
            if (pattern.Length != 8) throw new ArgumentException("pattern");
            // Flags are tested independently, so any combination of channels is applied in one
            // pass, in channel order.
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C0))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[0], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C1))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[1], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C2))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[2], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C3))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[3], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C4))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[4], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C5))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[5], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C6))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[6], setBitOn);
            }
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C7))
            {
                currentValue = BitOperations.SetBit(currentValue, pattern[7], setBitOn);
            }
            return currentValue;
        }

    }
}
