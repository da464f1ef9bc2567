using System.Linq;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
    public abstract class ValueTypeEntry<T> : ItemHeader where T : struct
    {
        /// <summary>
        /// The data that is stored in the eeprom
        /// </summary>
        public T Data;

        internal ValueTypeEntry()
            : base()
        {
            Init();

            Header.size += (ushort)Marshal.SizeOf(typeof(T));
        }

        internal ValueTypeEntry(byte[] data)
            : base(data)
        {
            Init();

            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();

            Data = FromBytes<T>(data);
        }

        /// <summary>
        /// Returns the specific header type used
        /// </summary>
        /// <returns>The item header type</returns>
        public abstract ItemType GetItemType();

        /// <summary>
        /// Initializes the data and the header type
        /// </summary>
        private void Init()
        {
            Data = new T();

            Header.type = GetItemType();
        }

        internal override byte[] GetBytes() =>
            base.GetBytes().Concat(GetBytes(Data)).ToArray();
    }
}
