/*
 * Reads and switches the reference and load relays of one of five modules on a load board, and
 * identifies its eight channels. The constructor uses the module number to fix which port on
 * aDQ_UCM_X_A holds the module's reference relays and which port on aDQ_UCM_X_B holds its load
 * relays. It also creates two INA226 drivers at module-specific addresses on aDQ_UCM_X_B's I2C
 * bus. GetID reads both chips' bus voltages through GetPhysicalID, scales them to a 12 V reference
 * and matches them against a voltage table to get each channel's resistor and power. The relay
 * getters read all five ports and reorder the chosen port's pins into channel order; the setters
 * read, change only the selected channels' pins and write the port back, so other channels keep
 * their state.
 */
using System;
using System.Collections.Generic;
using static PELRERIO.Cards.ADQ_UCM_X;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using static PELRERIO.Circuits.Chips.PCA9698.PCA9698;

namespace PELRERIO.Cards.ADQ_LB_UCM_Components
{
	class ADQ_LB_BM_Module
	{
		#region fields

		/// <summary>
		/// Half-width in volts of the match window in GetID: a scaled ID voltage matches a key only
		/// when it lies strictly within key ± 0.325.
		/// </summary>
		private const double TOLERANCE = .325;
        /// <summary>
        /// Maps a scaled ID voltage in volts to four (resistor, power) pairs; GetIDFromDictionary
        /// picks the pair by channel % 4, so channels 0 and 4 share the first pair, 1 and 5 the
        /// second, and so on. Keys are at least 0.75 V apart and each window is 0.65 V wide, so the
        /// windows never overlap and at most one key can match; dictionary enumeration order
        /// therefore does not change the result.
        /// </summary>
        private static Dictionary<double, (
            (double resistor, double power),
            (double resistor, double power),
            (double resistor, double power),
            (double resistor, double power))> key_id_resistor_power = new Dictionary<double, ((double, double), (double, double), (double, double), (double, double))>
        {
            {
                // A reading within 0.325 V of zero matches this key, so such a channel reports
                // resistor 0 and power 0 rather than an exception.
                0,
                ((0,0),(0,0),(0,0),(0,0))

            },
            {
                6,
                ((2,100),(2,100),(2,100),(2,100))
            },
            {
                3,
                ((4,100),(4,100),(4,100),(4,100))
            },
            {
                9,
                ((8,100),(8,100),(8,100),(8,100))
            },
            {
                1.5,
                ((10,100),(10,100),(10,100),(10,100))
            },
            {
                4.5,
                ((16,100),(16,100),(16,100),(16,100))
            },
            {
                7.5,
                ((2,200),(2,200),(2,200),(2,200))
            },
            {
                10.5,
                ((4,200),(4,200),(4,200),(4,200))
            },
            {
                0.75,
                ((8,200),(8,200),(8,200),(8,200))
            },
            {
                2.25,
                ((10,200),(10,200),(10,200),(10,200))
            },
            {
                3.75,
                ((16,200),(16,200),(16,200),(16,200))
            },
            {
                // The only two entries whose channels differ; for key 5.25, channels 0/4 get 8,
                // 1/5 get 8, 2/6 get 10 and 3/7 get 2.
                5.25,
                ((8,200),(8,200),(10,200),(2,200))
            },
            {
                6.75,
                ((4,200),(4,200),(10,200),(10,200))
            }
        };
        /// <summary>
        /// Indexed by the module number 0 to 4; each array has exactly five entries, one per module
        /// case in the constructor. This array supplies the address for
        /// iNA226_channel_zero_to_three.
        /// </summary>
        public static byte[] inaAddressesLMZero = new byte[] { 0x43, 0x45, 0x47, 0x49, 0x4B };
        /// <summary>
        /// Supplies the address for iNA226_channel_four_to_seven, indexed the same way as
        /// inaAddressesLMZero.
        /// </summary>
        public static byte[] inaAddressesLMOne = new byte[] { 0x42, 0x44, 0x46, 0x48, 0x4A };

        /// <summary>
        /// Both drivers are created in the constructor on aDQ_UCM_X_B's I2C module;
        /// GetINA226WithCannel picks between them by channel nibble.
        /// </summary>
        public INA226 iNA226_channel_zero_to_three;
		public INA226 iNA226_channel_four_to_seven;
		private readonly ADQ_UCM_X aDQ_UCM_X_A;
		private readonly ADQ_UCM_X aDQ_UCM_X_B;
		/// <summary>
		/// Entered before and left after the two bus-voltage reads in GetPhysicalID.
		/// </summary>
		private readonly I2CPath pathINAChips;
		/// <summary>
		/// Port on aDQ_UCM_X_A that carries this module's reference relays; set once in the
		/// constructor and always one of Zero to Four.
		/// </summary>
		private Port portRef;
		/// <summary>
		/// Port on aDQ_UCM_X_B that carries this module's load relays; runs opposite to portRef, so
		/// module 0 uses reference port Four and load port Zero.
		/// </summary>
		private Port portLoad;

