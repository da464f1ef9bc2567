/*
 * Describes one physical board. The constructor that takes only an index reads everything from the
 * driver's board info once. The second constructor builds the same object from caller-supplied
 * values without querying the driver. All properties are fixed after construction; only Reset, the
 * TTL voltage methods and the synchronized-start methods call the driver again. TTL levels are
 * translated between the TTLVoltageLevel enum and the driver's own numbering in both directions,
 * and the bus type decides whether a PCIInfo is created.
 */
using System;
using System.Text;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
	public sealed class ADQBoard
	{
		/// <summary>
		/// Member values 0 and 1 are not the driver's codes; GetTTLVoltage and SetTTLVoltage map
		/// them to and from 1 and 2.
		/// </summary>
		public enum TTLVoltageLevel
		{
			[System.ComponentModel.Description("3.3 Volts")]
			threeDotThreeVolts = 0,
			[System.ComponentModel.Description("5.0 Volts")]
			fiveDotZeroVolts = 1
		}

		public UInt32 BoardIndex
		{
			get;
			private set;
		}
		public UInt16 VendorID
		{
			get;
			private set;
		}
		public UInt16 DeviceID
		{
			get;
			private set;
		}
		public UInt32 SerialNumber
		{
			get;
			private set;
		}
		public String BoardName
		{
			get;
			private set;
		}
		public String BoardDescription
		{
			get;
			private set;
		}
		public String DriverName
		{
			get;
			private set;
		}
		public UInt32 DriverVersion
		{
			get;
			private set;
		}

		public string DriverVersionAsString
		{
			get
			{
				byte[] byteArray = BitConverter.GetBytes(DriverVersion);
				string driverStr = $"{byteArray[0]:X2}.{byteArray[1]:X2}.{byteArray[2]:X2}.{byteArray[3]:X2}";
				return driverStr;
			}
		}



		/// <summary>
		/// Read as a bit mask by SupportedTTLVoltageLevelAsString: bit 0 means 3.3 V is supported
		/// and bit 1 means 5.0 V is supported.
		/// </summary>
		public UInt32 SupportedTTLVoltageLevel
		{
			get;
			private set;
		}



		public string SupportedTTLVoltageLevelAsString
		{
			get
			{
				string retStr = String.Empty;
				// A mask of 3 gives "3.3 Volts, 5.0 Volts", 2 gives "5.0 Volts", and 0 gives an
				// empty string; the separator is added only when both bits are set.
				if ((this.SupportedTTLVoltageLevel & 1) != 0)
				{
					retStr += "3.3 Volts";
				}
				if ((this.SupportedTTLVoltageLevel & 2) != 0)
				{
					if ((this.SupportedTTLVoltageLevel & 1) != 0)
						retStr += ", ";
					retStr += "5.0 Volts";
				}
				return retStr;
			}
		}



		public UInt32 BusType
		{
			get;
			private set;
		}

		public string BusTypeAsString
		{
			get
			{
				string ret;
				// Only two exact bus codes get a name; any other value reports "unknown".
				switch (BusType)
				{
					case 720896:
						ret = "PCI";
						break;
					case 720897:
						ret = "USB";
						break;
					default:
						ret = "unknown";
						break;
				}

				return ret;
			}
		}

		/// <summary>
		/// Set only when BusType equals the code that BusTypeAsString names "PCI"; for every other
		/// bus it stays null.
		/// </summary>
		public PCIInfo PCIInfo
		{
			get;
			private set;
		}




		// ----------------------------------------
		// Remote interface
		// ----------------------------------------
		public Boolean Remote
		{
			get;
			private set;
		}


		public String RemoteIPAddressOrHostName
		{
			get;
			private set;
		}


		public UInt32 FirmwareVersion
		{
			get;
			private set;
		}


		public UInt32 NumberOfModules
		{
			get;
			private set;
		}


		internal ADQBoard(UInt32 boardIndex)
		{
			this.BoardIndex = boardIndex;

			// The struct is built with a fixed constant before the driver fills it; if the query
			// fails, the exception is thrown before any property other than BoardIndex is set.
			ADQBoardInfo adqBoardInfo = new ADQBoardInfo(131073u);
			UInt32 adqret = AdqDriver.adqGetBoardInfo(this.BoardIndex, ref adqBoardInfo);

			if (adqret != 0)
				throw new AdqDriverException(adqret, "adqGetBoardInfo", this.BoardIndex);

			this.VendorID = adqBoardInfo.VendorID;
			this.DeviceID = adqBoardInfo.DeviceID;
			this.SerialNumber = adqBoardInfo.SerialNumber;
			this.BoardName = adqBoardInfo.BoardName;
			this.BoardDescription = adqBoardInfo.BoardDescription;
			this.DriverName = adqBoardInfo.DriverName;
			this.DriverVersion = adqBoardInfo.DriverVersion;
			this.SupportedTTLVoltageLevel = adqBoardInfo.TTLVoltageLevel;
			this.BusType = adqBoardInfo.BusType;

			if (BusType == 720896u)
				this.PCIInfo = new PCIInfo(this.BoardIndex);

			this.Remote = adqBoardInfo.Remote;
			this.RemoteIPAddressOrHostName = adqBoardInfo.RemoteIPAddressOrHostName;
			this.FirmwareVersion = adqBoardInfo.FirmwareVersion;
			this.NumberOfModules = adqBoardInfo.NumberOfModules;
		}

		/// <summary>
		/// Takes all board data from the caller without calling adqGetBoardInfo; PCIInfo is still
		/// created from the board index when the bus code matches.
		/// </summary>
		internal ADQBoard(UInt32 boardIndex, UInt16 vendorId, UInt16 deviceId, UInt32 serialNumber, String boardName,
						  String boardDescription, String driverName, UInt32 driverVersion, UInt32 supportedTTLVoltageLevel, UInt32 busType,
						  Boolean remote, String remoteIPAddressOrHostName, UInt32 firmwareVersion, UInt32 numberOfModules)
		{
			this.BoardIndex = boardIndex;
			this.VendorID = vendorId;
			this.DeviceID = deviceId;
			this.SerialNumber = serialNumber;
			this.BoardName = boardName;
			this.BoardDescription = boardDescription;
			this.DriverName = driverName;
			this.DriverVersion = driverVersion;
			this.SupportedTTLVoltageLevel = supportedTTLVoltageLevel;
			this.BusType = busType;

			if (BusType == 720896u)
				this.PCIInfo = new PCIInfo(this.BoardIndex);

			this.Remote = remote;
			this.RemoteIPAddressOrHostName = remoteIPAddressOrHostName;
			this.FirmwareVersion = firmwareVersion;
			this.NumberOfModules = numberOfModules;
		}


		public void Reset()
		{
			UInt32 adqret = AdqDriver.adqResetBoard(this.BoardIndex);
			if (adqret != 0)
				throw new AdqDriverException(adqret, nameof(AdqDriver.adqResetBoard), this.BoardIndex);
		}

		public void GetTTLVoltage(out ADQBoard.TTLVoltageLevel tTLVoltageLevel)
		{
			UInt32 adqret = 0;
			UInt32 adqVoltageLevel = 0;

			adqret = AdqDriver.adqGetBoardTTLVoltage(this.BoardIndex, out adqVoltageLevel);

			if (adqret != 0)
				throw new AdqDriverException(adqret, nameof(AdqDriver.adqGetBoardTTLVoltage), this.BoardIndex);

			// Only driver codes 1 and 2 are accepted; any other reported level throws
			// NotSupportedException even though the driver call succeeded.
			switch (adqVoltageLevel)
			{
				case 1:
					tTLVoltageLevel = TTLVoltageLevel.threeDotThreeVolts;
					break;
				case 2:
					tTLVoltageLevel = TTLVoltageLevel.fiveDotZeroVolts;
					break;
				default:
					throw new NotSupportedException("Unknown TTLVoltage.");
			}
		}


		public void SetTTLVoltage(ADQBoard.TTLVoltageLevel tTLVoltageLevel)
		{
			UInt32 adqret = 0;
			UInt32 adqTTLVoltageLevel;

			// Converts the enum back to the driver's 1 or 2; an undefined enum value cast in by a
			// caller throws before the driver is called.
			switch (tTLVoltageLevel)
			{
				case TTLVoltageLevel.threeDotThreeVolts:
					adqTTLVoltageLevel = 1;
					break;
				case TTLVoltageLevel.fiveDotZeroVolts:
					adqTTLVoltageLevel = 2;
					break;
				default:
					throw new NotSupportedException("Unknown TTLVoltage");

			}

			adqret = AdqDriver.adqSetBoardTTLVoltage(this.BoardIndex, adqTTLVoltageLevel);

			if (adqret != 0)
				throw new AdqDriverException(adqret, nameof(AdqDriver.adqSetBoardTTLVoltage));
		}


		public void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
		{
			UInt32 adqret;

			adqret = AdqDriver.adqGetBoardSynchronStartInfo(this.BoardIndex, ref boardSynchronStartInfo);

			if (adqret != 0)
				throw new AdqDriverException(adqret, nameof(AdqDriver.adqGetBoardSynchronStartInfo) + "()", this.BoardIndex);
		}


		public void ConfigBoardSynchronStart(UInt32 groupIndex, UInt32 moduleMap)
		{
			UInt32 adqret;

			adqret = AdqDriver.adqConfigBoardSynchronStart(this.BoardIndex, groupIndex, moduleMap);

			if (adqret != 0)
				throw new AdqDriverException(adqret, nameof(AdqDriver.adqConfigBoardSynchronStart) + "()", this.BoardIndex);
		}


		public void BoardSynchronStart(UInt32 groupIndex)
		{
			UInt32 adqret;

			adqret = AdqDriver.adqBoardSynchronStart(this.BoardIndex, groupIndex);

			if (adqret != 0)
				throw new AdqDriverException(adqret, nameof(AdqDriver.adqBoardSynchronStart) + "()", this.BoardIndex);
		}
	}
}
