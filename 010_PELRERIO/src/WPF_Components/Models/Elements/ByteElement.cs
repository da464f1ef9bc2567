/*
 * Wraps a byte with display text: the description passed to the constructor, or, when none or an
 * empty one was given, the byte as two upper-case hex digits.
 */
namespace PELRERIO.WPF_Components.Models.Elements
{
    public class ByteElement
    {
        private string description;

        public string Description
        {
            get
            {
                if (!string.IsNullOrEmpty(description))
                {
                    return description;
                }
                else
                {
                    // For example, 10 shows as "0x0A" and 255 shows as "0xFF".
                    return $"0x{Byte:X2}";
                }
            }
            private set
            {
                Description = value;
            }
        }
        public byte Byte { get; private set; }

		public ByteElement(byte byteValue)
		{
            Byte = byteValue;
		}
        public ByteElement(byte byteValue, string description)
        {
            Byte = byteValue;
            this.description = description;
        }
    }
}