		#endregion

		#region constructor

		/// <summary>
		/// Constructor of a ADQ_BM_Module object
		/// </summary>
		/// <param name="aDQ_UCM_X_A"> The adq_ucm_x_chip family, where Pa,Pb are connected with J19, J20 </param>
		/// <param name="aDQ_UCM_X_B"> The adq_ucm_x_chip family, where Pb, Pc are connnected with J20 & J32 </param>
		/// <param name="pathINAChips"> i2c path of using ina226 chips </param>
		/// <param name="module"> The module will be created, will effect how to interpter the reference voltage and the load</param>
		public ADQ_LB_BM_Module(ADQ_UCM_X aDQ_UCM_X_A, ADQ_UCM_X aDQ_UCM_X_B, I2CPath pathINAChips, uint module)
		{
			// Reference port is 4 − module and load port is module, so module 2 uses Port.Two on
			// both objects.
			switch (module)
			{
				case 0:
					portRef  = Port.Four;
					portLoad = Port.Zero;
					break;
				case 1:
					portRef  = Port.Three;
					portLoad = Port.One;
					break;
				case 2:
					portRef  = Port.Two;
					portLoad = Port.Two;
					break;
				case 3:
					portRef  = Port.One;
					portLoad = Port.Three;
					break;
				case 4:
					portRef  = Port.Zero;
					portLoad = Port.Four;
					break;
				default:
					// Any module above 4 throws here, before the address arrays are indexed.
					throw new System.ArgumentException(nameof(module));
			}

			this.aDQ_UCM_X_A   = aDQ_UCM_X_A;
			this.aDQ_UCM_X_B   = aDQ_UCM_X_B;
			this.pathINAChips  = pathINAChips;

			// For module 3 this driver gets inaAddressesLMZero[3] = 0x49 and the next line gets
			// inaAddressesLMOne[3] = 0x48.
			iNA226_channel_zero_to_three = new INA226(aDQ_UCM_X_B.i2CModule, inaAddressesLMZero[module]);
			iNA226_channel_four_to_seven = new INA226(aDQ_UCM_X_B.i2CModule, inaAddressesLMOne[module]);
		}

		#endregion
		
		#region public methods

		/// <summary>
		/// Method to get the 8 channels physical identification
		/// </summary>
		public void GetPhysicalID(
			out double[] voltage,
			out double tolerance)
		{
			// Both chip reads happen between Enter and Leave on the same path.
			pathINAChips.Enter();
			try
			{

			// C0 lies only in the low nibble and C4 only in the high one, so these calls select
			// the channels 0–3 chip and the channels 4–7 chip respectively.
			GetINA226WithCannel(ADQ_LB_UCM.ChannelLB.C0).GetBusVoltageRegister(out var voltage1);
			GetINA226WithCannel(ADQ_LB_UCM.ChannelLB.C4).GetBusVoltageRegister(out var voltage2);

			voltage = new double[8];
			// One raw reading per chip is spread to its four channels, so voltage[0..3] are equal
			// and voltage[4..7] are equal. A raw value of 2400 gives 2400 × 1.25 / 1000 = 3.0 V.
			for (var i = 0; i < 4; i++)
			{
				// LSB step size is 1.25 mV
				voltage[i]   = voltage1 * 1.25 / 1000;
				voltage[i+4] = voltage2 * 1.25 / 1000;
			}

			}
			finally
			{
				pathINAChips.Leave();
			}
			// The tolerance returned is always the fixed TOLERANCE constant.
			tolerance = TOLERANCE;
		}

