using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using static PELRERIO.Cards.Constants.GlobalEnums;
using static PELRERIO.Cards.Constants.Structures.ADQ_SCU_UserGains;

namespace PELRERIO.Cards.Constants.Structures
{
    /// <summary>
    /// Data structure for SCU330 data
    /// </summary>
    /// <remarks>
    /// Contains all information for one 300-SCU330 device
    /// Nominal and Actual for each channel
    /// 
    /// Serialized to plain text XML file
    /// Used to generate byte stream forwarded to the DLL via TestCenterComm-DLL
    /// See Data Structure specification for details
    /// </remarks>
    public class ADQ_SCU_UserAdq300CalDatas : ItemHeader
    {
        public StructADQ_SCU_UserAdq300CalDatas Data;

        public ADQ_SCU_UserAdq300CalDatas(string xmlFileName)
            : this()
        {
            using (XmlReader reader = XmlReader.Create(xmlFileName))
            {
                XmlSerializer xs = new XmlSerializer(typeof(ADQ_SCU_UserAdq300CalDatas));
                ADQ_SCU_UserAdq300CalDatas temp = (ADQ_SCU_UserAdq300CalDatas)xs.Deserialize(reader);
                Data = temp.Data;
            }
        }

        public ADQ_SCU_UserAdq300CalDatas()
        {
            Init();
            Header.size += (UInt16)Marshal.SizeOf(typeof(StructADQ_SCU_UserAdq300CalDatas));
        }

        /// <summary>
        /// Get a user's calibration data (*not* ADC calibration data) for a particular module/channel/range combination
        /// </summary>
        /// <param name="calId">The user referency which is also the index for the SCU330's user's data calibrations</param>
        /// <param name="module">The SCU200/SCU300 range, [4...7] where the appropriate range is one of [4...7] for SCU200, [4...7] for SCU300</param>
        /// <param name="channel">The index of the channel for which the calibration data is to be retrieved for this user</param>
        /// <param name="range">The index of the range for which the calibration data is to be retrieved for this user's channel</param>
        /// <param name="calData">The user's calibration data (*not* ADC calibration data) for a particular module/channel/range combination</param>
        /// <remarks>
        /// This function is appropriate for reading the SCU330 external calibration user's data from files to be later used in the relevant EIF script and for analysis purposes.
        /// </remarks>
        public void GetSingleCalData(CalibrationId calId, uint module, uint channel, uint range, out StructCalData calData)
        {
            calData = Data.userCalData[GetUserIdFromCalibrationId(calId)].moduleCalData[module].channelCalData[channel].calData[range];
        }

        /// <summary>
        /// Set a user's calibration data (*not* ADC calibration data) for a particular module/channel/range combination
        /// </summary>
        /// <param name="calId">The user referency which is also the index for the SCU330's user's data calibrations</param>
        /// <param name="module">The SCU200/SCU300 range, [4...7] where the appropriate range is one of [4...7] for SCU200, [4...7] for SCU300</param>
        /// <param name="channel">The index of the channel for which the calibration data is to be retrieved for this user</param>
        /// <param name="range">The index of the range for which the calibration data is to be retrieved for this user's channel</param>
        /// <param name="calData">The user's calibration data (*not* ADC calibration data) for a particular module/channel/range combination</param>
        /// <remarks>
        /// This function is appropriate for setting the SCU330's user's data calibration from files to be later used in the relevant EIF script and for analysis purposes.
        /// </remarks>
        public void SetSingleCalData(CalibrationId calId, uint module, uint channel, uint range, StructCalData calData)
        {
            Data.userCalData[GetUserIdFromCalibrationId(calId)].moduleCalData[module-4].channelCalData[channel].calData[range] = calData;
        }

