using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PELRERIO.Cards.Constants.Structures
{
    /// <summary>
    /// Calibration of the ADQ-CDI-PB 
    /// </summary>
    public class ADQ_CDI_PB_Data : ItemHeader
    {
        /// <summary>
        /// The calibration data itself, Coefficients for linear formula (Kx+D) to determine the voltage and current per channel and range 
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct CalibrationData
        {
            /// <summary>
            /// Type of the CDI
            /// </summary>
            public GlobalEnums.CalibrationId CalibrationId;

            /// <summary>
            /// Date of the calibration in format ddmmYYYY
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] byteArrDate;

            /// <summary>
            /// Date of the calibration
            /// </summary>
            public string Date
            {
                get => Encoding.ASCII.GetString(byteArrDate);
                set => byteArrDate = Encoding.ASCII.GetBytes(value);
            }

            /// <summary>
            /// Calibration of the voltage
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public ADQ_Calibration_MXT[] VoltageCalibration;

            /// <summary>
            /// Calibration of the current range 0 to 2mA
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public ADQ_Calibration_MXT[] CurrentRange0Calibration;

            /// <summary>
            /// Calibration of the current range 1 to 8mA
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public ADQ_Calibration_MXT[] CurrentRange1Calibration;

            /// <summary>
            /// Initializes the whole calibration struct
            /// </summary>
            /// <returns>The initialized calibration struct</returns>
            public static CalibrationData Default()
            {
                return new CalibrationData()
                {
                    byteArrDate = new byte[8],
                    VoltageCalibration = new[]
                    {
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                    },
                    CurrentRange0Calibration = new[]
                    {
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                    },
                    CurrentRange1Calibration = new[]
                    {
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                        new ADQ_Calibration_MXT(1, 0),
                    }
                };
            }

            public override string ToString()
            {
                string toString = $"Calibration ID:      {CalibrationId}" + Environment.NewLine + $"Date of Calibration: {Utilities.Tools.calculateDateTimeFrom8CharDateString(Date).ToShortDateString()}";

                for (int i = 0; i < 4; i++)
                {
                    toString += Environment.NewLine + $"Calibration Ch{i}:" + Environment.NewLine + $"\t- Voltage:         {VoltageCalibration[i]}" + Environment.NewLine + $"\t- Current Range 0: {CurrentRange0Calibration[i]}" + Environment.NewLine + $"\t- Current Range 1: {CurrentRange1Calibration[i]}";
                }

                return toString;
            }
        }
        /// <summary>
        /// Calibration of the module itsel
        /// </summary>
        public CalibrationData Data;

        /// <summary>
        /// Initializes the ItemHeader and Data
        /// </summary>
        internal ADQ_CDI_PB_Data()
        {
            Data = CalibrationData.Default();

            Header.size += (ushort)Marshal.SizeOf(Data);
            Header.type = ItemType.ADQ_CDI_PB_Data;
        }

        /// <summary>
        /// Initializes the ItemHeader and tries to translate the data
        /// </summary>
        /// <param name="data">bytes with which to initialize the calibration</param>
        internal ADQ_CDI_PB_Data(byte[] data) : base(data)
        {
            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();
            Data = FromBytes<CalibrationData>(data);
        }

        internal override byte[] GetBytes()
        {
            return base.GetBytes().Concat(GetBytes(Data)).ToArray();
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + "ADQ-CDI-PB Calibration Data" + Environment.NewLine + Data.ToString();
        }
    }
}