		/// <summary>
		/// Method to get the 8 channels physical identification
		/// </summary>
		/// <param name="uRef"> the reference voltage, usually 12V</param>
		/// <param name="resistor"> Resistor ID measured in Ohm </param>
		public void GetID(double uRef, out double[] resistor, out double[] power)
		{
			// A read failure inside GetPhysicalID propagates out of GetID before any lookup.
			GetPhysicalID(out var voltage, out var tolerance);

			resistor = new double[8];
			power = new double[8];

			// Scales readings to a 12 V reference. With uRef = 11 and a reading of 2.75 V, 2.75 ×
			// 12 / 11 = 3.0, which matches key 3 and gives (4, 100). With uRef = 0 the ratio is
			// infinite and no key can match, so the exception below is thrown.
			var ratioAbsorb = 12.0 / uRef;
			for (var index = 0U; index < 8U; index++)
			{
				var find = false;
				foreach (var key in key_id_resistor_power.Keys)
				{
					// Both bounds are strict. Scaled values in the gaps between windows, such as
					// 0.4 (between 0.325 and 0.425) or 8.25 (no key between 7.5 and 9), match
					// nothing.
					if (key < voltage[index] * ratioAbsorb + TOLERANCE && key > voltage[index] * ratioAbsorb - TOLERANCE)
					{
						(resistor[index], power[index]) = GetIDFromDictionary(index, key);
						find = true;
						break;
					}
				}
				if (!find)
				{
					// Throws at the first unmatched channel. The message shows voltage[0] and
					// voltage[4], which equal the readings of every channel in each group.
					throw new System.Exception($"Can't find a ID for C0-3: {voltage[0] * ratioAbsorb}, C4-7: {voltage[4] * ratioAbsorb} with the tolerance {TOLERANCE}.");
				}
			}

		}

