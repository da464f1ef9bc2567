/*
 * Stores eight plain bit flags and exposes them as one byte. It raises no change notifications.
 */
namespace PELRERIO.WPF_Components.Models
{
    public class ByteControlModel
    {
        public bool Bit0 { get; set; }

        public bool Bit1 { get; set; }

        public bool Bit2 { get; set; }

        public bool Bit3 { get; set; }

        public bool Bit4 { get; set; }

        public bool Bit5 { get; set; }

        public bool Bit6 { get; set; }

        public bool Bit7 { get; set; }

        public byte Byte
        {
            // Each true flag contributes its weight, so Bit0 and Bit7 set give 0x81.
            get { return (byte)(0 | (Bit0 ? 0x01 : 0) | (Bit1 ? 0x02 : 0) | (Bit2 ? 0x04 : 0) | (Bit3 ? 0x08 : 0) | (Bit4 ? 0x10 : 0) | (Bit5 ? 0x20 : 0) | (Bit6 ? 0x40 : 0) | (Bit7 ? 0x80 : 0)); }
            set
            {
                // Each flag is taken from its mask, so 0x81 sets Bit0 and Bit7 and clears the
                // rest. Reading Byte back returns the same value.
                Bit0 = (value & 0x01) != 0;
                Bit1 = (value & 0x02) != 0;
                Bit2 = (value & 0x04) != 0;
                Bit3 = (value & 0x08) != 0;
                Bit4 = (value & 0x10) != 0;
                Bit5 = (value & 0x20) != 0;
                Bit6 = (value & 0x40) != 0;
                Bit7 = (value & 0x80) != 0;
            }
        }

        public bool CanOutput { get; set; }
    }
}
