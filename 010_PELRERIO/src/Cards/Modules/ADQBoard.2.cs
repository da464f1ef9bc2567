/*
 * Wraps one board known to the ADQ driver by its index. The internal constructor reads the board's
 * description once through adqGetBoardInfo and copies it into read-only properties. Later calls
 * (reset, TTL voltage, synchronized start) pass the same BoardIndex straight to the driver. Each
 * driver call that returns a nonzero code is turned into an AdqDriverException. The AsString
 * properties only format stored values and do not query the driver again.
 */
namespace PELRERIO.Cards.Modules
{
    using System;
    using System.ComponentModel;
    using Exceptions;

    using static Devices.Boards.AdqDriver;

    public sealed class ADQBoard
    {
        public uint BoardIndex { get; private set; }

        public ushort VendorID { get; private set; }

        public ushort DeviceID { get; private set; }

        public uint SerialNumber { get; private set; }

        public string BoardName { get; private set; }

        public string BoardDescription { get; private set; }

        public string DriverName { get; private set; }

        public uint DriverVersion { get; private set; }

        public string DriverVersionAsString
        {
            get
            {
                byte[] temp = BitConverter.GetBytes(this.DriverVersion);

                return string.Format("{0:X2}.{1:X2}.{2:X2}.{3:X2}", temp[0], temp[1], temp[2], temp[3]);
            }
        }

        public uint SupportedTTLVoltageLevel { get; private set; }

        /// <summary>
        /// Builds the text from bits 0 and 1 of SupportedTTLVoltageLevel, and the separator is
        /// added only when both are set. So 3 gives "3.3 Volts, 5.5 Volts", 2 gives "5.5 Volts",
        /// and with neither bit set nothing is appended. Higher bits are ignored.
        /// </summary>
        public string SupportedTTLVoltageLevelAsString
        {
            get
            {
                string retVal = string.Empty;

                if ((SupportedTTLVoltageLevel & 1u) > 0u)
                {
                    retVal += "3.3 Volts";
                }

                if ((SupportedTTLVoltageLevel & 2u) > 0u)
                {
                    if ((SupportedTTLVoltageLevel & 1u) > 0u)
                    {
                        retVal += ", ";
                    }

                    retVal += "5.5 Volts";
                }

                return retVal;
            }
        }

        public uint BusType { get; private set; }

        /// <summary>
        /// Only the two bus codes are named, and any other value reads as "unknown"; the
        /// constructor checks the same PCI code to decide whether to load PCIInfo.
        /// </summary>
        public string BusTypeAsString
        {
            get
            {
                switch (this.BusType)
                {
                    case 720896:
                        return "PCI";

                    case 720897:
                        return "USB";

                    default:
                        return "unknown";
                }
            }
        }

        /// <summary>
        /// Set only when BusType is the PCI code; for USB or any other bus it stays null, so
        /// callers must check it before use.
        /// </summary>
        public PCIInfo PCIInfo { get; private set; }

        public bool Remote { get; private set; }

        public string RemoteIPAddressOrHostName { get; private set; }

        public uint FirmwareVersion { get; private set; }

        public uint NumberOfModules { get; private set; }

        /// <summary>
        /// Only BoardIndex is set before the query because the query needs it; if the driver call
        /// fails the constructor throws before copying anything, so no partly filled board is
        /// returned.
        /// </summary>
        internal ADQBoard(uint boardIndex)
        {
            this.BoardIndex = boardIndex;           
           
            // The driver fills this struct in place through the ref argument.
            ADQBoardInfo boardInfo = new ADQBoardInfo(131073u);
            uint retVal = adqGetBoardInfo(this.BoardIndex, ref boardInfo);

            if (retVal != 0)
            {                
                throw new AdqDriverException(retVal, "adqGetBoardInfo", this.BoardIndex);
            }
            
            // *info from driver*
            this.VendorID               = boardInfo.VendorID;                // ven_id

            this.DeviceID               = boardInfo.DeviceID;                // prod_id

            this.SerialNumber           = boardInfo.SerialNumber;            // serial_number             

            this.BoardName              = boardInfo.BoardName;               // name

            this.BoardDescription       = boardInfo.BoardDescription;        // descr             

            this.DriverName             = boardInfo.DriverName;              // custom_driver_name            

            this.DriverVersion          = boardInfo.DriverVersion;           // version
           
            this.SupportedTTLVoltageLevel = boardInfo.TTLVoltageLevel;      

            
            this.BusType                = boardInfo.BusType;

            // PCI details need a separate query, so they are loaded only for a board reporting the
            // code that BusTypeAsString names "PCI".
            if (this.BusType == 720896u)
            {
                this.PCIInfo = new PCIInfo(this.BoardIndex);
            }

            this.Remote = boardInfo.Remote;

            this.RemoteIPAddressOrHostName = boardInfo.RemoteIPAddressOrHostName;

            this.FirmwareVersion = boardInfo.FirmwareVersion;

            this.NumberOfModules = boardInfo.NumberOfModules;
        }       

