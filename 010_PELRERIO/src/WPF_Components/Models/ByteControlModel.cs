/*
 * Keeps the eight bits of one byte as plain booleans and converts between them and Byte. No change
 * notifications are raised, so a view bound to the bits does not see a change made through Byte.
 */
namespace PELRERIO.WPF_Components.Models
{
    public class  ByteControlModel
    {
        public bool Bit0 { get; set; }
        public bool Bit1 { get; set; }
        public bool Bit2 { get; set; }
        public bool Bit3 { get; set; }
        public bool Bit4 { get; set; }
        public bool Bit5 { get; set; }
        public bool Bit6 { get; set; }
        public bool Bit7 { get; set; }
        /// <summary>
        /// Bit0 is the lowest bit; for example Bit0 and Bit7 set give 1 | 128 = 129.
        /// </summary>
        public byte Byte { get => (byte)(0
                | (Bit0?1:0)
                | (Bit1 ? 1 <<1:0)
                | (Bit2 ? 1 << 2 : 0)
                | (Bit3 ? 1 << 3 : 0)
                | (Bit4 ? 1 << 4 : 0)
                | (Bit5 ? 1 << 5 : 0)
                | (Bit6 ? 1 << 6 : 0)
                | (Bit7 ? 1 << 7 : 0));
            // Overwrites all eight bits, so setting 0 clears every one of them.
            set
            {
                Bit0 = (value & 1) != 0;
                Bit1 = (value & (1 << 1)) != 0;
                Bit2 = (value & (1 << 2)) != 0;
                Bit3 = (value & (1 << 3)) != 0;
                Bit4 = (value & (1 << 4)) != 0;
                Bit5 = (value & (1 << 5)) != 0;
                Bit6 = (value & (1 << 6)) != 0;
                Bit7 = (value & (1 << 7)) != 0;
            }
        }
        public bool CanOutput { get; set; }
    }
}
