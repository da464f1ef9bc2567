/*
 * Drives a card whose channel and group selection is held in the output ports of a PCA9698 I/O
 * expander, with a calibration block stored in an EEPROM behind a muxer. Each public selector
 * acquires the shared I2C module, enters pathBase, does a read-modify-write on one 3-bit field of
 * one port so that neighbouring fields keep their values, then leaves the path and releases the
 * module. The constructor builds both paths, sets the expander's ports to output and reads the
 * calibration block once. The calibration methods move the whole ADQ_AB block at one fixed EEPROM
 * offset through ReadEeprom and WriteEeprom.
 */
using System;
using PELRERIO.Cards.Modules.Interfaces;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELRERIO.Cards;
using PELRERIO.Cards.Components;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using static PELRERIO.Cards.Constants.GlobalEnums;
using PELRERIO.Utilities;

namespace PELRERIO.Cards
{
    public class ADQ_CDI_AB : I2CDevice
    {
        #region "Enum"
        /// <summary>
        /// Values are 3-bit codes written to port Three, in bits 0–2 for input A and bits 3–5 for
        /// input B. Off is 7, the all-ones field. Codes 5 and 6 have no name, so reading them back
        /// yields an unnamed enum value.
        /// </summary>
        public enum ChannelGroup : uint
        {
            K0_K7 = 0,
            K8_K15 = 1,
            K16_K23 = 2,
            K24_K31 = 3,
            K32_K39 = 4,
            Off = 7
        }

        public enum DiffToSEInput : int
        {
            A,
            B
        }
        #endregion

        #region "Private Variables"
        /// <summary>
        /// Expander whose ports Zero to Three hold the channel and group fields; every access to it
        /// in this class sits between EnterAB and LeaveAB.
        /// </summary>
        private PCA9698 pCA9698;
        /// <summary>
        /// Parent hops followed by the muxer hop; handed to the Eeprom at construction, so EEPROM
        /// access never enters pathBase.
        /// </summary>
        private I2CPath pathEEPROM;
        /// <summary>
        /// Holds only the parent hops; entered and left around each expander access.
        /// </summary>
        private I2CPath pathBase;
        private Eeprom eeprom;

        /// <summary>
        /// Copies of the five calibration sets taken by SetConfiguration during construction;
        /// SetCalibrationData writes the EEPROM but does not update these fields.
        /// </summary>
        private ADQ_AB.CalibrationData _factoryCalData;
        private ADQ_AB.CalibrationData _user1CalData;
        private ADQ_AB.CalibrationData _user2CalData;
        private ADQ_AB.CalibrationData _user3CalData;
        private ADQ_AB.CalibrationData _user4CalData;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Order matters here: both paths and the expander must exist before SetConfiguration,
        /// which talks to the expander and reads the EEPROM. The signature loop takes the first
        /// FactorySignature item; if there is none, FactorySignature is never assigned here.
        /// </summary>
        public ADQ_CDI_AB(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            // Attach to parent bus path (if any).
            this.I2CPath = i2CPath;

            // Create the path to this device's non-volatile data.
            this.pathBase = new I2CPath(i2CModule);
            // Puts the parent's hops in front, so the expander is reached over the same upstream
            // route as the card itself.
            this.pathBase.InsertFront(i2CPath);

            // Retrieve the factory signature.
            this.data = data;
            foreach (ItemHeader item in this.data)     // Find the signature data
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((FactorySignature)item).Signature;
                    break;
                }
            }

            // Create the components that are required for all devices.
            this.i2CModule = i2CModule;
            // The expander is given the module and no path, which is why each access to it is
            // bracketed by EnterAB/LeaveAB.
            this.pCA9698 = new PCA9698(i2CModule, 32);

