/*
 * Wraps a byte for combo box lists. Description returns the custom text when one was given and is
 * non-empty; otherwise it returns the byte as two hex digits with a 0x prefix.
 */
using System;

namespace PELRERIO.WPF_Components.Models.Elements
{
    /// <summary>
    /// This class Model a byte list element so it can be used for comboboxes.
    /// </summary>
    public class ByteElement
    {
        public string Description
        {
            get
            {
                if(!String.IsNullOrEmpty(description))
                {
                    return description;
                }
                // X2 pads to two uppercase hex digits, so 10 shows as 0x0A and 255 as 0xFF.
                return String.Format("0x{0:X2}", Byte);
            }
            private set
            {
                Description = value;
            }
        }

        public byte Byte
        {
            get;
            private set;
        }

        private string description;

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