        public void Reset()
        {
            uint retVal = adqResetBoard(this.BoardIndex);

            if (retVal != 0)
            {
                throw new AdqDriverException(retVal, "adqResetBoard", this.BoardIndex);
            }
        }

        /// <summary>
        /// The driver reports the level as 1 or 2, which differ from the enum values 0 and 1, so
        /// the switch maps them explicitly. Any other driver value throws NotSupportedException
        /// even though the driver call itself succeeded.
        /// </summary>
        public void GetTTLVoltage(out TTLVoltageLevel tTLVoltageLevel)
        {
            uint retV,
                 disableTerminationInternal;

            retV = adqGetBoardTTLVoltage(this.BoardIndex, out disableTerminationInternal);
            if (retV != 0)
            {
                throw new AdqDriverException(retV, "adqGetBoardTTLVoltage", this.BoardIndex);
            }
            switch (disableTerminationInternal)
            {
                case 1:
                    tTLVoltageLevel = TTLVoltageLevel.threeDotThreeVolts;
                    break;

                case 2:
                    tTLVoltageLevel = TTLVoltageLevel.fiveDotZeroVolts;
                    break;

                default:
                    throw new NotSupportedException($"Unknown TTLVoltage.");
            }
        }

        /// <summary>
        /// Change the voltage Level on the board and not only on any DIO Module
        /// </summary>  
        public void SetTTLVoltage(TTLVoltageLevel tTLVoltageLevel)
        {
            uint level;

            // Inverse of the mapping in GetTTLVoltage: the enum is translated to the driver's 1 or
            // 2 rather than cast, since a cast would send 0 or 1.
            switch (tTLVoltageLevel)
            {
                case TTLVoltageLevel.threeDotThreeVolts:
                    level = 1;
                    break;
                case TTLVoltageLevel.fiveDotZeroVolts:
                    level = 2;
                    break;
                default:
                    throw new NotSupportedException($"Unknown TTLVoltage");              
            }

            uint ret = adqSetBoardTTLVoltage(this.BoardIndex, 
                                             level);
            
            if (ret != 0)
            {                
                throw new AdqDriverException(ret, "adqSetBoardTTLVoltage");
            }
        }

        /// <summary>
        /// This and the next two methods forward BoardIndex and the caller's group index or module
        /// map unchanged to the driver; the info struct here is filled in place through ref.
        /// </summary>
        public void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            uint ret = adqGetBoardSynchronStartInfo(this.BoardIndex, ref boardSynchronStartInfo);
            if (ret != 0)
            {
                throw new AdqDriverException(ret, "adqGetBoardSynchronStartInfo()", BoardIndex);
            }
        }

        public void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            uint ret = adqConfigBoardSynchronStart(BoardIndex, groupIndex, moduleMap);
            if (ret != 0)
            {
                throw new AdqDriverException(ret, "adqConfigBoardSynchronStart()", BoardIndex);
            }
        }

        public void BoardSynchronStart(uint groupIndex)
        {
            uint ret = adqBoardSynchronStart(this.BoardIndex, groupIndex);
            if (ret != 0)
            {
                throw new AdqDriverException(ret, "adqBoardSynchronStart()", BoardIndex);
            }
        }

        #region Hilfsenumerationen

        /// <summary>
        /// The numeric values are not the driver's codes; GetTTLVoltage and SetTTLVoltage translate
        /// between them, and the Description attributes carry display text.
        /// </summary>
        public enum TTLVoltageLevel { [Description("3.3 Volts")] threeDotThreeVolts = 0, [Description("5.0 Volts")] fiveDotZeroVolts = 1 };

        #endregion Enumerationen
    }
}