		/// <summary>
		/// API methods for get the LB_UCM ports information
		/// </summary>
		public void GetPorts(
			out ADQ_LB_UCM.ChannelLB bitsPortRef,
			out ADQ_LB_UCM.ChannelLB bitsPortLoad)
		{
			byte bitsRef = 0;
			// All five ports are read, but only the one named by portRef is used.
			aDQ_UCM_X_A.GetPorts(
				out var valuePortA,
				out var valuePortB,
				out var valuePortC,
				out var valuePortD,
				out var valuePortE);
			// Bit k of the result is the pin that SetPorts' pattern[k] writes for the same port,
			// so a value read here can be passed straight back to SetPorts.
			switch (portRef)
			{
				case Port.Zero:
					bitsRef = valuePortA;
					break;
				case Port.One:
					bitsRef = valuePortB;
					break;
				case Port.Two:
					// Port Two keeps pins 0–3 in order and reverses pins 4–7. For example, pin 7
					// alone (0x80) becomes result bit 4 (0x10).
					bitsRef = bitsRef.SetBit(
						0,
						valuePortC.GetBit(0));
					bitsRef = bitsRef.SetBit(
						1,
						valuePortC.GetBit(1));
					bitsRef = bitsRef.SetBit(
						2,
						valuePortC.GetBit(2));
					bitsRef = bitsRef.SetBit(
						3,
						valuePortC.GetBit(3));
					bitsRef = bitsRef.SetBit(
						4,
						valuePortC.GetBit(7));
					bitsRef = bitsRef.SetBit(
						5,
						valuePortC.GetBit(6));
					bitsRef = bitsRef.SetBit(
						6,
						valuePortC.GetBit(5));
					bitsRef = bitsRef.SetBit(
						7,
						valuePortC.GetBit(4));
					break;
				case Port.Three:
					// Port Three is fully reversed: pin 0 alone (0x01) becomes result bit 7
					// (0x80).
					bitsRef = bitsRef.SetBit(
						0,
						valuePortD.GetBit(7));
					bitsRef = bitsRef.SetBit(
						1,
						valuePortD.GetBit(6));
					bitsRef = bitsRef.SetBit(
						2,
						valuePortD.GetBit(5));
					bitsRef = bitsRef.SetBit(
						3,
						valuePortD.GetBit(4));
					bitsRef = bitsRef.SetBit(
						4,
						valuePortD.GetBit(3));
					bitsRef = bitsRef.SetBit(
						5,
						valuePortD.GetBit(2));
					bitsRef = bitsRef.SetBit(
						6,
						valuePortD.GetBit(1));
					bitsRef = bitsRef.SetBit(
						7,
						valuePortD.GetBit(0));
					break;
				case Port.Four:
					bitsRef = valuePortE;
					break;
			}

			// Any port not matched by the switch would leave bitsRef at 0, but portRef is always
			// one of the five cases.
			bitsPortRef = (ADQ_LB_UCM.ChannelLB)bitsRef;

			byte bitsLoad = 0;
			// The load half uses the pin orders of GetLoadRelay, the inverse of SetLoadRelay's.
			aDQ_UCM_X_B.GetPorts(
				out var valuePortA_2,
				out var valuePortB_2,
				out var valuePortC_2,
				out var valuePortD_2,
				out var valuePortE_2);
			switch (portLoad)
			{
				case Port.Zero:
					bitsLoad = bitsLoad.SetBit(0, valuePortA_2.GetBit(3));
					bitsLoad = bitsLoad.SetBit(1, valuePortA_2.GetBit(2));
					bitsLoad = bitsLoad.SetBit(2, valuePortA_2.GetBit(1));
					bitsLoad = bitsLoad.SetBit(3, valuePortA_2.GetBit(0));
					bitsLoad = bitsLoad.SetBit(4, valuePortA_2.GetBit(7));
					bitsLoad = bitsLoad.SetBit(5, valuePortA_2.GetBit(6));
					bitsLoad = bitsLoad.SetBit(6, valuePortA_2.GetBit(5));
					bitsLoad = bitsLoad.SetBit(7, valuePortA_2.GetBit(4));
					break;
				case Port.One:
					bitsLoad = bitsLoad.SetBit(0, valuePortB_2.GetBit(3));
					bitsLoad = bitsLoad.SetBit(1, valuePortB_2.GetBit(2));
					bitsLoad = bitsLoad.SetBit(2, valuePortB_2.GetBit(1));
					bitsLoad = bitsLoad.SetBit(3, valuePortB_2.GetBit(0));
					bitsLoad = bitsLoad.SetBit(4, valuePortB_2.GetBit(7));
					bitsLoad = bitsLoad.SetBit(5, valuePortB_2.GetBit(6));
					bitsLoad = bitsLoad.SetBit(6, valuePortB_2.GetBit(5));
					bitsLoad = bitsLoad.SetBit(7, valuePortB_2.GetBit(4));
					break;
				case Port.Two:
					bitsLoad = bitsLoad.SetBit(
						0,
						valuePortC_2.GetBit(3));
					bitsLoad = bitsLoad.SetBit(
						1,
						valuePortC_2.GetBit(2));
					bitsLoad = bitsLoad.SetBit(
						2,
						valuePortC_2.GetBit(1));
					bitsLoad = bitsLoad.SetBit(
						3,
						valuePortC_2.GetBit(0));
					bitsLoad = bitsLoad.SetBit(
						4,
						valuePortC_2.GetBit(4));
					bitsLoad = bitsLoad.SetBit(
						5,
						valuePortC_2.GetBit(5));
					bitsLoad = bitsLoad.SetBit(
						6,
						valuePortC_2.GetBit(6));
					bitsLoad = bitsLoad.SetBit(
						7,
						valuePortC_2.GetBit(7));
					break;
				case Port.Three:
					bitsLoad = bitsLoad.SetBit(
						0,
						valuePortD_2.GetBit(4));
					bitsLoad = bitsLoad.SetBit(
						1,
						valuePortD_2.GetBit(5));
					bitsLoad = bitsLoad.SetBit(
						2,
						valuePortD_2.GetBit(6));
					bitsLoad = bitsLoad.SetBit(
						3,
						valuePortD_2.GetBit(7));
					bitsLoad = bitsLoad.SetBit(
						4,
						valuePortD_2.GetBit(0));
					bitsLoad = bitsLoad.SetBit(
						5,
						valuePortD_2.GetBit(1));
					bitsLoad = bitsLoad.SetBit(
						6,
						valuePortD_2.GetBit(2));
					bitsLoad = bitsLoad.SetBit(
						7,
						valuePortD_2.GetBit(3));
					break;
				case Port.Four:
					bitsLoad = bitsLoad.SetBit(0, valuePortE_2.GetBit(3));
					bitsLoad = bitsLoad.SetBit(1, valuePortE_2.GetBit(2));
					bitsLoad = bitsLoad.SetBit(2, valuePortE_2.GetBit(1));
					bitsLoad = bitsLoad.SetBit(3, valuePortE_2.GetBit(0));
					bitsLoad = bitsLoad.SetBit(4, valuePortE_2.GetBit(7));
					bitsLoad = bitsLoad.SetBit(5, valuePortE_2.GetBit(6));
					bitsLoad = bitsLoad.SetBit(6, valuePortE_2.GetBit(5));
					bitsLoad = bitsLoad.SetBit(7, valuePortE_2.GetBit(4));
					break;
			}

			bitsPortLoad = (ADQ_LB_UCM.ChannelLB)bitsLoad;
		}

