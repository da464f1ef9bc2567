/*
 * Converts the averaging-mode and conversion-time settings between the card-level enums in
 * GlobalEnums and the enums of the INA226 and INA228 chip drivers, in both directions. Each method
 * is a switch that pairs members by matching name, so the result does not depend on the numeric
 * values behind either enum. Averaging mode uses one card-level enum for both chips, while
 * conversion time has a separate card-level enum per chip, since the two chips list different
 * times. A value with no matching case throws ArgumentException instead of falling back to a
 * default. The compiler picks the GetAveragingMode and GetConversionTime overloads from the enum
 * type of the argument.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.Cards.Constants;

using System;
using System.Linq;

namespace PELRERIO.Cards.ADQ_CDI_Rev2_Components
{
    /// <summary>
    /// Holds no fields or other state, so its methods can be called in any order and each result
    /// depends only on its argument.
    /// </summary>
    internal static class CdiConverters
    {
        // ****************************************************************************
        // *********** INA226 (Rev1A) CONVERSIONS
        // ****************************************************************************


        /// <summary>
        /// Gets the INA226 (Rev1A) equivalent of the averaging mode
        /// </summary>
        /// <param name="averagingMode">the averaging mode</param>
        /// <returns>the equivalent value as used by the INA226 (Rev1A)</returns>
        public static INA226.AveragingMode GetINA226AveragingMode(GlobalEnums.INAAveragingMode averagingMode)
        {
            // Covers the eight counts A1 through A1024. For example,
            // GlobalEnums.INAAveragingMode.A16 returns INA226.AveragingMode.A16. Any other value,
            // such as an integer cast to the enum, goes to the default branch.
            switch (averagingMode)
            {
                case GlobalEnums.INAAveragingMode.A1:
                    return INA226.AveragingMode.A1;
                case GlobalEnums.INAAveragingMode.A4:
                    return INA226.AveragingMode.A4;
                case GlobalEnums.INAAveragingMode.A16:
                    return INA226.AveragingMode.A16;
                case GlobalEnums.INAAveragingMode.A64:
                    return INA226.AveragingMode.A64;
                case GlobalEnums.INAAveragingMode.A128:
                    return INA226.AveragingMode.A128;
                case GlobalEnums.INAAveragingMode.A256:
                    return INA226.AveragingMode.A256;
                case GlobalEnums.INAAveragingMode.A512:
                    return INA226.AveragingMode.A512;
                case GlobalEnums.INAAveragingMode.A1024:
                    return INA226.AveragingMode.A1024;
                // Throwing here means a setting the INA226 path has no case for stops the caller,
                // rather than reaching the chip as some other averaging count.
                default:
                    throw new ArgumentException("Not a valid averaging mode for this version.");
            }
        }

        /// <summary>
        /// Gets the averaging mode from the INA226's equivalent averaging mode
        /// </summary>
        public static GlobalEnums.INAAveragingMode GetAveragingMode(INA226.AveragingMode averagingMode)
        {
            // Reverses GetINA226AveragingMode. For each of the eight listed modes, converting to
            // INA226 and back returns the value you started with. For example, A128 goes to INA226
            // A128 and back to A128.
            switch (averagingMode)
            {
                case INA226.AveragingMode.A1:
                    return GlobalEnums.INAAveragingMode.A1;

                case INA226.AveragingMode.A4:
                    return GlobalEnums.INAAveragingMode.A4;

                case INA226.AveragingMode.A16:
                    return GlobalEnums.INAAveragingMode.A16;

                case INA226.AveragingMode.A64:
                    return GlobalEnums.INAAveragingMode.A64;

                case INA226.AveragingMode.A128:
                    return GlobalEnums.INAAveragingMode.A128;

                case INA226.AveragingMode.A256:
                    return GlobalEnums.INAAveragingMode.A256;

                case INA226.AveragingMode.A512:
                    return GlobalEnums.INAAveragingMode.A512;

                case INA226.AveragingMode.A1024:
                    return GlobalEnums.INAAveragingMode.A1024;

                // The string "AveragingMode" is passed as the exception message, not as the
                // parameter name. Callers reading Message see only that word, and ParamName is
                // left unset.
                default:
                    throw new ArgumentException("AveragingMode");
            }
        }






        // ****************************************************************************
        // *********** INA228 CONVERSIONS
        // ****************************************************************************



        /// <summary>
        /// Gets the INA228 equivalent of the averaging mode
        /// </summary>
        /// <param name="averagingMode">the averaging mode</param>
        /// <returns>the equivalent value as used by the INA228</returns>
        public static INA228.AveragingMode GetINA228AveragingMode(GlobalEnums.INAAveragingMode averagingMode)
        {
            // Uses the same eight card-level names as the INA226 version, so one
            // GlobalEnums.INAAveragingMode value picks the same averaging count on either chip.
            // For example, A1024 returns INA228.AveragingMode.A1024.
            switch (averagingMode)
            {
                case GlobalEnums.INAAveragingMode.A1:
                    return INA228.AveragingMode.A1;
                case GlobalEnums.INAAveragingMode.A4:
                    return INA228.AveragingMode.A4;
                case GlobalEnums.INAAveragingMode.A16:
                    return INA228.AveragingMode.A16;
                case GlobalEnums.INAAveragingMode.A64:
                    return INA228.AveragingMode.A64;
                case GlobalEnums.INAAveragingMode.A128:
                    return INA228.AveragingMode.A128;
                case GlobalEnums.INAAveragingMode.A256:
                    return INA228.AveragingMode.A256;
                case GlobalEnums.INAAveragingMode.A512:
                    return INA228.AveragingMode.A512;
                case GlobalEnums.INAAveragingMode.A1024:
                    return INA228.AveragingMode.A1024;
                // Same failure rule as the INA226 version: an unlisted value throws, with a
                // message saying it is not valid for this version.
                default:
                    throw new ArgumentException("Not a valid averaging mode for this version.");
            }
        }

        /// <summary>
        /// Gets the averaging mode from the INA228's equivalent averaging mode
        /// </summary>
        public static GlobalEnums.INAAveragingMode GetAveragingMode(INA228.AveragingMode averagingMode)
        {
            // Reverses GetINA228AveragingMode case by case, so converting any of the eight listed
            // modes to INA228 and back returns the starting value.
            switch (averagingMode)
            {
                case INA228.AveragingMode.A1:
                    return GlobalEnums.INAAveragingMode.A1;
                case INA228.AveragingMode.A4:
                    return GlobalEnums.INAAveragingMode.A4;
                case INA228.AveragingMode.A16:
                    return GlobalEnums.INAAveragingMode.A16;
                case INA228.AveragingMode.A64:
                    return GlobalEnums.INAAveragingMode.A64;
                case INA228.AveragingMode.A128:
                    return GlobalEnums.INAAveragingMode.A128;
                case INA228.AveragingMode.A256:
                    return GlobalEnums.INAAveragingMode.A256;
                case INA228.AveragingMode.A512:
                    return GlobalEnums.INAAveragingMode.A512;
                case INA228.AveragingMode.A1024:
                    return GlobalEnums.INAAveragingMode.A1024;

                // As in the INA226 reverse method, the text goes into Message rather than
                // ParamName. Here it is in lower case, "averagingMode".
                default:
                    throw new ArgumentException("averagingMode");
            }
        }







        // ****************************************************************************
        // *********** INA226 (Rev1A) CONVERSIONS
        // ****************************************************************************




        /// <summary>
        /// Gets the INA226 (Rev1A) equivalent of the conversion time
        /// </summary>
        /// <param name="conversionTime">the conversion time</param>
        /// <returns>the equivalent conversion time as used by the INA226 (Rev1A)</returns>
        public static INA226.ConversionTime GetINA226ConversionTime(GlobalEnums.INA226ConversionTime conversionTime)
        {
            // Takes the INA226-specific card enum, whose eight times run from 140 microseconds to
            // 8.244 milliseconds. Because the parameter type is tied to the chip, an INA228 time
            // cannot be passed here without an explicit cast. For example, CT588MicroSec returns
            // INA226.ConversionTime.CT588MicroSec.
            switch (conversionTime)
            {
                case GlobalEnums.INA226ConversionTime.CT140MicroSec:
                    return INA226.ConversionTime.CT140MicroSec;
                case GlobalEnums.INA226ConversionTime.CT204MicroSec:
                    return INA226.ConversionTime.CT204MicroSec;
                case GlobalEnums.INA226ConversionTime.CT332MicroSec:
                    return INA226.ConversionTime.CT332MicroSec;
                case GlobalEnums.INA226ConversionTime.CT588MicroSec:
                    return INA226.ConversionTime.CT588MicroSec;
                case GlobalEnums.INA226ConversionTime.CT1Dot1MilliSec:
                    return INA226.ConversionTime.CT1Dot1MilliSec;
                case GlobalEnums.INA226ConversionTime.CT2Dot116MilliSec:
                    return INA226.ConversionTime.CT2Dot116MilliSec;
                case GlobalEnums.INA226ConversionTime.CT4Dot156MilliSec:
                    return INA226.ConversionTime.CT4Dot156MilliSec;
                case GlobalEnums.INA226ConversionTime.CT8Dot244MilliSec:
                    return INA226.ConversionTime.CT8Dot244MilliSec;
                // A cast integer or any other value without a case stops here with an exception,
                // so no unlisted conversion time is sent to the INA226 driver.
                default:
                    throw new ArgumentException("Not a valid conversion time for this version.");
            }
        }

        /// <summary>
        /// Gets the conversion time from INA226's equivalent mode
        /// </summary>
        public static GlobalEnums.INA226ConversionTime GetConversionTime(INA226.ConversionTime conversionTime)
        {
            // Reverses GetINA226ConversionTime. Converting any of the eight times to INA226 and
            // back gives the starting value; for example, CT2Dot116MilliSec round-trips unchanged.
            switch (conversionTime)
            {
                case INA226.ConversionTime.CT140MicroSec:
                    return GlobalEnums.INA226ConversionTime.CT140MicroSec;

                case INA226.ConversionTime.CT204MicroSec:
                    return GlobalEnums.INA226ConversionTime.CT204MicroSec;

                case INA226.ConversionTime.CT332MicroSec:
                    return GlobalEnums.INA226ConversionTime.CT332MicroSec;

                case INA226.ConversionTime.CT588MicroSec:
                    return GlobalEnums.INA226ConversionTime.CT588MicroSec;

                case INA226.ConversionTime.CT1Dot1MilliSec:
                    return GlobalEnums.INA226ConversionTime.CT1Dot1MilliSec;

                case INA226.ConversionTime.CT2Dot116MilliSec:
                    return GlobalEnums.INA226ConversionTime.CT2Dot116MilliSec;

                case INA226.ConversionTime.CT4Dot156MilliSec:
                    return GlobalEnums.INA226ConversionTime.CT4Dot156MilliSec;

                case INA226.ConversionTime.CT8Dot244MilliSec:
                    return GlobalEnums.INA226ConversionTime.CT8Dot244MilliSec;
                // The exception text is the word "conversionTime", passed as the message.
                default:
                    throw new ArgumentException("conversionTime");
            }
        }







        // ****************************************************************************
        // *********** INA228 CONVERSIONS
        // ****************************************************************************





        /// <summary>
        /// Gets the INA228 equivalent of the conversion time
        /// </summary>
        /// <param name="conversionTime">the conversion time</param>
        /// <returns>the equivalent conversion time as used by the INA228</returns>
        public static INA228.ConversionTime GetINA228ConversionTime(GlobalEnums.INA228ConversionTime conversionTime)
        {
            // Takes the INA228-specific card enum, whose eight times run from 50 to 4120
            // microseconds, a different set from the INA226 times. For example, CT1052MicroSec
            // returns INA228.ConversionTime.CT1052MicroSec. The card-level type must match the
            // chip the caller is configuring.
            switch (conversionTime)
            {
                case GlobalEnums.INA228ConversionTime.CT50MicroSec:
                    return INA228.ConversionTime.CT50MicroSec;
                case GlobalEnums.INA228ConversionTime.CT84MicroSec:
                    return INA228.ConversionTime.CT84MicroSec;
                case GlobalEnums.INA228ConversionTime.CT150MicroSec:
                    return INA228.ConversionTime.CT150MicroSec;
                case GlobalEnums.INA228ConversionTime.CT280MicroSec:
                    return INA228.ConversionTime.CT280MicroSec;
                case GlobalEnums.INA228ConversionTime.CT540MicroSec:
                    return INA228.ConversionTime.CT540MicroSec;
                case GlobalEnums.INA228ConversionTime.CT1052MicroSec:
                    return INA228.ConversionTime.CT1052MicroSec;
                case GlobalEnums.INA228ConversionTime.CT2074MicroSec:
                    return INA228.ConversionTime.CT2074MicroSec;
                case GlobalEnums.INA228ConversionTime.CT4120MicroSec:
                    return INA228.ConversionTime.CT4120MicroSec;
                // Any value without a case throws here, so it is not passed on to the INA228
                // driver.
                default:
                    throw new ArgumentException("Not a valid conversion time for this version.");
            }
        }

        /// <summary>
        /// Gets the conversion time from INA228's equivalent mode
        /// </summary>
        public static GlobalEnums.INA228ConversionTime GetConversionTime(INA228.ConversionTime conversionTime)
        {
            // Reverses GetINA228ConversionTime. Each of the eight INA228 times maps back to the
            // card-level member of the same name, so CT280MicroSec converted out and back stays
            // CT280MicroSec.
            switch (conversionTime)
            {
                case INA228.ConversionTime.CT50MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT50MicroSec;

                case INA228.ConversionTime.CT84MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT84MicroSec;

                case INA228.ConversionTime.CT150MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT150MicroSec;

                case INA228.ConversionTime.CT280MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT280MicroSec;

                case INA228.ConversionTime.CT540MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT540MicroSec;

                case INA228.ConversionTime.CT1052MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT1052MicroSec;

                case INA228.ConversionTime.CT2074MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT2074MicroSec;

                case INA228.ConversionTime.CT4120MicroSec:
                    return GlobalEnums.INA228ConversionTime.CT4120MicroSec;

                // As in the other reverse methods, the string "conversionTime" is the exception
                // message, and ParamName is not set.
                default:
                    throw new ArgumentException("conversionTime");
            }
        }


    }
}
