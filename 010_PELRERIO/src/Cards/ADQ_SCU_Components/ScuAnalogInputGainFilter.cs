/*
 * Drives the gain and filter settings of 32 analog input channels through eight PCA9698 I/O
 * expanders on one I2C module, with two chips for each group of eight channels. Each channel owns
 * one expander port byte: the upper nibble holds its gain code and the lower nibble its filter
 * code, and on some ports a nibble is stored in reversed bit order. The setters read the current
 * port bytes of each affected group, replace only the nibble being changed on each selected
 * channel, and write those ports back. The getters read every port and rebuild 32-entry arrays in
 * channel order. All four public getters and setters bracket their chip access with EnterSCU and
 * LeaveSCU from the base module, and ResetScuModule reuses the setters to put every channel into a
 * known state.
 */
using ADQ_SCU_BB;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using System;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
	/// <summary>
	/// Module for handling analog input gain and filter information, made up of 8 PCA9698 IO IC
	/// </summary>
	internal class ScuAnalogInputGainFilter : ScuModule
	{
		/// <summary>
		/// Chips come in pairs per group. The Ch0To4 chip carries group channels 0-4 on ports zero
		/// to four, and the Ch5To7 chip carries channels 5-7 on ports zero to two.
		/// GetPCA9689FromAIModule maps groups 0-3 to the Ai4-Ai7 pairs.
		/// </summary>
		private PCA9698 pCA9698Ai4Ch0To4;
		private PCA9698 pCA9698Ai4Ch5To7;
		private PCA9698 pCA9698Ai5Ch0To4;
		private PCA9698 pCA9698Ai5Ch5To7;
		private PCA9698 pCA9698Ai6Ch0To4;
		private PCA9698 pCA9698Ai6Ch5To7;
		private PCA9698 pCA9698Ai7Ch0To4;
		private PCA9698 pCA9698Ai7Ch5To7;

		/// <summary>
		/// Creates the eight chip objects on the shared I2C module, each with its own bus address.
		/// The Ai7 pair sits at 16 and 17, while the other three pairs use 34 to 39. No port is
		/// configured here; port structure and direction are set in SetConfiguration.
		/// </summary>
		public ScuAnalogInputGainFilter(Interface_I2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
		{
			//create all the pca objects
			pCA9698Ai4Ch0To4 = new PCA9698(i2CModule, 34);
			pCA9698Ai4Ch5To7 = new PCA9698(i2CModule, 35);
			pCA9698Ai5Ch0To4 = new PCA9698(i2CModule, 36);
			pCA9698Ai5Ch5To7 = new PCA9698(i2CModule, 37);
			pCA9698Ai6Ch0To4 = new PCA9698(i2CModule, 38);
			pCA9698Ai6Ch5To7 = new PCA9698(i2CModule, 39);
			pCA9698Ai7Ch0To4 = new PCA9698(i2CModule, 16);
			pCA9698Ai7Ch5To7 = new PCA9698(i2CModule, 17);
		}

		/// <summary>
		/// Channel is a flag set, so one call can give any mix of the 32 channels the same gain.
		/// Channels that are not flagged keep their gain, and every channel keeps its filter
		/// nibble.
		/// </summary>
		public void SetAnalogInputGain(AIChannel channel, Gain gain)
		{
			//enter
			EnterSCU();

			WriteGain(channel, gain);

			//leave
			LeaveSCU();
		}

		/// <summary>
		/// Returns a fresh array of 32 gains indexed by channel number. Each GetGainFromModule call
		/// fills eight consecutive entries, with group n starting at 8*n, so group 2 lands in
		/// indexes 16 to 23.
		/// </summary>
		public void GetAnalogInputGain(out Gain[] gains)
		{
			EnterSCU();

			gains = new Gain[32];

			//fill with data
			GetGainFromModule(ref gains, 0, 0);
			GetGainFromModule(ref gains, 8, 1);
			GetGainFromModule(ref gains, 16, 2);
			GetGainFromModule(ref gains, 24, 3);

			LeaveSCU();
		}

		/// <summary>
		/// Uses the same read-modify-write scheme as the gain setter, but only the lower nibble of
		/// each selected port changes.
		/// </summary>
		public void SetAnalogInputFilter(AIChannel channel, Filter filter)
		{
			EnterSCU();

			WriteFilter(channel, filter);

			LeaveSCU();
		}

		/// <summary>
		/// This is the filter counterpart of GetAnalogInputGain and uses the same eight-entry
		/// layout per group.
		/// </summary>
		public void GetAnalogInputFilter(out Filter[] filters)
		{
			EnterSCU();

			filters = new Filter[32];

			//fill with data
			GetFilterFromModule(ref filters, 0, 0);
			GetFilterFromModule(ref filters, 8, 1);
			GetFilterFromModule(ref filters, 16, 2);
			GetFilterFromModule(ref filters, 24, 3);

			LeaveSCU();
		}

		/// <summary>
		/// Each Ch0To4 chip gets all five ports as sink outputs. Each Ch5To7 chip gets ports zero
		/// to two as outputs and DoNothing on ports three and four, because those chips carry only
		/// three channels. The Ai7 Ch5To7 chip differs from the others by asking for Source in its
		/// fifth port structure entry.
		/// </summary>
		internal override void SetConfiguration()
		{
			//Ai4 Ch 0-4
			pCA9698Ai4Ch0To4.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai4Ch0To4.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output
				);

			//Ai4 Ch 5-7
			pCA9698Ai4Ch5To7.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai4Ch5To7.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.DoNothing,
				PCA9698.OutConfig.DoNothing
				);

			//Ai5 Ch 0-4
			pCA9698Ai5Ch0To4.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai5Ch0To4.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output
				);

			//Ai5 Ch 5-7
			pCA9698Ai5Ch5To7.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai5Ch5To7.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.DoNothing,
				PCA9698.OutConfig.DoNothing
				);

			//Ai6 Ch 0-4
			pCA9698Ai6Ch0To4.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai6Ch0To4.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output
				);

			//Ai6 Ch 5-7
			pCA9698Ai6Ch5To7.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai6Ch5To7.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.DoNothing,
				PCA9698.OutConfig.DoNothing
				);

			//Ai7 Ch 0-4
			pCA9698Ai7Ch0To4.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink
				);
			pCA9698Ai7Ch0To4.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output
				);

			//Ai7 Ch 5-7
			pCA9698Ai7Ch5To7.SetOutStructureConfig(
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Sink,
				PCA9698.OutStructureConfig.Source
				);
			// The last two entries stay DoNothing, as on the other Ch5To7 chips, so only ports
			// zero to two of this chip are driven.
			pCA9698Ai7Ch5To7.SetOutConfig(
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.Output,
				PCA9698.OutConfig.DoNothing,
				PCA9698.OutConfig.DoNothing
				);
		}

		/// <summary>
		/// This function is called during reset. Use for re-setting any states.
		/// </summary>
		internal override void ResetScuModule()
		{
			// Filter is set to FMute before gain is reset to G0Dot0dB. Each call enters and leaves
			// the SCU on its own, so the reset makes two separately bracketed passes over all 32
			// channels.
			SetAnalogInputFilter(AIChannel.All, Filter.FMute);
			SetAnalogInputGain(AIChannel.All, Gain.G0Dot0dB);
		}

		/// <summary>
		/// Reverses bits 0-3 and drops bits 4-7, swapping bit0 with bit3 and bit1 with bit2. For
		/// input 3 (0011), (3&amp;1)&lt;&lt;3 gives 8 and (3&amp;2)&lt;&lt;1 gives 4, so the result
		/// is 12 (1100). Applying it twice gives back the original nibble, so the same helper
		/// serves both reading and writing mirrored ports.
		/// </summary>
		private byte MirrorFirst4Bits(byte input)
		{
			byte result = 0;
			result |= (byte)((input & 1) << 3);
			result |= (byte)((input & 2) << 1);
			result |= (byte)((input & 4) >> 1);
			result |= (byte)((input & 8) >> 3);

			return result;
		}

		/// <summary>
		/// Takes the lower nibble of a port byte as the filter code and reverses its bits first for
		/// mirrored ports. For example, port byte 0x5A gives nibble 10 (1010), which is returned as
		/// 10 unmirrored or 5 mirrored.
		/// </summary>
		private Filter FilterFromByte(byte portByte, bool isMirrored)
		{
			portByte &= 0b00001111;
			if (isMirrored)
				return (Filter)MirrorFirst4Bits(portByte);
			else
				return (Filter)portByte;
		}

		/// <summary>
		/// Takes the upper nibble and shifts it down before decoding. For 0x5A the nibble is 5
		/// (0101), which is returned as 5 unmirrored or 10 (1010) mirrored.
		/// </summary>
		private Gain GainFromByte(byte portByte, bool isMirrored)
		{
			portByte &= 0b11110000;
			portByte >>= 4;

			if (isMirrored)
				return (Gain)MirrorFirst4Bits(portByte);
			else
				return (Gain)portByte;
		}

		/// <summary>
		/// Clears the lower nibble but keeps the gain bits, then ORs in the filter code. With
		/// portByte 0x5A and filter 3, the unmirrored result is 0x53 and the mirrored one is 0x5C.
		/// On the mirrored path only bits 0-3 of the filter reach the port.
		/// </summary>
		private byte FilterIntoByte(Filter filter, byte portByte, bool isMirrored)
		{
			portByte &= 0b11110000;

			if (isMirrored)
				return (byte)(portByte | MirrorFirst4Bits((byte)filter));
			else
				return (byte)(portByte | (byte)filter);
		}

		/// <summary>
		/// Keeps the filter nibble and places the gain code in bits 4-7. With portByte 0x5A and
		/// gain 3 the result is 0x3A, or 0xCA when mirrored, because 3 reversed is 12. The shift
		/// happens in int, and the cast to byte drops anything above bit 7.
		/// </summary>
		private byte GainIntoByte(Gain gain, byte portByte, bool isMirrored)
		{
			portByte &= 0b00001111;

			if (isMirrored)
				return (byte)(portByte | (MirrorFirst4Bits((byte)gain) << 4));
			else
				return (byte)(portByte | ((byte)gain << 4));
		}

		/// <summary>
		/// Maps group index 0-3 to the Ai4-Ai7 chip pair. Both out parameters must be assigned on
		/// every path, so any other index throws ArgumentException instead.
		/// </summary>
		private void GetPCA9689FromAIModule(uint module, out PCA9698 channelZeroToFour, out PCA9698 channelFiveToSeven)
		{
			switch (module)
			{
				case 0:
					channelZeroToFour = pCA9698Ai4Ch0To4;
					channelFiveToSeven = pCA9698Ai4Ch5To7;
					break;

				case 1:
					channelZeroToFour = pCA9698Ai5Ch0To4;
					channelFiveToSeven = pCA9698Ai5Ch5To7;
					break;

				case 2:
					channelZeroToFour = pCA9698Ai6Ch0To4;
					channelFiveToSeven = pCA9698Ai6Ch5To7;
					break;

				case 3:
					channelZeroToFour = pCA9698Ai7Ch0To4;
					channelFiveToSeven = pCA9698Ai7Ch5To7;
					break;

				default:
					throw new ArgumentException("Only module 0-3.");
			}
		}

		/// <summary>
		/// Reads the port bytes from both chips of the group and stores them in channel order,
		/// which is not port order. Channels 0, 1 and 2 come from ports two, three and four,
		/// channel 3 from port one and channel 4 from port zero. Channels 5, 6 and 7 come from
		/// ports two, one and zero of the second chip. The array needs room for index plus eight
		/// entries.
		/// </summary>
		private void GetFilterFromModule(ref Filter[] filters, int index, uint module)
		{
			GetPCA9689FromAIModule(module, out PCA9698 ch0To4, out PCA9698 ch5To7);

			// The local names follow the position of each GetPorts output, not the analog channel
			// number. The fourth and fifth outputs of the second chip are discarded.
			ch0To4.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
			ch5To7.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

			int i = index;
			filters[i++] = FilterFromByte(ch2, false);
			// For the filter nibble, only ports three and four of the first chip are mirrored,
			// here channels 1 and 2 of the group.
			filters[i++] = FilterFromByte(ch3, true);
			filters[i++] = FilterFromByte(ch4, true);
			filters[i++] = FilterFromByte(ch1, false);
			filters[i++] = FilterFromByte(ch0, false);
			filters[i++] = FilterFromByte(ch7, false);
			filters[i++] = FilterFromByte(ch6, false);
			filters[i++] = FilterFromByte(ch5, false);
		}

		/// <summary>
		/// Uses the same port-to-channel order as GetFilterFromModule. The gain nibble, however, is
		/// mirrored on channels 0, 1, 2 and 5, that is, ports two, three and four of the first chip
		/// and port two of the second.
		/// </summary>
		private void GetGainFromModule(ref Gain[] gains, int index, uint module)
		{
			GetPCA9689FromAIModule(module, out PCA9698 ch0To4, out PCA9698 ch5To7);

			ch0To4.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
			ch5To7.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

			int i = index;
			gains[i++] = GainFromByte(ch2, true);
			gains[i++] = GainFromByte(ch3, true);
			gains[i++] = GainFromByte(ch4, true);
			gains[i++] = GainFromByte(ch1, false);
			gains[i++] = GainFromByte(ch0, false);
			gains[i++] = GainFromByte(ch7, true);
			gains[i++] = GainFromByte(ch6, false);
			gains[i++] = GainFromByte(ch5, false);
		}

		/// <summary>
		/// Each of the four blocks runs only when its byte of the channel value is non-zero: bits
		/// 0-7 for group 0, bits 8-15 for group 1, and so on. The chips of a group with no flagged
		/// channel are neither read nor written.
		/// </summary>
		private void WriteFilter(AIChannel channel, Filter filter)
		{
			if (((uint)channel & 0xff) != 0)
			{
				GetPCA9689FromAIModule(0, out PCA9698 ch0To4, out PCA9698 ch5To7);

				// Ports are read once up front. Each flagged channel then rewrites its own port,
				// taking the other nibble from that read, so no port is written twice in one
				// block.
				ch0To4.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
				ch5To7.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

				// Channel-to-port order matches GetFilterFromModule. For example, Ch00 is written
				// to port two using the byte read into ch2, and ports three and four take the
				// mirrored nibble.
				if (channel.HasFlag(AIChannel.Ch00))
				{
					ch0To4.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch2, false));
				}
				if (channel.HasFlag(AIChannel.Ch01))
				{
					ch0To4.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch3, true));
				}
				if (channel.HasFlag(AIChannel.Ch02))
				{
					ch0To4.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch4, true));
				}
				if (channel.HasFlag(AIChannel.Ch03))
				{
					ch0To4.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch1, false));
				}
				if (channel.HasFlag(AIChannel.Ch04))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch0, false));
				}

				// On the second chip the order runs backwards: Ch05 writes port two, Ch06 port one
				// and Ch07 port zero.
				if (channel.HasFlag(AIChannel.Ch05))
				{
					ch5To7.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch7, false));
				}
				if (channel.HasFlag(AIChannel.Ch06))
				{
					ch5To7.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch6, false));
				}
				if (channel.HasFlag(AIChannel.Ch07))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch5, false));
				}
			}
			// Groups 1 to 3 repeat the group 0 pattern on their own chip pair; only the names of
			// the locals change.
			if (((uint)channel & 0xff00) != 0)
			{
				GetPCA9689FromAIModule(1, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch8, out byte ch9, out byte ch10, out byte ch11, out byte ch12);
				ch5To7.GetPorts(out byte ch13, out byte ch14, out byte ch15, out _, out _);

				if (channel.HasFlag(AIChannel.Ch08))
				{
					ch0To4.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch10, false));
				}
				if (channel.HasFlag(AIChannel.Ch09))
				{
					ch0To4.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch11, true));
				}
				if (channel.HasFlag(AIChannel.Ch10))
				{
					ch0To4.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch12, true));
				}
				if (channel.HasFlag(AIChannel.Ch11))
				{
					ch0To4.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch9, false));
				}
				if (channel.HasFlag(AIChannel.Ch12))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch8, false));
				}

				if (channel.HasFlag(AIChannel.Ch13))
				{
					ch5To7.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch15, false));
				}
				if (channel.HasFlag(AIChannel.Ch14))
				{
					ch5To7.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch14, false));
				}
				if (channel.HasFlag(AIChannel.Ch15))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch13, false));
				}
			}
			if (((uint)channel & 0xff0000) != 0)
			{
				GetPCA9689FromAIModule(2, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch16, out byte ch17, out byte ch18, out byte ch19, out byte ch20);
				ch5To7.GetPorts(out byte ch21, out byte ch22, out byte ch23, out _, out _);

				if (channel.HasFlag(AIChannel.Ch16))
				{
					ch0To4.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch18, false));
				}
				if (channel.HasFlag(AIChannel.Ch17))
				{
					ch0To4.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch19, true));
				}
				if (channel.HasFlag(AIChannel.Ch18))
				{
					ch0To4.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch20, true));
				}
				if (channel.HasFlag(AIChannel.Ch19))
				{
					ch0To4.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch17, false));
				}
				if (channel.HasFlag(AIChannel.Ch20))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch16, false));
				}

				if (channel.HasFlag(AIChannel.Ch21))
				{
					ch5To7.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch23, false));
				}
				if (channel.HasFlag(AIChannel.Ch22))
				{
					ch5To7.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch22, false));
				}
				if (channel.HasFlag(AIChannel.Ch23))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch21, false));
				}
			}
			// The 0xff000000 mask covers Ch24-Ch31, the last group, which is served by the Ai7
			// chips at addresses 16 and 17.
			if (((uint)channel & 0xff000000) != 0)
			{
				GetPCA9689FromAIModule(3, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch24, out byte ch25, out byte ch26, out byte ch27, out byte ch28);
				ch5To7.GetPorts(out byte ch29, out byte ch30, out byte ch31, out _, out _);

				if (channel.HasFlag(AIChannel.Ch24))
				{
					ch0To4.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch26, false));
				}
				if (channel.HasFlag(AIChannel.Ch25))
				{
					ch0To4.SetPort(PCA9698.Port.Three, FilterIntoByte(filter, ch27, true));
				}
				if (channel.HasFlag(AIChannel.Ch26))
				{
					ch0To4.SetPort(PCA9698.Port.Four, FilterIntoByte(filter, ch28, true));
				}
				if (channel.HasFlag(AIChannel.Ch27))
				{
					ch0To4.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch25, false));
				}
				if (channel.HasFlag(AIChannel.Ch28))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch24, false));
				}

				if (channel.HasFlag(AIChannel.Ch29))
				{
					ch5To7.SetPort(PCA9698.Port.Two, FilterIntoByte(filter, ch31, false));
				}
				if (channel.HasFlag(AIChannel.Ch30))
				{
					ch5To7.SetPort(PCA9698.Port.One, FilterIntoByte(filter, ch30, false));
				}
				if (channel.HasFlag(AIChannel.Ch31))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, FilterIntoByte(filter, ch29, false));
				}
			}
		}

		/// <summary>
		/// Matches WriteFilter block for block but changes the upper nibble instead. Besides ports
		/// three and four, port two on both chips of each group is written mirrored, matching what
		/// GetGainFromModule reads back.
		/// </summary>
		private void WriteGain(AIChannel channel, Gain gain)
		{
			if (((uint)channel & 0xff) != 0)
			{
				GetPCA9689FromAIModule(0, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch0, out byte ch1, out byte ch2, out byte ch3, out byte ch4);
				ch5To7.GetPorts(out byte ch5, out byte ch6, out byte ch7, out _, out _);

				if (channel.HasFlag(AIChannel.Ch00))
				{
					// Writing gain 3 to Ch00 over a port holding 0x5A stores 0xCA. GainFromByte
					// with mirroring turns the nibble 12 back into 3.
					ch0To4.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch2, true));
				}
				if (channel.HasFlag(AIChannel.Ch01))
				{
					ch0To4.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch3, true));
				}
				if (channel.HasFlag(AIChannel.Ch02))
				{
					ch0To4.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch4, true));
				}
				if (channel.HasFlag(AIChannel.Ch03))
				{
					ch0To4.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch1, false));
				}
				if (channel.HasFlag(AIChannel.Ch04))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch0, false));
				}

				if (channel.HasFlag(AIChannel.Ch05))
				{
					// Ch05 is the only second-chip channel in its group whose gain nibble is
					// mirrored.
					ch5To7.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch7, true));
				}
				if (channel.HasFlag(AIChannel.Ch06))
				{
					ch5To7.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch6, false));
				}
				if (channel.HasFlag(AIChannel.Ch07))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch5, false));
				}
			}
			// Same steps as group 0, applied to the Ai5 pair for Ch08-Ch15.
			if (((uint)channel & 0xff00) != 0)
			{
				GetPCA9689FromAIModule(1, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch8, out byte ch9, out byte ch10, out byte ch11, out byte ch12);
				ch5To7.GetPorts(out byte ch13, out byte ch14, out byte ch15, out _, out _);

				if (channel.HasFlag(AIChannel.Ch08))
				{
					ch0To4.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch10, true));
				}
				if (channel.HasFlag(AIChannel.Ch09))
				{
					ch0To4.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch11, true));
				}
				if (channel.HasFlag(AIChannel.Ch10))
				{
					ch0To4.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch12, true));
				}
				if (channel.HasFlag(AIChannel.Ch11))
				{
					ch0To4.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch9, false));
				}
				if (channel.HasFlag(AIChannel.Ch12))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch8, false));
				}

				if (channel.HasFlag(AIChannel.Ch13))
				{
					ch5To7.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch15, true));
				}
				if (channel.HasFlag(AIChannel.Ch14))
				{
					ch5To7.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch14, false));
				}
				if (channel.HasFlag(AIChannel.Ch15))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch13, false));
				}
			}
			// Same steps applied to the Ai6 pair for Ch16-Ch23.
			if (((uint)channel & 0xff0000) != 0)
			{
				GetPCA9689FromAIModule(2, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch16, out byte ch17, out byte ch18, out byte ch19, out byte ch20);
				ch5To7.GetPorts(out byte ch21, out byte ch22, out byte ch23, out _, out _);

				if (channel.HasFlag(AIChannel.Ch16))
				{
					ch0To4.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch18, true));
				}
				if (channel.HasFlag(AIChannel.Ch17))
				{
					ch0To4.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch19, true));
				}
				if (channel.HasFlag(AIChannel.Ch18))
				{
					ch0To4.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch20, true));
				}
				if (channel.HasFlag(AIChannel.Ch19))
				{
					ch0To4.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch17, false));
				}
				if (channel.HasFlag(AIChannel.Ch20))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch16, false));
				}

				if (channel.HasFlag(AIChannel.Ch21))
				{
					ch5To7.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch23, true));
				}
				if (channel.HasFlag(AIChannel.Ch22))
				{
					ch5To7.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch22, false));
				}
				if (channel.HasFlag(AIChannel.Ch23))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch21, false));
				}
			}
			// Same steps applied to the Ai7 pair for Ch24-Ch31, the last of the four groups.
			if (((uint)channel & 0xff000000) != 0)
			{
				GetPCA9689FromAIModule(3, out PCA9698 ch0To4, out PCA9698 ch5To7);

				ch0To4.GetPorts(out byte ch24, out byte ch25, out byte ch26, out byte ch27, out byte ch28);
				ch5To7.GetPorts(out byte ch29, out byte ch30, out byte ch31, out _, out _);

				if (channel.HasFlag(AIChannel.Ch24))
				{
					ch0To4.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch26, true));
				}
				if (channel.HasFlag(AIChannel.Ch25))
				{
					ch0To4.SetPort(PCA9698.Port.Three, GainIntoByte(gain, ch27, true));
				}
				if (channel.HasFlag(AIChannel.Ch26))
				{
					ch0To4.SetPort(PCA9698.Port.Four, GainIntoByte(gain, ch28, true));
				}
				if (channel.HasFlag(AIChannel.Ch27))
				{
					ch0To4.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch25, false));
				}
				if (channel.HasFlag(AIChannel.Ch28))
				{
					ch0To4.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch24, false));
				}

				if (channel.HasFlag(AIChannel.Ch29))
				{
					ch5To7.SetPort(PCA9698.Port.Two, GainIntoByte(gain, ch31, true));
				}
				if (channel.HasFlag(AIChannel.Ch30))
				{
					ch5To7.SetPort(PCA9698.Port.One, GainIntoByte(gain, ch30, false));
				}
				if (channel.HasFlag(AIChannel.Ch31))
				{
					ch5To7.SetPort(PCA9698.Port.Zero, GainIntoByte(gain, ch29, false));
				}
			}
		}
	}
}