		/// <summary>
		/// API methods for set the LB_UCM ports information
		/// </summary>
		/// <param name="relayValue"> This function now can control all the select channels with the same relayValue</param>
		public void SetPorts(
			ADQ_LB_UCM.ChannelLB bitsPortRef,
			ADQ_LB_UCM.ChannelLB bitsPortLoad,
			GlobalEnums.RelayValue relayValue)
		{
			// Every RelayValue other than Off turns the selected relays on, and the same state is
			// applied to both the reference and the load selection.
			var relayOn = relayValue != GlobalEnums.RelayValue.Off;

			var byteRef = (byte)bitsPortRef;
			// Reading first makes this a read-modify-write: SetBitsInByte starts from the current
			// port byte, so channels not in bitsPortRef keep their state.
			this.aDQ_UCM_X_A.GetPorts(
				out var valuePortA,
				out var valuePortB,
				out var valuePortC,
				out var valuePortD,
				out var valuePortE);

			byte valueRef = 0;
			switch (portRef)
			{
				case Port.Zero:
					valueRef = SetBitsInByte(
						bitsPortRef,
						valuePortA,
						new byte[]
						{
							0, 1, 2, 3, 4, 5, 6, 7
						},
						relayOn);
					break;
				case Port.One:
					valueRef = SetBitsInByte(
						bitsPortRef,
						valuePortB,
						new byte[]
						{
							0, 1, 2, 3, 4, 5, 6, 7
						},
						relayOn);
					break;
				case Port.Two:
					// This pattern is the inverse of GetPorts' Port.Two mapping, so channel C4
					// drives pin 7 and C7 drives pin 4.
					valueRef = SetBitsInByte(
						bitsPortRef,
						valuePortC,
						new byte[]
						{
							0, 1, 2, 3, 7, 6, 5, 4
						},
						relayOn);
					break;
				case Port.Three:
					valueRef = SetBitsInByte(
						bitsPortRef,
						valuePortD,
						new byte[]
						{
							7, 6, 5, 4, 3, 2, 1, 0
						},
						relayOn);
					break;
				case Port.Four:
					valueRef = SetBitsInByte(
						bitsPortRef,
						valuePortE,
						new byte[]
						{
							0, 1, 2, 3, 4, 5, 6, 7
						},
						relayOn);
					break;
			}

			// The reference port is written before aDQ_UCM_X_B is read, so the two ports change in
			// sequence and not together.
			aDQ_UCM_X_A.SetPort(
				portRef,
				valueRef);

			var byteLoad = (byte)bitsPortLoad;
			aDQ_UCM_X_B.GetPorts(
				out var valuePortA2,
				out var valuePortB2,
				out var valuePortC2,
				out var valuePortD2,
				out var valuePortE2);

			// valueRef is reused here to hold the load port byte.
			valueRef = 0;
			switch (portLoad)
			{
				case Port.Zero:
					valueRef = SetBitsInByte(
						bitsPortLoad,
						valuePortA2,
						new byte[]
						{
							3, 2, 1, 0, 7, 6, 5, 4
						},
						relayOn);
					break;
				case Port.One:
					valueRef = SetBitsInByte(
						bitsPortLoad,
						valuePortB2,
						new byte[]
						{
							3, 2, 1, 0, 7, 6, 5, 4
						},
						relayOn);
					break;
				case Port.Two:
					valueRef = SetBitsInByte(
						bitsPortLoad,
						valuePortC2,
						new byte[]
						{
							3, 2, 1, 0, 4, 5, 6, 7
						},
						relayOn);
					break;
				case Port.Three:
					valueRef = SetBitsInByte(
						bitsPortLoad,
						valuePortD2,
						new byte[]
						{
							4, 5, 6, 7, 0, 1, 2, 3
						},
						relayOn);
					break;
				case Port.Four:
					valueRef = SetBitsInByte(
						bitsPortLoad,
						valuePortE2,
						new byte[]
						{
							3, 2, 1, 0, 7, 6, 5, 4
						},
						relayOn);
					break;
			}

			// Only the module's load port on aDQ_UCM_X_B is written; the other four ports keep
			// their values.
			aDQ_UCM_X_B.SetPort(
				portLoad,
				valueRef);
		}

