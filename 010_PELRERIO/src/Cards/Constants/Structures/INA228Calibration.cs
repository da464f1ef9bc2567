using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRERIO.Cards.Constants.Structures
{
    /// <summary>
    /// Calibration for the module ADQ-LB-BB-UCM-TA
    /// </summary>
    public class INA228Calibration : ValueTypeEntry<INA228Calibration.INA228CalibrationData>
    {
        private const string DATE_FORMAT = "yyyyMMdd";

        /// <summary>
        /// Contains the calibration data within the EEPROM
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct INA228CalibrationData
        {
            public int ID;

            /// <summary>
            /// The calibration ID
            /// </summary>
            public GlobalEnums.CalibrationId CalibrationID;

            /// <summary>
            /// The array containing the date
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDate;

            /// <summary>
            /// The date of calibration
            /// </summary>
            public DateTime Date
            {
                get => byteArrDate != null && DateTime.TryParseExact(Encoding.ASCII.GetString(byteArrDate), DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime) ? dateTime : new DateTime();
                set => byteArrDate = Encoding.ASCII.GetBytes(value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            /// <summary>
            /// Calibration of the bus measurement
            /// </summary>
            public ADQ_Calibration_MXT BusCalibration;

            /// <summary>
            /// Calibration of the high shunt range
            /// </summary>
            public ADQ_Calibration_MXT ShuntRangeHighCalibration;

            /// <summary>
            /// Calibration of the low shunt range
            /// </summary>
            public ADQ_Calibration_MXT ShuntRangeLowCalibration;

            /// <summary>
            /// Returns the whole struct initialized with y = 1x+0
            /// </summary>
            /// <returns>Initiallized struct</returns>
            public static INA228CalibrationData Default(int iD, GlobalEnums.CalibrationId calibrationID) => new INA228CalibrationData()
            {
                ID = iD,
                CalibrationID = calibrationID,
                BusCalibration = new ADQ_Calibration_MXT(1, 0),
                ShuntRangeHighCalibration = new ADQ_Calibration_MXT(1, 0),
                ShuntRangeLowCalibration = new ADQ_Calibration_MXT(1, 0)
            };
        }

        internal INA228Calibration() : base() { }

        internal INA228Calibration(byte[] data) : base(data) { }

        public override ItemType GetItemType()
        {
            return ItemType.INA228Calibration;
        }
    }
}
