/*
 * Shared enums for ranges, INA converter settings, relay states, modes, alerts and calibration
 * IDs. Most members carry a DescriptionAttribute from System.ComponentModel whose text, not the
 * member name, is the readable label. The numeric values are what matter when casting to or from
 * integers, and in several enums they are codes rather than the quantity in the label.
 */
using System.ComponentModel;

namespace PELRERIO.Cards.Constants
{
    public static class GlobalEnums
    {
        /// <summary>
        /// The current members reuse the voltage values, so PLUSMINUS_50A equals PLUSMINUS_10V24
        /// and PLUSMINUS_25mA equals ZERO_10V24; ToString on 0 or 1 may return either name, and a
        /// switch cannot list both.
        /// </summary>
        public enum ANALOG_RANGE
        {
            PLUSMINUS_10V24 = 0,
            ZERO_10V24 = 1,
            PLUSMINUS_5V12 = 2,
            ZERO_5V12 = 3,
            PLUSMINUS_2V56 = 4,

            PLUSMINUS_50A = 0,
            PLUSMINUS_25mA = 1,
        }

        public enum DigitalPortConfiguration
        {
            [Description("Input")]
            Input = 0,

            [Description("Output sink")]
            OutputSink = 1,

            [Description("Output source")]
            OutputSource = 2
        }

        public enum DigitalPortType
        {
            [Description("DI")]
            DI = 0,

            [Description("DO")]
            DO = 1,

            [Description("DIO")]
            DIO = 2
        }

        /// <summary>
        /// Values are 3-bit codes from 0 to 7, not durations; the binary literal 0b00_101 is 5,
        /// which selects the 2.116ms entry.
        /// </summary>
        public enum INA226ConversionTime : uint
        {
            [Description("140µs")]
            CT140MicroSec = 0,

            [Description("204µs")]
            CT204MicroSec = 0b00_001,

            [Description("332µs")]
            CT332MicroSec = 0b00_010,

            [Description("588µs")]
            CT588MicroSec = 0b00_011,

            [Description("1.1ms")]
            CT1Dot1MilliSec = 0b00_100,

            [Description("2.116ms")]
            CT2Dot116MilliSec = 0b00_101,

            [Description("4.156ms")]
            CT4Dot156MilliSec = 0b00_110,

            [Description("8.244ms")]
            CT8Dot244MilliSec = 0b00_111,
        }

        /// <summary>
        /// Uses the same 0 to 7 codes as INA226ConversionTime, but the same number means a
        /// different time in each enum.
        /// </summary>
        public enum INA228ConversionTime : uint
        {
            [Description("50µs")]
            CT50MicroSec = 0,

            [Description("84µs")]
            CT84MicroSec = 0b00_001,

            [Description("150µs")]
            CT150MicroSec = 0b00_010,

            [Description("280µs")]
            CT280MicroSec = 0b00_011,

            [Description("540µs")]
            CT540MicroSec = 0b00_100,

            [Description("1052µs")]
            CT1052MicroSec = 0b00_101,

            [Description("2074µs")]
            CT2074MicroSec = 0b00_110,

            [Description("4120µs")]
            CT4120MicroSec = 0b00_111,
        }

        /// <summary>
        /// Values are codes, not counts: A64 is 3 and A1024 is 7.
        /// </summary>
        public enum INAAveragingMode : uint
        {
            [Description("1")]
            A1 = 0,

            [Description("4")]
            A4 = 0b00_001,

            [Description("16")]
            A16 = 0b00_010,

            [Description("64")]
            A64 = 0b00_011,

            [Description("128")]
            A128 = 0b00_100,

            [Description("256")]
            A256 = 0b00_101,

            [Description("512")]
            A512 = 0b00_110,

            [Description("1024")]
            A1024 = 0b00_111,
        }

        /// <summary>
        /// Unlike INAAveragingMode, each value equals its count, starting at 1, with 8 and 32 but
        /// no 512.
        /// </summary>
        public enum INASoftwareAveragingMode : uint
        {
            [Description("1")]
            SWA1 = 1,

            [Description("4")]
            SWA4 = 4,

            [Description("8")]
            SWA8 = 8,

            [Description("16")]
            SWA16 = 16,

            [Description("32")]
            SWA32 = 32,

            [Description("64")]
            SWA64 = 64,

            [Description("128")]
            SWA128 = 128,

            [Description("256")]
            SWA256 = 256,

            [Description("1024")]
            SWA1024 = 1024,
        }

        /// <summary>
        /// Values follow declaration order from 0 to 5, so None is 5, and inserting a member before
        /// it shifts its value.
        /// </summary>
        public enum INA226AlertFunction
        {
            [Description("SOL")]
            SOL = 0, // (SOL) Shunt Voltage Over-Voltage

            [Description("SUL")]
            SUL, // (SUL) Shunt Voltage Under-Voltage

            [Description("BOL")]
            BOL, // (BOL) Bus Voltage Over-Voltage

            [Description("BUL")]
            BUL, // (BUL) Bus Voltage Under-Voltage

            [Description("POL")]
            POL, // (POL) Power Over-Limit

            [Description("None")]
            None, // (none) no Alert Limit enabled.
        }

        public enum INA228DiffRange
        {
            HIGH = 0,
            LOW = 1,
        }

        /// <summary>
        /// On is 0 and Off is 1, so casting 1 gives Off.
        /// </summary>
        public enum RelayValue
        {
            [Description("On")]
            On = 0,

            [Description("Off")]
            Off = 1,
        }

        /// <summary>
        /// On and Off keep the same values as in RelayValue.
        /// </summary>
        public enum Mode
        {
            [Description("On")]
            On = 0,

            [Description("Off")]
            Off = 1,

            [Description("On Exclusive")]
            OnExclusiv = 2,
        }

        /// <summary>
        /// Invalid, 2, is distinct from both Off and On.
        /// </summary>
        public enum Alert_
        {
            [Description("No Alert")]
            Off = 0,

            [Description("Alert")]
            On = 1,

            [Description("Invalid")]
            Invalid = 2
        }

        /// <summary>
        /// Each ID is 0x70000 plus a slot number, so USER_3 is 0x70003; NONE, 0x7FFFF, is the
        /// highest value of that form.
        /// </summary>
        public enum CalibrationId
        {
            [Description("Factory")]
            FACTORY = 0x70000,

            [Description("User 1")]
            USER_1 = 0x70001,

            [Description("User 2")]
            USER_2 = 0x70002,

            [Description("User 3")]
            USER_3 = 0x70003,

            [Description("User 4")]
            USER_4 = 0x70004,

            [Description("None")]
            NONE = 0x7FFFF,
        }
    }
}
