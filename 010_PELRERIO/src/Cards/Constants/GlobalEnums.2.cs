using System;
using System.ComponentModel;

namespace PELRERIO.Cards.Constants
{
    public static class GlobalEnums
    {
        public enum ANALOG_RANGE
        {
            PLUSMINUS_10V24,  // "+/- 10.24V",
            ZERO_10V24,       // "0V to 10.24V",
            PLUSMINUS_5V12,   // "+/- 5.12V",
            ZERO_5V12,        // "0V to 5.12V",
            PLUSMINUS_2V56,   // "+/- 2.56V",
            //Amperage Readings
            PLUSMINUS_50A = PLUSMINUS_10V24,   // "+/- 50A",
            PLUSMINUS_25mA = ZERO_10V24       // "+/- 25mA"
        }

        public enum Alert_
        {
            [Description("No Alert")]
            Off = 0, 
            [Description("Alert")]
            On = 1, 
            [Description("Invalid")]
            Invalid = 2
        }

        public enum CalibrationId
        {
            /// <summary>
            /// Factory calibration data stored in the EEEPROM
            /// </summary>
            FACTORY = 0x70000,   //Factory

            /// <summary>
            /// Calibration data stored in the FLASH memory, free for user
            /// </summary>
            USER_1 = 0x70001,

            /// <summary>
            /// Calibration data stored in the FLASH memory, free for user
            /// </summary>
            USER_2 = 0x70002,

            /// <summary>
            /// Calibration data stored in the FLASH memory, free for user
            /// </summary>
            USER_3 = 0x70003,

            /// <summary>
            /// Calibration data stored in the FLASH memory, free for user
            /// </summary>
            USER_4 = 0x70004,
            NONE = Int32.MaxValue >> 12
        }

        public enum DigitalPortConfiguration
        {
            [Description("Input")]
            Input = 0,
            [Description("Output sink")]
            OutputSink = 1,
            [Description("Output source")]
            OutputSource = 2,
        }

        public enum DigitalPortType
        {
            [Description("DI")]
            DI = 0,
            [Description("DO")]
            DO = 1,
            [Description("DIO")]
            DIO = 2,
        }

        public enum INASoftwareAveragingMode : uint
        {
            /// <summary>
            /// INA No averaging: each reading is reported as soon as a new ADC result is available. 
            /// This is the default value and the most suitable for standard operation of the INA219.
            /// </summary>
            [Description("1")]
            SWA1 = 1,    //No averaging

            /// <summary>
            /// INA-device average operation after 4 ADC readings
            /// </summary>
            [Description("4")]
            SWA4 = 4,

            /// <summary>
            /// INA-device average operation after 8 ADC readings
            /// </summary>
            [Description("8")]
            SWA8 = 8,

            /// <summary>
            /// INA-device average operation after 16 ADC readings
            /// </summary>
            [Description("16")]
            SWA16 = 16,

            /// <summary>
            /// INA-device average operation after 32 ADC readings
            /// </summary>
            [Description("32")]
            SWA32 = 32,

            /// <summary>
            /// INA-device average operation after 64 ADC readings
            /// </summary>
            [Description("64")]
            SWA64 = 64,

            /// <summary>
            /// INA-device average operation after 128 ADC readings
            /// </summary>
            [Description("128")]
            SWA128 = 128,

            /// <summary>
            /// INA-device average operation after 256 ADC readings
            /// </summary>
            [Description("256")]
            SWA256 = 256,

            /// <summary>
            /// INA-device average operation after 1024 ADC readings; maximum averaging; very stable signal. 
            /// Suitable when measured signal is of very low frequency.
            /// </summary>
            [Description("1024")]
            SWA1024 = 1024, //most stable averaging
        }

        public enum Mode
        {
            [Description("On")]
            On = 0,
            [Description("Off")]
            Off = 1,
            [Description("On Exclusive")]
            OnExclusiv = 2,
        }

        public enum RelayValue
        {
            [Description("On")]
            On = 0,
            [Description("Off")]
            Off = 1
        }
    }
}
