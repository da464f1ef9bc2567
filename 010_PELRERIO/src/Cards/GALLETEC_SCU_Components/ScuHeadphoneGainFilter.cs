/*
 * Sets and reads the filter and gain of each headphone side through one PCA9698, where port Four
 * holds the left side and port Three the right. Each port byte packs the filter in its high nibble
 * and the gain in its low nibble, with each value's four bits stored in reverse order. Setting one
 * value reads both ports, replaces only that nibble and writes the ports back, so the other
 * setting is kept. Getting reads a port and undoes the bit reversal. Every public call is wrapped
 * in EnterSCU and LeaveSCU.
 */
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Class to encapsulate the <see cref="ScuHeadphoneGainFilter"/>
    /// </summary>
    internal class ScuHeadphoneGainFilter : ScuModule
    {
        /// <summary>
        /// The <see cref="PCA9698"/> for <see cref="ADQ_SCU_BB.ADQ_SCU"/> headphone gain and filter
        /// </summary>
        private PCA9698 pCA9698;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuHeadphoneGainFilter"/> class.
        /// </summary>
        /// <param name="i2CModule">The <see cref="II2CModule"/>.</param>
        /// <param name="i2CPath">The <see cref="I2CPath"/> path to enter the <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.</param>
        public ScuHeadphoneGainFilter(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            //Create chips
            pCA9698 = new PCA9698(i2CModule, 35);
        }

        /// <summary>
        /// Sets the <see cref="Filter"/> of the left and right headphones.
        /// </summary>
        /// <param name="leftFilter">The desired <see cref="Filter"/> for the left headphones.</param>
        /// <param name="rightFilter">The desired <see cref="Filter"/> for the right headphones.</param>
        public void SetHeadphoneFilter(Filter leftFilter, Filter rightFilter)
        {
            EnterSCU();
            // Both ports are read before either is written. Only the raw bytes are kept and the
            // decoded filters are discarded, because the bytes are needed just to carry the gain
            // nibbles into SetFilterInPort.
            GetFilterInPort(PCA9698.Port.Four, out byte portGainFilterLeft, out _);
            GetFilterInPort(PCA9698.Port.Three, out byte portGainFilterRight, out _);
            SetFilterInPort(PCA9698.Port.Four, portGainFilterLeft, leftFilter);
            SetFilterInPort(PCA9698.Port.Three, portGainFilterRight, rightFilter);
            LeaveSCU();
        }

        /// <summary>
        /// Sets the <see cref="Gain"/> of the left and right headphones.
        /// </summary>
        /// <param name="leftGain">The desired <see cref="Gain"/> for the left headphones.</param>
        /// <param name="rightGain">The desired <see cref="Gain"/> for the right headphones</param>
        public void SetHeadphoneGain(Gain leftGain, Gain rightGain)
        {
            EnterSCU();
            // This follows SetHeadphoneFilter: the raw bytes are read so that SetGainInPort keeps
            // each filter nibble and replaces only the low nibble.
            GetGainInPort(PCA9698.Port.Four, out byte portGainFilterLeft, out _);
            GetGainInPort(PCA9698.Port.Three, out byte portGainFilterRight, out _);
            SetGainInPort(PCA9698.Port.Four, portGainFilterLeft, leftGain);
            SetGainInPort(PCA9698.Port.Three, portGainFilterRight, rightGain);
            LeaveSCU();
        }

        /// <summary>
        /// Gets the <see cref="Filter"/> of the left and right headphones.
        /// </summary>
        /// <param name="leftFilter">The result <see cref="Filter"/> for the left headphones.</param>
        /// <param name="rightFilter">The result <see cref="Filter"/> for the right headphones.</param>
        public void GetHeadphoneFilter(out Filter leftFilter, out Filter rightFilter)
        {
            EnterSCU();
            // Left comes from port Four and right from port Three, matching the setters, and the
            // raw bytes are discarded.
            GetFilterInPort(PCA9698.Port.Four, out _, out leftFilter);
            GetFilterInPort(PCA9698.Port.Three, out _, out rightFilter);
            LeaveSCU();
        }

        /// <summary>
        /// Gets the <see cref="Gain"/> of the left and right headphones.
        /// </summary>
        /// <param name="leftGain">The result <see cref="Gain"/> for the left headphones.</param>
        /// <param name="rightGain">The result <see cref="Gain"/> for the right headphones.</param>
        public void GetHeadphoneGain(out Gain leftGain, out Gain rightGain)
        {
            EnterSCU();
            GetGainInPort(PCA9698.Port.Four, out _, out leftGain);
            GetGainInPort(PCA9698.Port.Three, out _, out rightGain);
            LeaveSCU();
        }

        /// <summary>
        /// All needed instructions to set a specific <see cref="Filter"/> and <see cref="Gain"/> in an <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// </summary>
        internal override void SetConfiguration()
        {
            //Set output structures
            //H18 HG-L&R
            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.Sink,
                                              PCA9698.OutStructureConfig.Sink,
                                              PCA9698.OutStructureConfig.Sink,
                                              PCA9698.OutStructureConfig.Sink,
                                              PCA9698.OutStructureConfig.Sink);
            // Output structure Sink is applied to all five ports first. Then the fourth and fifth
            // arguments, the slots of Port.Three and Port.Four, become Output, the two ports the
            // gain and filter methods use. This method does not call EnterSCU or LeaveSCU itself.
            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing,
                                 PCA9698.OutConfig.DoNothing,
                                 PCA9698.OutConfig.DoNothing,
                                 PCA9698.OutConfig.Output,
                                 PCA9698.OutConfig.Output);
        }

        /// <summary>
        /// Resets <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// Sets the <see cref="Filter"/> to <see cref="Filter.FMute"/>.<br/>
        /// Sets the <see cref="Gain"/> to <see cref="Gain.G0Dot0dB"/>.
        /// </summary>
        internal override void ResetScuModule()
        {
            // Filter and gain are reset in two separate calls, each entering and leaving the path.
            // The gain call re-reads the ports, so it carries over whatever filter nibble they
            // read back after the first call.
            SetHeadphoneFilter(Filter.FMute, Filter.FMute);
            SetHeadphoneGain(Gain.G0Dot0dB, Gain.G0Dot0dB);
        }

        /// <summary>
        /// Converts <see cref="Filter"/> to byte.
        /// </summary>
        /// <param name="filter">The <see cref="Filter"/> to convert</param>
        /// <returns></returns>
        private byte ConvertFilterToByte(Filter filter)
        {
            // Example: a filter value of 3 (0b0011) mirrors to 0b1100 and shifts to 0b11000000.
            // The mirrored value is at most 15, so the shift only fills bits 4-7 and can simply be
            // ORed in by CombinePortByteFilterByte.
            return (byte)(MirrorFirst4Bits((byte)filter) << 4);
        }

        /// <summary>
        /// Converts <see cref="Gain"/> to byte.
        /// </summary>
        private byte ConvertGainToByte(Gain gain)
        {
            // The mirrored value is 0 to 15 and stays in the low nibble; for example, a gain value
            // of 1 becomes 0b1000.
            return MirrorFirst4Bits((byte)gain);
        }

        /// <summary>
        /// Converts <see cref="PCA9698.Port"/> to <see cref="Filter"/>
        /// </summary>
        /// <param name="portGainFilter">The <see cref="PCA9698.Port"/> to convert</param>
        /// <returns></returns>
        private Filter ConvertPortToFilter(byte portGainFilter)
        {
            // This is the inverse of ConvertFilterToByte: the high nibble is shifted down and
            // mirrored again. Mirroring twice restores the bits, so a filter written with 4-bit
            // value v reads back as v.
            return (Filter)MirrorFirst4Bits((byte)((portGainFilter & 0b11110000) >> 4));
        }

        /// <summary>
        /// Converts <see cref="PCA9698.Port"/> to <see cref="Gain"/>
        /// </summary>
        /// <param name="portGainFilter">The <see cref="PCA9698.Port"/> to convert</param>
        /// <returns></returns>
        private Gain ConvertPortToGain(byte portGainFilter)
        {
            // This is the inverse of ConvertGainToByte for the low nibble. Example: port byte
            // 0b11001000 gives gain bits 0b1000, which mirror back to 1.
            return (Gain)MirrorFirst4Bits((byte)(portGainFilter & 0b00001111));
        }

        /// <summary>
        /// Converts <see cref="PCA9698.Port"/> with the <see cref="Filter"/>.
        /// </summary>
        /// <param name="portGainFilter">The byte for all <see cref="Filter"/> and <see cref="Gain"/>.</param>
        /// <param name="filter">The <see cref="Filter"/>to override <paramref name="portGainFilter"/></param>
        /// <returns></returns>
        private byte CombinePortByteFilterByte(byte portGainFilter, byte filter)
        {
            // The gain nibble is kept and the filter is ORed in. This relies on the filter byte
            // having only bits 4-7 set, which ConvertFilterToByte guarantees.
            return (byte)((portGainFilter & 0b00001111) | filter);
        }

        /// <summary>
        /// Converts <see cref="PCA9698.Port"/> with the <see cref="Gain"/>.
        /// </summary>
        /// <param name="portGainFilter">The byte for all <see cref="Filter"/> and <see cref="Gain"/>.</param>
        /// <param name="gain">The <see cref="Gain"/> to override <paramref name="portGainFilter"/></param>
        /// <returns></returns>
        private byte CombinePortByteGainByte(byte portGainFilter, byte gain)
        {
            // The filter nibble is kept and the gain is ORed in; ConvertGainToByte limits the gain
            // to bits 0-3.
            return (byte)((portGainFilter & 0b11110000) | gain);
        }

        /// <summary>
        /// Mirrors the first 4 bits of a byte.
        /// </summary>
        /// <param name="input">The byte to mirror</param>
        /// <returns></returns>
        private byte MirrorFirst4Bits(byte input)
        {
            // Bit 0 swaps with bit 3 and bit 1 with bit 2, and bits 4-7 of the input are dropped,
            // so an enum value above 15 loses its upper bits. Example: 0b1101 becomes 0b1011, and
            // 0b0110 stays 0b0110.
            byte output = 0;
            output |= (byte)((input & 0b00000001) << 3);
            output |= (byte)((input & 0b00000010) << 1);
            output |= (byte)((input & 0b00000100) >> 1);
            output |= (byte)((input & 0b00001000) >> 3);
            return output;
        }

        /// <summary>
        /// Sets and overrides a <see cref="Filter"/> within an already existing port.
        /// </summary>
        /// <param name="port">The port to set the <see cref="Filter"/></param>
        /// <param name="portGainFilter">A byte with all gains and filters</param>
        /// <param name="filter">The <see cref="Filter"/> to override</param>
        private void SetFilterInPort(PCA9698.Port port, byte portGainFilter, Filter filter)
        {
            // portGainFilter is the byte read earlier by the caller, not a fresh read, so the byte
            // written is that earlier value with only its high nibble replaced.
            portGainFilter = CombinePortByteFilterByte(portGainFilter, ConvertFilterToByte(filter));
            pCA9698.SetPort(port, portGainFilter);
        }

        /// <summary>
        /// Gets a <see cref="Filter"/> within an already existing port.
        /// </summary>
        /// <param name="port">The port to get the <see cref="Filter"/></param>
        /// <param name="portGainFilter">A byte with all gains and filters</param>
        /// <param name="filter">The <see cref="Filter"/> gotten from the byte</param>
        private void GetFilterInPort(PCA9698.Port port, out byte portGainFilter, out Filter filter)
        {
            // The raw byte is passed out too, so the setters can reuse it as the base for their
            // read-modify-write.
            pCA9698.GetPort(port, out portGainFilter);
            filter = ConvertPortToFilter(portGainFilter);
        }

        /// <summary>
        /// Sets and overrides a <see cref="Gain"/> within an already existing port.
        /// </summary>
        /// <param name="port">The port to set the <see cref="Gain"/></param>
        /// <param name="portGainFilter">A byte with all gains and filters</param>
        /// <param name="gain">The <see cref="Gain"/> to override</param>
        private void SetGainInPort(PCA9698.Port port, byte portGainFilter, Gain gain)
        {
            // As in SetFilterInPort, the byte read earlier is reused, and here only its low nibble
            // changes.
            portGainFilter = CombinePortByteGainByte(portGainFilter, ConvertGainToByte(gain));
            pCA9698.SetPort(port, portGainFilter);
        }

        /// <summary>
        /// Gets a <see cref="Gain"/> within an already existing port.
        /// </summary>
        /// <param name="port">The port to get the <see cref="Gain"/></param>
        /// <param name="portGainFilter">A byte with all gains and filters</param>
        /// <param name="gain">The <see cref="Gain"/> gotten from the byte</param>
        private void GetGainInPort(PCA9698.Port port, out byte portGainFilter, out Gain gain)
        {
            pCA9698.GetPort(port, out portGainFilter);
            gain = ConvertPortToGain(portGainFilter);
        }
    }
}