		/// <summary>
		/// API methods for get the channels status related to Relay B that connects external power and ADQ-UCM-X chips
		/// </summary>
		/// <param name="channel"> bits represent the status of external power connection with mother board </param>
		public void GetRefRelay(out ADQ_LB_UCM.ChannelLB channel)
		{
			byte portvalue = 0;
			aDQ_UCM_X_A.GetPorts(
				out var valuePortA,
				out var valuePortB,
				out var valuePortC,
				out var valuePortD,
				out var valuePortE);

			// Same pin orders as the reference half of GetPorts; the bit-by-bit copy for Port.One
			// gives the same result as copying the byte directly.
			switch (portRef)
			{
				case Port.Zero:
					portvalue = valuePortA;
					break;
				case Port.One:
					portvalue = portvalue.SetBit(0, valuePortB.GetBit(0));
					portvalue = portvalue.SetBit(1, valuePortB.GetBit(1));
					portvalue = portvalue.SetBit(2, valuePortB.GetBit(2));
					portvalue = portvalue.SetBit(3, valuePortB.GetBit(3));
					portvalue = portvalue.SetBit(4, valuePortB.GetBit(4));
					portvalue = portvalue.SetBit(5, valuePortB.GetBit(5));
					portvalue = portvalue.SetBit(6, valuePortB.GetBit(6));
					portvalue = portvalue.SetBit(7, valuePortB.GetBit(7));
					break;
				case Port.Two:
					portvalue = portvalue.SetBit(0, valuePortC.GetBit(0));
					portvalue = portvalue.SetBit(1, valuePortC.GetBit(1));
					portvalue = portvalue.SetBit(2, valuePortC.GetBit(2));
					portvalue = portvalue.SetBit(3, valuePortC.GetBit(3));
					portvalue = portvalue.SetBit(4, valuePortC.GetBit(7));
					portvalue = portvalue.SetBit(5, valuePortC.GetBit(6));
					portvalue = portvalue.SetBit(6, valuePortC.GetBit(5));
					portvalue = portvalue.SetBit(7, valuePortC.GetBit(4));
					break;
				case Port.Three:
					portvalue = portvalue.SetBit(0, valuePortD.GetBit(7));
					portvalue = portvalue.SetBit(1, valuePortD.GetBit(6));
					portvalue = portvalue.SetBit(2, valuePortD.GetBit(5));
					portvalue = portvalue.SetBit(3, valuePortD.GetBit(4));
					portvalue = portvalue.SetBit(4, valuePortD.GetBit(3));
					portvalue = portvalue.SetBit(5, valuePortD.GetBit(2));
					portvalue = portvalue.SetBit(6, valuePortD.GetBit(1));
					portvalue = portvalue.SetBit(7, valuePortD.GetBit(0));
					break;
				case Port.Four:
					portvalue = valuePortE;
					break;
			}

			channel = (ADQ_LB_UCM.ChannelLB)portvalue;
		}
		/// <summary>
		/// API methods for set the channels status related to Relay B that connects external power and ADQ-UCM-X chips
		/// </summary>
		/// <param name="channel"> bits represent the status of external power connection with mother board </param>
		/// <param name="relayValue"> 1 = Open, 0 = Closed </param>
		public void SetRefRelay(ADQ_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
		{
			// Same read-modify-write as the reference half of SetPorts: only pins of channels
			// flagged in channel change, and all other pins are written back unchanged.
			this.aDQ_UCM_X_A.GetPorts(out var valuePortA, out var valuePortB, out var valuePortC, out var valuePortD, out var valuePortE);

			byte portvalue = 0;
			// Off clears the selected pins; every other RelayValue sets them.
			var relayOn = relayValue != GlobalEnums.RelayValue.Off;
			switch (portRef)
			{
				case Port.Zero:
					portvalue = SetBitsInByte(channel, valuePortA,
						new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, relayOn);
					break;
				case Port.One:
					portvalue = SetBitsInByte(channel, valuePortB,
						new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, relayOn);
					break;
				case Port.Two:
					portvalue = SetBitsInByte(channel, valuePortC,
						new byte[] { 0, 1, 2, 3, 7, 6, 5, 4 }, relayOn);
					break;
				case Port.Three:
					portvalue = SetBitsInByte(channel, valuePortD,
						new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, relayOn);
					break;
				case Port.Four:
					portvalue = SetBitsInByte(channel, valuePortE,
						new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 }, relayOn);
					break;
			}

			aDQ_UCM_X_A.SetPort(portRef, portvalue);
		}