        public void Serialize(string xmlFileName)
        {
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;
            var writer = XmlWriter.Create(xmlFileName, xws);
            XmlSerializer xsSubmit = new XmlSerializer(typeof(ADQ_SCU_UserAdq300CalDatas));
            xsSubmit.Serialize(writer, this);
            writer.Flush();
            writer.Close();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        #region PRIVATE_FUNCTIONS

        internal ADQ_SCU_UserAdq300CalDatas(byte[] data)
            : base(data)
        {
            Init();
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<StructADQ_SCU_UserAdq300CalDatas>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        // Function that maps a GlobalEnums::CalibrationId to the uint that is the index to the user's calibration data in the array of
        // such data this object stores. (The user 0's calibration data is factory calibration data - which this object does not
        // write out as it is not relevant.)
        /// <summary>
        /// Function that maps a CalibrationId to a uint that is the index to the user's calibration data in the array of such data this object stores, used as an index
        /// </summary>
        /// <param name="calId">A reference to the user's calibrations userID, which is also uint index into the array of users' calibration data objects</param>
        /// <returns>a uint index for the user's calibration data</returns>
        /// <remarks>
        /// The user 0's calibration data is factory calibration data - which this object does not
        /// write out as it is not relevant. Used by 300-SCU330 low level calibration operations
        /// </remarks>
        public static uint GetUserIdFromCalibrationId(CalibrationId calId)
        {
            return (uint)calId - 0x70000; // The first enumeration is 458752 which corresponds to 0x70000
        }

        private void Init()
        {
            this.Data = new StructADQ_SCU_UserAdq300CalDatas();
            this.Data.userCalData = new StructUserCalData[5];
            for (int i = 0; i < 5; ++i) // Iterate for all users/calibration options
            {
                this.Data.userCalData[i] = new StructUserCalData();
                this.Data.userCalData[i].moduleCalData = new StructModuleCalData[4];

                for (int j = 0; j < 4; ++j) // Iterate for modules
                {
                    this.Data.userCalData[i].moduleCalData[j] = new StructModuleCalData();
                    this.Data.userCalData[i].moduleCalData[j].channelCalData = new StructChannelCalData[8];

                    for (int k = 0; k < 8; ++k) // Iteratee for channels
                    {
                        this.Data.userCalData[i].moduleCalData[j].channelCalData[k] = new StructChannelCalData();
                        this.Data.userCalData[i].moduleCalData[j].channelCalData[k].calData = new StructCalData[4];

                        for(int l = 0; l < 4; ++l) // Iterate for ranges
                        {
                            this.Data.userCalData[i].moduleCalData[j].channelCalData[k].calData[l] = new StructCalData();
                        }
                    }
                }
            }
            Header.type = ItemHeader.ItemType.ADQ_CDI;
        }

        #endregion

        // Structure to contain all user- and digitizer-module-wide calibration data
        // 5 users (index 0 is factory calibration) each with its own calibration
        // Each user's calibration data contains data for each of the digitizer cards used in the platform
        // (For an SCU330 based platform, four are used, each with its own 8-channel SCU330)
        // Each digitizer module calibration contains calibration data for each of 8 channels
        // Each module's channel calibration data contains data for each of four ranges for which
        // the SCU300 is calibrated
        public struct StructADQ_SCU_UserAdq300CalDatas
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public StructUserCalData[] userCalData;
        }

        // Structure to contain calibration data of a particular user for a particular digitizer card (either SCU200 or SCU300)
        // There are 4 digitizer cards for each of the five users (each with their own calibration)
        // There are 8 channels for each digitizer card
        // There are 4 ranges for each SCU200/SCU300 channel
        // This particular structure is intended to store an SCU200/SCU300's particular set of range settings
        public struct StructChannelCalData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public StructCalData[] calData;
        }

        // Struture for the SCU200's/SCU300's cal.user0/1's calibration data
        public struct StructModuleCalData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public StructChannelCalData[] channelCalData;
        }

        // Struture for the SCU330's cal.user0/1's calibration data
        public struct StructUserCalData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public StructModuleCalData[] moduleCalData;
        }

        public struct StructCalData
        { 
            public UInt32 Nominal1;
            public UInt32 Actual1;
            public UInt32 Nominal2;
            public UInt32 Actual2;
        }
    }
}
