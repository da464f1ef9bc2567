using System;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ItemHeader
    {
        #region enum
        /// <summary>
        /// Structure.
        /// </summary>
        public enum ItemType : ushort
        {
            /// <summary>
            /// Not initialized.
            /// </summary>
            NotInit,

            /// <summary>
            /// Factory Signature.
            /// </summary>
            FactorySignature,

            /// <summary>
            /// Reference Board.
            /// </summary>
            ADQ_RB,

            /// <summary>
            /// Universal Control Module
            /// </summary>
            ADQ_UCM,

            /// <summary>
            /// EC Level Structure.
            /// </summary>
            ECLevel,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_4,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_22_23_PXIe,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_SCU_Voltages,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_SCU_UserGains,

            /// <summary>
            /// Structure
            /// </summary>
            ADQ_CDI,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_AB,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_TCU,

            /// <summary>
            /// Structure.
            /// </summary>
            ADQ_PB50,

            ADQ_CDI_2_5,
            ADQ_UCM_00_A,
            ID_Counter,
            ADQ_CDI_PB_Data,
            ADQ_CDI_PB_Resistors,
            ADQ_TCU_Calibration,
            ADQ_4X_MUX_GroupID,
            INA228Calibration
        }

        #endregion

        /// <summary>Struct for all needed header information.
		/// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct StructItemHeader
        {
            public UInt16 version;

            /// <summary>
            /// Size of Item + header + hash
            /// </summary>
            public UInt16 size;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private byte[] hash;

            /// <summary>
            /// TypeOfItem.
            /// </summary>
            public ItemType type;

            /// <summary>
            /// Address to next item if any.
            /// </summary>
            public UInt16 nextAddress;

            #region Properties

            public byte[] Hash
            {
                get => hash;
                set
                {
                    if (value.Length != 4)
                        throw new ArgumentException("Invalid size.", nameof(value));

                    hash = value;
                }
            }

            /// <summary>
            /// The 4 hash bytes read as one number.
            /// </summary>
            public uint UintHash => BitConverter.ToUInt32(hash, 0);

            #endregion
        }

        public StructItemHeader Header;

        #region Con- / Destructors

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        internal ItemHeader()
        {
            this.Init();
            Header.size = (ushort)Marshal.SizeOf(Header);
        }

        /// <summary>
        /// Constructor for loading a structure from a memory source.
        /// </summary>
        /// <param name="data">Data which containts the structure.</param>
        internal ItemHeader(byte[] data)
        {
            data = data ?? throw new ArgumentNullException(nameof(data));

            this.Init();
            Header = FromBytes<StructItemHeader>(data);
        }

        #endregion

        #region Methods
        internal bool IsValid()
        {
            byte[] hash = Header.Hash;
            try
            {
                Header.Hash = new byte[]
                {
                    0,
                    0,
                    0,
                    0
                };
                byte[] Item = GetBytes();

                using (System.Security.Cryptography.SHA256Managed mySHA = new System.Security.Cryptography.SHA256Managed())
                {
                    byte[] calculatedHash = mySHA.ComputeHash(Item);
                    if (!((calculatedHash[0] == hash[0]) && (calculatedHash[1] == hash[1]) &&
                          (calculatedHash[2] == hash[2]) && (calculatedHash[3] == hash[3])))
                        return false;
                }

                return true;
            }
            finally
            {
                Header.Hash = hash;
            }
        }

        internal virtual byte[] GetBytes()
        {
            return GetBytes(Header);
        }

        public override string ToString()
        {
            return $"Version: {Header.version}, " +
                $"Size: {Header.size}, " +
                $"Hash: {PELRERIO.Utilities.Format.ArrayToString(Header.Hash, 10, 32, "0x{0:X2}")}, " +
                $"Item Type: {Header.type}, " +
                $"Next Address: {Header.nextAddress}";
        }

        /// <summary>
        /// Calculates the hash of the header.
        /// </summary>
        internal void CalculateHash()
        {
            Header.Hash = new byte[4];
            byte[] bytes = GetBytes();

            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(bytes);
                Header.Hash[0] = hash[0];
                Header.Hash[1] = hash[1];
                Header.Hash[2] = hash[2];
                Header.Hash[3] = hash[3];
            }
        }

        private void Init()
        {
            Header = default;
            Header.type = ItemType.NotInit;
            Header.Hash = new byte[4];
        }

        #region static

        /// <summary>
        /// Converts any structure to a bytearray.
        /// </summary>
        /// <typeparam name="T">Structure which should be converted.</typeparam>
        /// <param name="data">Structure which should be converted.</param>
        /// <returns>Returns byte[] with the value.</returns>
        protected internal static byte[] GetBytes<T>(T data)
        {
            int size = Marshal.SizeOf<T>();
            byte[] dataBytes = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            // AllocHGlobal leaves the memory as it was; zero it, so bytes the marshaller skips
            // (Mono stops a char array at its first NUL) are the same in every call.
            Marshal.Copy(dataBytes, 0, ptr, size);
            Marshal.StructureToPtr(data, ptr, false);
            Marshal.Copy(ptr, dataBytes, 0, size);
            Marshal.FreeHGlobal(ptr);

            return dataBytes;
        }

        /// <summary>
        /// Converts a byte to any value.
        /// </summary>
        /// <typeparam name="T">Value which the byte should be converted to.</typeparam>
        /// <param name="array">Byte of data.</param>
        /// <returns>Value of the byte.</returns>
        protected internal static T FromBytes<T>(byte[] array)
        {
            // Get the size of the UserData structure and only use that amount of data from the array if the array is larger.
            int size = Marshal.SizeOf<T>();
            if (size > array.Length)
                throw new ArgumentException("Invalid size.", nameof(array));

            // Convert data from bytes array into structure
            IntPtr intPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(array, 0, intPtr, size);
            T data = Marshal.PtrToStructure<T>(intPtr);
            Marshal.FreeHGlobal(intPtr);
            return data;
        }
        #endregion

        #endregion
    }
}
