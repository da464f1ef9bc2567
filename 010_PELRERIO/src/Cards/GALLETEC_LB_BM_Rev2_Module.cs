/*
 * Wraps one load-box module, identified by its slot number, and forwards every relay, fan and ID
 * request to the shared board object with that number attached. The constructor fetches the
 * module's two INA226 chips from that board and configures them while the INA path is entered.
 * GetID turns the per-channel ID voltages into resistor and power ratings. Each reading is scaled
 * to a 12 V reference and matched within a fixed tolerance against the voltage keys of a static
 * table. The table row that matches supplies the rating in the channel's column.
 */
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards
{
    public class ADQ_LB_BM_Rev2_Module
    {
        /// <summary>
        /// Half-width of the match window around each ID key, in scaled volts. The smallest gap
        /// between keys is 0.75, which is wider than the whole 0.65 window, so one reading can
        /// match at most one key.
        /// </summary>
        private const double TOLERANCE = 0.325;
        private readonly PELRERIO.Cards.Path.I2CPath pathINAChips;
        private readonly ADQ_LB_BB galleTec_LB_BB;
        public uint Module { get; private set; }
        PELRERIO.Circuits.Chips.INA226.INA226 ina_C0_C3;
        PELRERIO.Circuits.Chips.INA226.INA226 ina_C4_C7;
        public ADQ_LB_BM_Rev2_Module(PELRERIO.Cards.Path.I2CPath pathINAChips, uint module, ADQ_LB_BB galleTec_LB_BB)
        {
            this.galleTec_LB_BB = galleTec_LB_BB;
            Module = module;
            this.pathINAChips = pathINAChips;

            // Must run before SetConfiguration, which uses the two chip fields that this call
            // fills.
            galleTec_LB_BB.GetINA(module, out ina_C0_C3, out ina_C4_C7);

            // The chip configuration goes over the INA path, so the path is entered before it and
            // left after it.
            pathINAChips.Enter();
            SetConfiguration();
            pathINAChips.Leave();
        }
        /// <summary>
        /// Maps a scaled ID voltage to the (resistor, power) rating for columns C0 to C3. Channels
        /// 4 to 7 read the same columns through channel modulo 4. Key 0.00 gives all-zero ratings.
        /// </summary>
        static Dictionary<double, ((double resistor, double power) C0, (double resistor, double power) C1, (double resistor, double power) C2, (double resistor, double power) C3)> key_id_resistor_power = new Dictionary<double, ((double resistor, double power) C0, (double resistor, double power) C1, (double resistor, double power) C2, (double resistor, double power) C3)>
            {
                { 0.00, ( (0.000,   0.0   ),   (0.000,   0.0   ),   (0.000,   0.0   ),   (0.000,   0.0   )) },
                { 0.75, ( (8.000, 200.000 ),   (8.000, 200.000 ),   (8.000, 200.000 ),   (8.000, 200.000 )) },
                { 2.25, ( (10.000, 200.000),   (10.000, 200.000),   (10.000, 200.000),   (10.000, 200.000)) },
                { 3.75, ( (16.000, 200.000),   (16.000, 200.000),   (16.000, 200.000),   (16.000, 200.000)) },
                { 5.25, ( (8.000, 200.000 ),   (8.000, 200.000 ),   (10.000, 200.000),   (2.000, 200.000 )) },
                { 7.50, ( (2.000, 200.000 ),   (2.000, 200.000 ),   (2.000, 200.000 ),   (2.000, 200.000 )) },
                { 10.50,( (4.000, 200.000 ),   (4.000, 200.000 ),   (4.000, 200.000 ),   (4.000, 200.000 )) },
            };

        /// <summary>
        /// Returns one ID voltage per channel as the board reports it, plus the tolerance that
        /// GetID applies to those readings.
        /// </summary>
        public void GetPhysicalID(out double[] voltage, out double tolerance)
        {
            galleTec_LB_BB.GetPhysicalID(Module, out voltage);
            tolerance = TOLERANCE;
        }

        public void GetID(double uRef, out double[] resistor, out double[] power)
        {
            GetPhysicalID(out double[] physicalID, out double tolerance);
            resistor = new double[8];
            power = new double[8];
            // Scales readings to a 12 V reference. With the default uRef of 12 the factor is 1.
            // With a uRef of 11.5, a reading of 2.16 becomes about 2.25.
            double facteur = 12.0 / uRef;
            for (uint i = 0; i < 8; i++)
            {
                bool found = false;
                foreach (double key in key_id_resistor_power.Keys)
                {
                    // The bounds are strict. A scaled reading of 2.30 lies in (1.925, 2.575),
                    // picks key 2.25 and gives resistor 10 and power 200. A reading of exactly key
                    // ± TOLERANCE, or one in a gap such as 0.40, matches nothing.
                    if (key < physicalID[i] * facteur + TOLERANCE && key > physicalID[i] * facteur - TOLERANCE)
                    {
                        (resistor[i], power[i]) = GetIDFromDictionary(i, key);
                        found = true;
                        break;
                    }
                }
                // A channel without a match aborts the whole call, so the caller never receives
                // partly filled arrays.
                if (!found)
                {
                    throw new Exception($"Can't find a ID for C0-3: {physicalID[0] * facteur}, C4-7: {physicalID[4] * facteur} with the Uref {uRef} and tolerance {TOLERANCE}.");
                }
            }
        }
        public void GetPorts(out ADQ_LB_UCM.ChannelLB bitsPortRef, out ADQ_LB_UCM.ChannelLB bitsPortLoad)
        {
            galleTec_LB_BB.GetRefRelay(Module, out bitsPortRef);
            galleTec_LB_BB.GetLoadRelay(Module, out bitsPortLoad);
        }
        /// <summary>
        /// Both masks get the same relay value, and the reference relays are written before the
        /// load relays.
        /// </summary>
        public void SetPorts(ADQ_LB_UCM.ChannelLB bitsPortRef, ADQ_LB_UCM.ChannelLB bitsPortLoad, PELRERIO.Cards.Constants.GlobalEnums.RelayValue relayValue)
        {
            galleTec_LB_BB.SetRefRelay(Module, bitsPortRef, relayValue);
            galleTec_LB_BB.SetLoadRelay(Module, bitsPortLoad, relayValue);
        }

        public void GetRefRelay(out ADQ_LB_UCM.ChannelLB channel)
        {
            galleTec_LB_BB.GetRefRelay(Module, out channel);
        }

        public void SetRefRelay(ADQ_LB_UCM.ChannelLB channel, PELRERIO.Cards.Constants.GlobalEnums.RelayValue relayValue)
        {
            galleTec_LB_BB.SetRefRelay(Module, channel, relayValue);
        }

        public void GetLoadRelay(out ADQ_LB_UCM.ChannelLB channel)
        {
            galleTec_LB_BB.GetLoadRelay(Module, out channel);
        }

        public void SetLoadRelay(ADQ_LB_UCM.ChannelLB channel, PELRERIO.Cards.Constants.GlobalEnums.RelayValue relayValue)
        {
            galleTec_LB_BB.SetLoadRelay(Module, channel, relayValue);
        }
        public void SetFan(bool on)
        {
            galleTec_LB_BB.SupressFan(Module, on);
        }

        private void SetConfiguration()
        {
            // Sets four-sample averaging with both conversion times at 1.1 ms, and gives both
            // chips identical settings.
            ina_C0_C3.SetConfig(PELRERIO.Circuits.Chips.INA226.INA226.AveragingMode.A4, PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime.CT1Dot1MilliSec, PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime.CT1Dot1MilliSec);
            ina_C4_C7.SetConfig(PELRERIO.Circuits.Chips.INA226.INA226.AveragingMode.A4, PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime.CT1Dot1MilliSec, PELRERIO.Circuits.Chips.INA226.INA226.ConversionTime.CT1Dot1MilliSec);
        }

        private (double resisor, double power) GetIDFromDictionary(uint channel, double key)
        {
            var value = key_id_resistor_power[key];
            // Channels 4 to 7 wrap to columns 0 to 3. For example, channel 5 with key 5.25 uses
            // column C1 and gives resistor 8 and power 200. Modulo 4 always lands on a switch
            // case, so the final throw is not reached.
            uint index = channel % 4;
            switch (index)
            {
                case 0:
                    return value.C0;
                case 1:
                    return value.C1;
                case 2:
                    return value.C2;
                case 3:
                    return value.C3;
            }
            throw new Exception("Error in GetIDFromDictionary.");
        }

        /// <summary>
        /// The pattern must have exactly 8 entries. Each channel flag set in the mask selects the
        /// bit number at the same index of the pattern, and that bit is set or cleared; bits for
        /// unset flags keep their value. For example, C1 | C3 with pattern[1] = 5 and pattern[3] =
        /// 0 changes bits 5 and 0.
        /// </summary>
        private byte SetBitsInByte(ADQ_LB_UCM.ChannelLB channel, byte currentValue, byte[] pattern, bool setBitOn)
        {
            if (!(pattern.Length == 8))
                throw new System.ArgumentException("pattern");

            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C0))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[0], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C1))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[1], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C2))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[2], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C3))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[3], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C4))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[4], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C5))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[5], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C6))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[6], setBitOn);
            if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C7))
                currentValue = PELRERIO.Utilities.BitOperations.SetBit(currentValue, pattern[7], setBitOn);
            return currentValue;
        }
    }
}