		/// <summary>
		/// API methods for get the channels status related to Relay A that temperature sensor and load
		/// </summary>
		/// <param name="channel"> bits represent the channel status </param>
		public void GetLoadRelay(out ADQ_LB_UCM.ChannelLB channel)
		{
			// Reads aDQ_UCM_X_B, which holds the load relays, and not aDQ_UCM_X_A.
			this.aDQ_UCM_X_B.GetPorts(out var valuePortA, out var valuePortB, out var valuePortC, out var valuePortD, out var valuePortE);

			byte portvalue = 0;
			switch (portLoad)
			{
				case Port.Zero:
					// On Ports Zero, One and Four, pins 0–3 and pins 4–7 are each reversed; pin 0
					// alone (0x01) gives result bit 3 (0x08). These orders mirror the patterns in
					// SetLoadRelay.
					portvalue = portvalue.SetBit(0, valuePortA.GetBit(3));
					portvalue = portvalue.SetBit(1, valuePortA.GetBit(2));
					portvalue = portvalue.SetBit(2, valuePortA.GetBit(1));	
					portvalue = portvalue.SetBit(3, valuePortA.GetBit(0));
					portvalue = portvalue.SetBit(4, valuePortA.GetBit(7));
					portvalue = portvalue.SetBit(5, valuePortA.GetBit(6));
					portvalue = portvalue.SetBit(6, valuePortA.GetBit(5));
					portvalue = portvalue.SetBit(7, valuePortA.GetBit(4));
					break;
				case Port.One:
					portvalue = portvalue.SetBit(0, valuePortB.GetBit(3));
					portvalue = portvalue.SetBit(1, valuePortB.GetBit(2));
					portvalue = portvalue.SetBit(2, valuePortB.GetBit(1));
					portvalue = portvalue.SetBit(3, valuePortB.GetBit(0));
					portvalue = portvalue.SetBit(4, valuePortB.GetBit(7));
					portvalue = portvalue.SetBit(5, valuePortB.GetBit(6));
					portvalue = portvalue.SetBit(6, valuePortB.GetBit(5));
					portvalue = portvalue.SetBit(7, valuePortB.GetBit(4));
					break;
				case Port.Two:
					// Port Two reverses only the low nibble: pin 2 gives bit 1, and pins 4–7 stay
					// in place.
					portvalue = portvalue.SetBit(0, valuePortC.GetBit(3));
					portvalue = portvalue.SetBit(1, valuePortC.GetBit(2));
					portvalue = portvalue.SetBit(2, valuePortC.GetBit(1));
					portvalue = portvalue.SetBit(3, valuePortC.GetBit(0));
					portvalue = portvalue.SetBit(4, valuePortC.GetBit(4));
					portvalue = portvalue.SetBit(5, valuePortC.GetBit(5));
					portvalue = portvalue.SetBit(6, valuePortC.GetBit(6));
					portvalue = portvalue.SetBit(7, valuePortC.GetBit(7));
					break;
				case Port.Three:
					// Port Three swaps the nibbles without reversing them: pin 4 gives bit 0 and
					// pin 0 gives bit 4.
					portvalue = portvalue.SetBit(0, valuePortD.GetBit(4));
					portvalue = portvalue.SetBit(1, valuePortD.GetBit(5));
					portvalue = portvalue.SetBit(2, valuePortD.GetBit(6));
					portvalue = portvalue.SetBit(3, valuePortD.GetBit(7));
					portvalue = portvalue.SetBit(4, valuePortD.GetBit(0));
					portvalue = portvalue.SetBit(5, valuePortD.GetBit(1));
					portvalue = portvalue.SetBit(6, valuePortD.GetBit(2));
					portvalue = portvalue.SetBit(7, valuePortD.GetBit(3));
					break;
				case Port.Four:
					portvalue = portvalue.SetBit(0, valuePortE.GetBit(3));
					portvalue = portvalue.SetBit(1, valuePortE.GetBit(2));
					portvalue = portvalue.SetBit(2, valuePortE.GetBit(1));
					portvalue = portvalue.SetBit(3, valuePortE.GetBit(0));
					portvalue = portvalue.SetBit(4, valuePortE.GetBit(7));
					portvalue = portvalue.SetBit(5, valuePortE.GetBit(6));
					portvalue = portvalue.SetBit(6, valuePortE.GetBit(5));
					portvalue = portvalue.SetBit(7, valuePortE.GetBit(4));
					break;
			}

			channel = (ADQ_LB_UCM.ChannelLB)portvalue;
		}

		/// <summary>
		/// API methods for set the channels status related to Relay A that temperature sensor and load
		/// </summary>
		/// <param name="channel"> bits represent the channel status </param>
		/// <param name="relayValue"> this function only take effect on select channels in the same time</param>
		public void SetLoadRelay(ADQ_LB_UCM.ChannelLB channel, GlobalEnums.RelayValue relayValue)
		{
			// Read-modify-write on aDQ_UCM_X_B's load port, using the inverse of GetLoadRelay's
			// mapping for each port.
			this.aDQ_UCM_X_B.GetPorts(out var valuePortA, out var valuePortB, out var valuePortC, out var valuePortD, out var valuePortE);

			byte portvalue = 0;
			var relayOn = relayValue != GlobalEnums.RelayValue.Off;
			switch (portLoad)
			{
				case Port.Zero:
					portvalue = SetBitsInByte(channel, valuePortA,
						new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, relayOn);
					break;
				case Port.One:
					portvalue = SetBitsInByte(channel, valuePortB,
						new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, relayOn);
					break;
				case Port.Two:
					// C0 drives pin 3 and C4 drives pin 4 on Port Two, matching GetLoadRelay's
					// Port.Two order.
					portvalue = SetBitsInByte(channel, valuePortC,
						new byte[] { 3, 2, 1, 0, 4, 5, 6, 7 }, relayOn);
					break;
				case Port.Three:
					// On Port Three the channels 0–3 drive pins 4–7 and the channels 4–7 drive
					// pins 0–3.
					portvalue = SetBitsInByte(channel, valuePortD,
						new byte[] { 4, 5, 6, 7, 0, 1, 2, 3 }, relayOn);
					break;
				case Port.Four:
					portvalue = SetBitsInByte(channel, valuePortE,
						new byte[] { 3, 2, 1, 0, 7, 6, 5, 4 }, relayOn);
					break;
			}

			aDQ_UCM_X_B.SetPort(portLoad, portvalue);
		}

