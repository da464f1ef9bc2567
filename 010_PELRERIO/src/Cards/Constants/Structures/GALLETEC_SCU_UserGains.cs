using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace PELRERIO.Cards.Constants.Structures
{
    public class ADQ_SCU_UserGains : ItemHeader
    {
        public StructADQ_SCU_UserGains Data;
        internal ADQ_SCU_UserGains()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_SCU_UserGains));
        }

        internal ADQ_SCU_UserGains(byte[] data)
            : base(data)
        {
            Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_SCU_UserGains>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        // Function that maps a GlobalEnums::CalibrationId to the uint that is the index to the user's calibration data in the array of
        // such data this object stores. (The user 0's calibration data is factory calibration data - which this object does not
        // write out as it is not relevant.)
        public static uint GetUserIdFromCalibrationId(GlobalEnums.CalibrationId calId)
        {
            return (uint)calId - 0x70000; // The first enumeration is 458752 which corresponds to 0x70000
        }

        #region PRIVATE_FUNCTIONS

        private void Init()
        {
            Data = new StructADQ_SCU_UserGains();

            Header.type = ItemType.ADQ_SCU_UserGains;

        }
        #endregion
        
        // Struct to contains the enum information for the RB-SCU Relays and Attenuation
        // Serialized to plain text XML file and Used to generate byte stream
        // forwarded to the DLL via TestCenterComm-DLL
        // See Data Structure specification ADQ_SCU_UserGains for details
        public struct StructADQ_SCU_Gains
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public StructADQ_SCU_Gain[] Gains;
        }

        // Structure to contain gain data of the users for the SCUs
        public struct StructADQ_SCU_UserGains
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public StructADQ_SCU_Gains[] gainData;
        }

        public struct StructADQ_SCU_Gain
        {
            public bool AIAttenuation;
            public bool AIAnalogInputGain;
            public ADQ_SCU_BB.Gain AIGain;
        }
    }
}