            // Create the path to the EEPROM.
            this.pathEEPROM = new I2CPath(this.i2CModule);
            // The muxer hop is added first and the parent hops are then put in front, which gives
            // the order parent route, then muxer.
            this.pathEEPROM.InsertLast(i2CAddressMuxer, 1, 0);
            this.pathEEPROM.InsertFront(i2CPath);

            // Create the Eeprom.
            this.eeprom = new Eeprom(this.i2CModule, (byte)80, pathEEPROM);
            // If SetConfiguration throws, Release still runs and the exception escapes the
            // constructor.
            try
            {
                i2CModule.Acquire();
                SetConfiguration();

            }
            finally
            {
                i2CModule.Release();
            }
        }
        #endregion

        #region "Public Functions"
        /// <summary>
        /// The channel is ORed in without masking, so it must be 0–7 to stay within bits 0–2 of
        /// port Zero. Example: port 0x3A with channel 5 gives 0x38 | 5 = 0x3D, and bits 3–5 (the
        /// K8–K15 field) are unchanged.
        /// </summary>
        public void SelectChannel_K0_to_K7(uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                // Acquire comes before EnterAB and Release comes after LeaveAB, so the path is
                // entered only while the module is held.
                EnterAB();
                try
                {
                    byte value;
                    pCA9698.GetPort(PCA9698.Port.Zero, out value);
                    value = (byte)((value & ~0x07) | channel);
                    pCA9698.SetPort(PCA9698.Port.Zero, value);
                }
                finally
                {
                    LeaveAB();
                }
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Same read-modify-write on bits 3–5 of port Zero, with the 0–7 channel shifted left by 3.
        /// Example: port 0x05 with channel 2 gives 0x05 | 0x10 = 0x15, and the low field value 5 is
        /// kept.
        /// </summary>
        public void SelectChannel_K8_to_K15(uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.Zero, out value);
                value = (byte)((value & ~0x38) | (channel << 3));
                pCA9698.SetPort(PCA9698.Port.Zero, value);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Bits 0–2 of port One; the upper field of that port is preserved.
        /// </summary>
        public void SelectChannel_K16_to_K23(uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.One, out value);
                value = (byte)((value & ~0x07) | channel);
                pCA9698.SetPort(PCA9698.Port.One, value);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Bits 3–5 of port One; channel 0–7 is shifted left by 3, as for K8–K15.
        /// </summary>
        public void SelectChannel_K24_to_K31(uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.One, out value);
                value = (byte)((value & ~0x38) | (channel << 3));
                pCA9698.SetPort(PCA9698.Port.One, value);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Bits 0–2 of port Two; all other bits of port Two are preserved.
        /// </summary>
        public void SelectChannel_K32_to_K39(uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.Two, out value);
                value = (byte)((value & ~0x07) | channel);
                pCA9698.SetPort(PCA9698.Port.Two, value);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Reads back the field the matching setter writes. Example: port Zero holding 0x15 gives
        /// 0x15 &amp; 0x07 = 5.
        /// </summary>
        public void GetSelectedChannel_K0_ToK7(out uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.Zero, out value);
                channel = (uint)(value & 0x07);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Example: 0x15 &amp; 0x38 = 0x10, and shifting right by 3 gives channel 2.
        /// </summary>
        public void GetSelectedChannel_K8_ToK15(out uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.Zero, out value);
                channel = (uint)((value & 0x38) >> 3);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Low field of port One, mirroring SelectChannel_K16_to_K23.
        /// </summary>
        public void GetSelectedChannel_K16_ToK23(out uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.One, out value);
                channel = (uint)(value & 0x07);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// High field of port One, shifted down by 3, mirroring SelectChannel_K24_to_K31.
        /// </summary>
        public void GetSelectedChannel_K24_ToK31(out uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.One, out value);
                channel = (uint)((value & 0x38) >> 3);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Low field of port Two, mirroring SelectChannel_K32_to_K39.
        /// </summary>
        public void GetSelectedChannel_K32_ToK39(out uint channel)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte value;
                pCA9698.GetPort(PCA9698.Port.Two, out value);
                channel = (uint)(value & 0x07);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// With NONE, the EEPROM is not touched and the method returns Default_CalibrationData with
        /// a default DateTime. Otherwise it reads and parses the whole block, then picks one set
        /// and converts its 8-character yyyyMMdd date. A failure in reading, parsing or converting
        /// the date is replaced by one generic exception, and the original error is lost. An id
        /// that matches no case leaves the defaults in place.
        /// </summary>
        public void GetCalibrationData(out ADQ_AB.CalibrationData calData, out DateTime dt, CalibrationId calibrationId = CalibrationId.FACTORY)
        {
            var size = Marshal.SizeOf(typeof(ADQ_AB.StructADQ_AB));
            ADQ_AB data = new ADQ_AB();
            dt = default;
            calData = ADQ_AB.Default_CalibrationData();

            if (calibrationId == CalibrationId.NONE)
            {
                return;
            }

            try
            {
                // The byte count comes from a freshly built ADQ_AB, so it is the fixed block size
                // and not a value stored in the EEPROM.
                ReadEeprom(16321, data.Header.size, out byte[] buffer);
                data = new ADQ_AB(buffer);
                switch (calibrationId)
                {
                    case CalibrationId.FACTORY:
                        calData = data.Data.factoryCalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(data.Data.dateFactory);
                        break;

                    case CalibrationId.USER_1:
                        calData = data.Data.user1CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(data.Data.dateUser1);
                        break;

                    case CalibrationId.USER_2:
                        calData = data.Data.user2CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(data.Data.dateUser2);
                        break;

                    case CalibrationId.USER_3:
                        calData = data.Data.user3CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(data.Data.dateUser3);
                        break;

                    case CalibrationId.USER_4:
                        calData = data.Data.user4CalibrationData;
                        dt = Tools.calculateDateTimeFrom8CharDateString(data.Data.dateUser4);
                        break;
                }
            }
            catch
            {
                throw new Exception("Calibration Data is not valid, please select Calibration Type 'NONE' for the measurement.");
            }
        }
        /// <summary>
        /// Reads the whole block and discards the calibration set, keeping only the factory date.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime dt)
        {
            GetCalibrationData(out _, out dt, CalibrationId.FACTORY);
        }
        /// <summary>
        /// Read-modify-write of the whole block: the other sets and dates are preserved, and only
        /// the chosen set and its date change. The date is today's local date in the same yyyyMMdd
        /// form that GetCalibrationData parses. There is no catch, so read, parse and write errors
        /// reach the caller. NONE matches no case, so the block is written back unchanged.
        /// </summary>
        public void SetCalibrationData(ADQ_AB.CalibrationData calData, CalibrationId calibrationId)
        {
            ADQ_AB data = new ADQ_AB();
            ReadEeprom(16321, data.Header.size, out byte[] buffer);
            data = new ADQ_AB(buffer);

            switch (calibrationId)
            {
                case CalibrationId.FACTORY:
                    data.Data.factoryCalibrationData = calData;
                    data.Data.dateFactory = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_1:
                    data.Data.user1CalibrationData = calData;
                    data.Data.dateUser1 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_2:
                    data.Data.user2CalibrationData = calData;
                    data.Data.dateUser2 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_3:
                    data.Data.user3CalibrationData = calData;
                    data.Data.dateUser3 = DateTime.Today.ToString("yyyyMMdd");
                    break;

                case CalibrationId.USER_4:
                    data.Data.user4CalibrationData = calData;
                    data.Data.dateUser4 = DateTime.Today.ToString("yyyyMMdd");
                    break;
            }

            WriteEeprom(16321, data.GetBytes());
        }
        /// <summary>
        /// The group code goes unmasked into bits 0–2 of port Three; every named ChannelGroup value
        /// fits in 3 bits. Example: Off (7) on 0x08 gives 0x0F.
        /// </summary>
        public void SelectChannelGroup_ForInputA(ChannelGroup channelGroup)
        {
            byte value = (byte)channelGroup;
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte tempvalue;
                pCA9698.GetPort(PCA9698.Port.Three, out tempvalue);
                tempvalue = (byte)((tempvalue & ~(0x07)) | value);
                pCA9698.SetPort(PCA9698.Port.Three, tempvalue);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Bits 3–5 of port Three. Example: K16_K23 (2) on 0x07 gives 0x07 | 0x10 = 0x17, and input
        /// A's field is kept.
        /// </summary>
        public void SelectChannelGroup_ForInputB(ChannelGroup channelGroup)
        {
            byte value = (byte)channelGroup;
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte tempvalue;
                pCA9698.GetPort(PCA9698.Port.Three, out tempvalue);
                tempvalue = (byte)((tempvalue & ~(0x38)) | (value << 3));
                pCA9698.SetPort(PCA9698.Port.Three, tempvalue);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// The raw field is cast directly, so 5 or 6 come back as unnamed values.
        /// </summary>
        public void GetChannelGroup_ForInputA(out ChannelGroup channelGroup)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte tempvalue;
                pCA9698.GetPort(PCA9698.Port.Three, out tempvalue);
                channelGroup = (ChannelGroup)(tempvalue & 0x07);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Example: 0x17 &amp; 0x38 = 0x10, and shifting right by 3 gives 2, which is K16_K23.
        /// </summary>
        public void GetChannelGroup_ForInputB(out ChannelGroup channelGroup)
        {
            try
            {
                this.i2CModule.Acquire();

                EnterAB();
                byte tempvalue;
                pCA9698.GetPort(PCA9698.Port.Three, out tempvalue);
                channelGroup = (ChannelGroup)((tempvalue & 0x38) >> 3);
                LeaveAB();
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Holds the module only for the transfer; routing comes from the pathEEPROM given to the
        /// Eeprom.
        /// </summary>
        public void ReadEeprom(UInt16 address, UInt32 bytesToRead, out byte[] values)
        {
            try
            {
                this.i2CModule.Acquire();
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        /// <summary>
        /// Writes the bytes at the given address while holding the module, just as ReadEeprom does
        /// for reads.
        /// </summary>
        public void WriteEeprom(UInt16 address, byte[] values)
        {
            try
            {
                this.i2CModule.Acquire();
                eeprom.Write(address, values);
            }
            finally
            {
                this.i2CModule.Release();
            }
        }
        #endregion

        #region "Private Functions"
        /// <summary>
        /// The caller must already hold the module, as the constructor does. Source and Output are
        /// passed for each of the expander's five port arguments, and then the calibration sets are
        /// cached. ReadEeprom acquires the module again inside the constructor's own acquire.
        /// </summary>
        private void SetConfiguration()
        {
            EnterAB();
            this.pCA9698.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source);
            this.pCA9698.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);
            LeaveAB();

            // pathBase has already been left before the EEPROM read, which goes through pathEEPROM
            // instead.
            ADQ_AB data = new ADQ_AB();
            ReadEeprom(16321, data.Header.size, out byte[] buffer);
            data = new ADQ_AB(buffer);

            _factoryCalData = data.Data.factoryCalibrationData;
            _user1CalData = data.Data.user1CalibrationData;
            _user2CalData = data.Data.user2CalibrationData;
            _user3CalData = data.Data.user3CalibrationData;
            _user4CalData = data.Data.user4CalibrationData;

            return;
        }
        /// <summary>
        /// Wrappers over pathBase; each expander access in this class runs between EnterAB and
        /// LeaveAB.
        /// </summary>
        private void EnterAB()
        {
            this.pathBase.Enter();
        }
        private void LeaveAB()
        {
            this.pathBase.Leave();
        }
        #endregion
    }
}
