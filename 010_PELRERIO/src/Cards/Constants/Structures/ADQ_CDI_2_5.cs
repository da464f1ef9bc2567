using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELRERIO.Cards.Constants.Structures
{
    /// <summary>
    /// Calibration for the module ADQ-63-BB
    /// </summary>
    public class ADQ_CDI_2_5 : ItemHeader
    {
        /// <summary>
        /// The calibration values of the module
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct StructADQCDI25
        {
            /// <summary>
            /// Type of the CDI
            /// </summary>
            public GlobalEnums.CalibrationId calibrationId;

            /// <summary>
            /// Date of the calibration in format ddmmYYYY
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private char[] date;

            /// <summary>
            /// Date of the calibration
            /// </summary>
            public char[] Date
            {
                get => date;

                set
                {
                    if (value.Length != 8)
                    {
                        throw new ArgumentException("Invalid size of date", nameof(value));
                    }

                    date = value;
                }
            }

            /// <summary>
            /// Date of the calibration as string
            /// </summary>
            public string StringDate => Utilities.Format.ArrayToString(date);

            /// <summary>
            /// These calibration values are used to calibrate the channels alone.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public ADQ_Calibration_MXT[] udiff;

            /// <summary>
            /// These calibration values are used to calibrate the channels alone.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public ADQ_Calibration_MXT[] ubus;

            /// <summary>
            /// This calibration value is used for the 2mA range.
            /// </summary>
            public ADQ_Calibration_MXT powerCurrent2mARange;

            /// <summary>
            /// This calibration value is used for the 8mA range.
            /// </summary>
            public ADQ_Calibration_MXT powerCurrent8mARange;

            /// <summary>
            /// This calibration value is used for the 10A range.
            /// </summary>
            public ADQ_Calibration_MXT powerCurrent10ARange;

            /// <summary>
            /// This values is not calibratable due to handling at the factory
            /// </summary>
            public ADQ_Calibration_MXT powerVoltage;

            /// <summary>
            /// This value is used to determine the temperature calibration attribute in the ADC package
            /// </summary>
            public ADQ_Calibration_MXT temp;

            /// <summary>
            /// Calibrating this value is not supported. This calibration value is
            /// used by the library to calculate voltage U DUT based on U Diff
            /// and U Bus.
            /// </summary>
            public ADQ_Calibration_4MXT udut;

            /// <summary>
            /// Probeably used as a flag if the calibration data is calibrated.
            /// </summary>
            public UInt16 initUdut;

            public StructADQCDI25(GlobalEnums.CalibrationId calibrationId)
            {
                this.calibrationId = calibrationId;

                udiff = new[] {
                    new ADQ_Calibration_MXT(1, 0),
                    new ADQ_Calibration_MXT(1, 0),
                    new ADQ_Calibration_MXT(1, 0),
                };

                ubus = new[] {
                    new ADQ_Calibration_MXT(1, 0),
                    new ADQ_Calibration_MXT(1, 0),
                    new ADQ_Calibration_MXT(1, 0),
                };

                powerCurrent10ARange = new ADQ_Calibration_MXT(1, 0);
                powerCurrent8mARange = new ADQ_Calibration_MXT(1, 0);
                powerCurrent2mARange = new ADQ_Calibration_MXT(1, 0);
                powerVoltage = new ADQ_Calibration_MXT(1, 0);

                date = new char[8];
                temp = new ADQ_Calibration_MXT(1, 0);
                udut = new ADQ_Calibration_4MXT(1, 1, 1, 1, 0);
                initUdut = 0;
            }

            public override string ToString()
            {
                string toString = "Calibration ID: \t\t" + Utilities.EnumDescription.GetDescription(calibrationId) + Environment.NewLine;
                toString += "Date: \t\t\t" + StringDate + Environment.NewLine;

                toString += "Power 10A range: \t\t" + powerCurrent10ARange.ToString() + Environment.NewLine;
                toString += "Power 8mA range: \t" + powerCurrent8mARange.ToString() + Environment.NewLine;
                toString += "Power 2mA range: \t" + powerCurrent2mARange.ToString() + Environment.NewLine;
                toString += "Power voltage: \t\t" + powerVoltage.ToString() + Environment.NewLine;
                toString += "U Bus 0: \t\t\t" + ubus[0].ToString() + Environment.NewLine;
                toString += "U Bus 1: \t\t\t" + ubus[1].ToString() + Environment.NewLine;
                toString += "U Bus 2: \t\t\t" + ubus[2].ToString() + Environment.NewLine;
                toString += "U Diff 0: \t\t\t" + udiff[0].ToString() + Environment.NewLine;
                toString += "U Diff 1: \t\t\t" + udiff[1].ToString() + Environment.NewLine;
                toString += "U Diff 2: \t\t\t" + udiff[2].ToString() + Environment.NewLine;
                toString += "Temperature: \t\t" + temp.ToString() + Environment.NewLine;
                toString += "Init U DUT: \t\t" + initUdut.ToString() + Environment.NewLine;
                toString += "U DUT: \t\t\t" + udut.ToString();

                return toString;
            }
        }

        public StructADQCDI25 ADQCDI25;

        /// <summary>
        /// Initialize the data element with default calibration values
        /// </summary>
        internal ADQ_CDI_2_5() : base()
        {
            Init();

            Header.size += (ushort)Marshal.SizeOf(ADQCDI25);
        }

        /// <summary>
        /// Writes the bytes to the struct
        /// </summary>
        /// <param name="data">The bytes to write to the structure</param>
        internal ADQ_CDI_2_5(byte[] data) : base(data)
        {
            Init();

            data = data.Skip(Marshal.SizeOf(typeof(StructItemHeader))).ToArray();

            ADQCDI25 = FromBytes<StructADQCDI25>(data);
        }

        internal override byte[] GetBytes() => base.GetBytes().Concat(GetBytes(ADQCDI25)).ToArray();

        /// <summary>
        /// Sets the item type and initializes the structure
        /// </summary>
        private void Init()
        {
            ADQCDI25 = new StructADQCDI25();

            Header.type = ItemType.ADQ_CDI_2_5;

            //Init calId, Date, udiff, ubus, powerCurrent10ARange, powerCurrent8mARange, powerCurrent2mARange, powerVoltage, temp, udut
            ADQCDI25.calibrationId = GlobalEnums.CalibrationId.NONE;
            ADQCDI25.Date = new char[8];
            ADQCDI25.udiff = new[]
            {
                new ADQ_Calibration_MXT(1, 0),
                new ADQ_Calibration_MXT(1, 0),
                new ADQ_Calibration_MXT(1, 0),
            };

            ADQCDI25.ubus = new[]
            {
                new ADQ_Calibration_MXT(1, 0),
                new ADQ_Calibration_MXT(1, 0),
                new ADQ_Calibration_MXT(1, 0),
            };

            ADQCDI25.powerCurrent10ARange = new ADQ_Calibration_MXT(1, 0);
            ADQCDI25.powerCurrent8mARange = new ADQ_Calibration_MXT(1, 0);
            ADQCDI25.powerCurrent2mARange = new ADQ_Calibration_MXT(1, 0);
            ADQCDI25.powerVoltage = new ADQ_Calibration_MXT(1, 0);
            ADQCDI25.temp = new ADQ_Calibration_MXT(1, 0);
            ADQCDI25.udut = new ADQ_Calibration_4MXT(1, 1, 1, 1, 0);
        }

        public override string ToString()
        {
            return base.ToString() + Environment.NewLine + "ADQ CDI 2.5 Calibration Data" + Environment.NewLine + ADQCDI25.ToString();
        }
    }
}