		/// <summary>
		/// Gives both INA226 chips the same settings: averaging mode A4 and a 1.1 ms conversion
		/// time for both conversion-time settings.
		/// </summary>
		public void SetConfiguration()
		{
			iNA226_channel_zero_to_three.SetConfig(
				INA226.AveragingMode.A4,
				INA226.ConversionTime.CT1Dot1MilliSec,
				INA226.ConversionTime.CT1Dot1MilliSec);

			iNA226_channel_four_to_seven.SetConfig(
				INA226.AveragingMode.A4,
				INA226.ConversionTime.CT1Dot1MilliSec,
				INA226.ConversionTime.CT1Dot1MilliSec);
		}

		#endregion

		#region private methods
		/// <summary>
		/// Returns the chip for a channel set that lies wholly in one nibble.
		/// </summary>
		private INA226 GetINA226WithCannel(ADQ_LB_UCM.ChannelLB channel)
		{
			// The channels 0–3 chip is chosen only when the low nibble is non-zero and the high
			// nibble is empty.
			if ((((byte)channel & 0x0F) > 0) && ((channel & (ADQ_LB_UCM.ChannelLB)0xF0) == 0))
			{
				return iNA226_channel_zero_to_three;
			}
			if (((channel & (ADQ_LB_UCM.ChannelLB)0x0F) == 0) && (((byte)channel & 0xF0) > 0))
			{
				return iNA226_channel_four_to_seven;
			}
			// Mixed sets such as C0|C4 (0x11) and an empty set throw here.
			throw new System.ArgumentException(nameof(channel));
		}

		/// <summary>
		/// The key always comes from key_id_resistor_power.Keys in GetID, so the indexer lookup
		/// finds it.
		/// </summary>
		private (double, double) GetIDFromDictionary(uint channel, double key)
		{
			var (channel_0, channel_1, channel_2, channel_3) = key_id_resistor_power[key];
			// channel % 4 is always 0 to 3, so the default branch cannot be reached. For example,
			// channel 6 → 2 → the third pair.
			switch (channel % 4U)
			{
				case 0: return channel_0;
				case 1: return channel_1;
				case 2: return channel_2;
				case 3: return channel_3;
				default: throw new System.Exception("Error in GetIDFromDictionary.");
			}
		}
		/// <summary>
		/// Sets pin pattern[k] to setBitOn for each channel Ck in channel and leaves all other pins
		/// of currentValue as they were. For example, C0|C5 with pattern {7,6,5,4,3,2,1,0}, current
		/// 0x00 and on gives pins 7 and 2, which is 0x84.
		/// </summary>
		private byte SetBitsInByte(ADQ_LB_UCM.ChannelLB channel, byte currentValue,
			byte[] pattern, bool setBitOn)
		{
			// Every pattern needs exactly eight pin numbers, one per channel C0–C7.
			if (pattern.Length != 8)
			{
				throw new System.ArgumentException(nameof(pattern));
			}

			// HasFlag tests each channel bit separately, so any mix of channels can be switched in
			// one call.
			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C0))
			{
				currentValue = currentValue.SetBit(pattern[0], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C1))
			{
				currentValue = currentValue.SetBit(pattern[1], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C2))
			{
				currentValue = currentValue.SetBit(pattern[2], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C3))
			{
				currentValue = currentValue.SetBit(pattern[3], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C4))
			{
				currentValue = currentValue.SetBit(pattern[4], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C5))
			{
				currentValue = currentValue.SetBit(pattern[5], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C6))
			{
				currentValue = currentValue.SetBit(pattern[6], setBitOn);
			}

			if (channel.HasFlag(ADQ_LB_UCM.ChannelLB.C7))
			{
				currentValue = currentValue.SetBit(pattern[7], setBitOn);
			}

			// Returns the changed byte; the caller writes it to the port.
			return currentValue;
		}

		#endregion

	}
}
