/*
 * Translates averaging-mode and conversion-time settings between the board-level enums from the
 * ADQ_CDI_BB_Rev2 card namespace and the chip-level enums of the INA226 (aliased here as App) and
 * the INA228. Each setting has a pair of static methods per chip, one going from board to chip and
 * one going back. Every method is a stateless switch that matches by member name, so it does not
 * depend on the two enums sharing numeric values. Any value without a matching case, including an
 * undefined integer cast to the enum, ends in an ArgumentException instead of a fallback. The
 * board ConversionTime enum carries both chips' time sets, so the caller must pick the converter
 * for the chip actually fitted.
 */
using System;
using PELRERIO.Cards.ADQ_CDI_BB_Rev2;
using App = PELRERIO.Circuits.Chips.INA226.INA226;
using INA228 = PELRERIO.Circuits.Chips.INA228.INA228;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    /// <summary>
    /// Holds only static methods and no fields, so calls can come in any order and from any thread
    /// without setup.
    /// </summary>
    class CdiConverters
    {

        public static App.AveragingMode GetINA226AveragingMode(AveragingMode averagingMode)
        {
            // Board and INA226 share the same eight averaging names, so a value mapped here and
            // passed back through GetAveragingMode(App.AveragingMode) returns the original; for
            // example, AverageOf64 goes to App AverageOf64 and back to AverageOf64.
            switch (averagingMode)
            {
                case AveragingMode.AverageOf1:
                    return App.AveragingMode.AverageOf1;
                case AveragingMode.AverageOf4:
                    return App.AveragingMode.AverageOf4;
                case AveragingMode.AverageOf16:
                    return App.AveragingMode.AverageOf16;
                case AveragingMode.AverageOf64:
                    return App.AveragingMode.AverageOf64;
                case AveragingMode.AverageOf128:
                    return App.AveragingMode.AverageOf128;
                case AveragingMode.AverageOf256:
                    return App.AveragingMode.AverageOf256;
                case AveragingMode.AverageOf512:
                    return App.AveragingMode.AverageOf512;
                case AveragingMode.AverageOf1024:
                    return App.AveragingMode.AverageOf1024;
                // Reached by any board averaging value outside the eight listed, which includes
                // integers cast to the enum without a defined member.
                default:
                    throw new ArgumentException("Not a valid averaging mode for this version.");
            }
        }

        /// <summary>
        /// This method converts an ina226 averaging mode to an ADQ_CDI_BB_Rev2 averaging mode
        /// </summary>
        public static AveragingMode GetAveragingMode(App.AveragingMode averagingMode)
        {
            // Reverse of GetINA226AveragingMode. It covers the same eight counts, so a value read
            // back from an INA226 converts to the board enum unchanged in name.
            switch (averagingMode)
            {
                case App.AveragingMode.AverageOf1:
                    return AveragingMode.AverageOf1;
                case App.AveragingMode.AverageOf4:
                    return AveragingMode.AverageOf4;
                case App.AveragingMode.AverageOf16:
                    return AveragingMode.AverageOf16;
                case App.AveragingMode.AverageOf64:
                    return AveragingMode.AverageOf64;
                case App.AveragingMode.AverageOf128:
                    return AveragingMode.AverageOf128;
                case App.AveragingMode.AverageOf256:
                    return AveragingMode.AverageOf256;
                case App.AveragingMode.AverageOf512:
                    return AveragingMode.AverageOf512;
                case App.AveragingMode.AverageOf1024:
                    return AveragingMode.AverageOf1024;
                // Unlike the board-to-chip direction, this throw passes the text "AveragingMode"
                // as the exception message rather than naming a parameter.
                default:
                    throw new ArgumentException("AveragingMode");
            }
        }

        /// <summary>
        /// Uses the same eight averaging names as the INA226 path. One board averaging value can
        /// therefore feed either chip, and only the target enum type differs.
        /// </summary>
        public static INA228.AveragingMode GetINA228AveragingMode(AveragingMode averagingMode)
        {
            switch (averagingMode)
            {
                case AveragingMode.AverageOf1:
                    return INA228.AveragingMode.AverageOf1;
                case AveragingMode.AverageOf4:
                    return INA228.AveragingMode.AverageOf4;
                case AveragingMode.AverageOf16:
                    return INA228.AveragingMode.AverageOf16;
                case AveragingMode.AverageOf64:
                    return INA228.AveragingMode.AverageOf64;
                case AveragingMode.AverageOf128:
                    return INA228.AveragingMode.AverageOf128;
                case AveragingMode.AverageOf256:
                    return INA228.AveragingMode.AverageOf256;
                case AveragingMode.AverageOf512:
                    return INA228.AveragingMode.AverageOf512;
                case AveragingMode.AverageOf1024:
                    return INA228.AveragingMode.AverageOf1024;
                // A board value with no INA228 counterpart among the eight cases stops here. The
                // chip configuration is not given a default count.
                default:
                    throw new ArgumentException("Not a valid averaging mode for this version.");
            }
        }

        /// <summary>
        /// This method converts an ina228 averaging mode to an ADQ_CDI_BB_Rev2 averaging mode
        /// </summary>
        public static AveragingMode GetAveragingMode(INA228.AveragingMode averagingMode)
        {
            // Reverse of GetINA228AveragingMode. Because both directions list the same eight
            // names, a board-to-INA228-to-board round trip gives back the value it started from.
            switch (averagingMode)
            {
                case INA228.AveragingMode.AverageOf1:
                    return AveragingMode.AverageOf1;
                case INA228.AveragingMode.AverageOf4:
                    return AveragingMode.AverageOf4;
                case INA228.AveragingMode.AverageOf16:
                    return AveragingMode.AverageOf16;
                case INA228.AveragingMode.AverageOf64:
                    return AveragingMode.AverageOf64;
                case INA228.AveragingMode.AverageOf128:
                    return AveragingMode.AverageOf128;
                case INA228.AveragingMode.AverageOf256:
                    return AveragingMode.AverageOf256;
                case INA228.AveragingMode.AverageOf512:
                    return AveragingMode.AverageOf512;
                case INA228.AveragingMode.AverageOf1024:
                    return AveragingMode.AverageOf1024;
                // The message text here is the lower-case word "averagingMode". Callers catching
                // ArgumentException should not rely on the message matching the INA226 overload.
                default:
                    throw new ArgumentException("averagingMode");
            }
        }

        /// <summary>
        /// Only the INA226 time set, 140us through 8244us, is accepted. A board value from the
        /// INA228 set, for example ConversionTime150us, has no case here and throws even though it
        /// is a defined board member.
        /// </summary>
        public static App.ConversionTime GetINA226ConversionTime(ConversionTime conversionTime)
        {
            switch (conversionTime)
            {
                case ConversionTime.ConversionTime140us:
                    return App.ConversionTime.ConversionTime140us;
                case ConversionTime.ConversionTime204us:
                    return App.ConversionTime.ConversionTime204us;
                case ConversionTime.ConversionTime332us:
                    return App.ConversionTime.ConversionTime332us;
                case ConversionTime.ConversionTime588us:
                    return App.ConversionTime.ConversionTime588us;
                case ConversionTime.ConversionTime1110us:
                    return App.ConversionTime.ConversionTime1110us;
                case ConversionTime.ConversionTime2116us:
                    return App.ConversionTime.ConversionTime2116us;
                case ConversionTime.ConversionTime4156us:
                    return App.ConversionTime.ConversionTime4156us;
                case ConversionTime.ConversionTime8244us:
                    return App.ConversionTime.ConversionTime8244us;
                // Also reached for any board time that belongs only to the INA228 list (50us,
                // 84us, 150us, 280us, 540us, 1052us, 2074us, 4120us).
                default:
                    throw new ArgumentException("Not a valid conversion time for this version.");
            }
        }

        /// <summary>
        /// This method converts an ina226 ConversionTime to an ADQ_CDI_BB_Rev2 ConversionTime
        /// </summary>
        public static ConversionTime GetConversionTime(App.ConversionTime conversionTime)
        {
            // Maps the eight INA226 times back to board members of the same name. The result
            // always falls in the INA226 half of the board enum.
            switch (conversionTime)
            {
                case App.ConversionTime.ConversionTime140us:
                    return ConversionTime.ConversionTime140us;
                case App.ConversionTime.ConversionTime204us:
                    return ConversionTime.ConversionTime204us;
                case App.ConversionTime.ConversionTime332us:
                    return ConversionTime.ConversionTime332us;
                case App.ConversionTime.ConversionTime588us:
                    return ConversionTime.ConversionTime588us;
                case App.ConversionTime.ConversionTime1110us:
                    return ConversionTime.ConversionTime1110us;
                case App.ConversionTime.ConversionTime2116us:
                    return ConversionTime.ConversionTime2116us;
                case App.ConversionTime.ConversionTime4156us:
                    return ConversionTime.ConversionTime4156us;
                case App.ConversionTime.ConversionTime8244us:
                    return ConversionTime.ConversionTime8244us;
                // Any INA226 ConversionTime outside the eight named cases throws. Undefined
                // integers cast to the chip enum end here too.
                default:
                    throw new ArgumentException("conversionTime");
            }
        }

        /// <summary>
        /// Converts an ADQ_CDI_BB_Rev2 ConversionTime to an INA228.ConversionTime
        /// </summary>
        public static INA228.ConversionTime GetINA228ConversionTime(ConversionTime conversionTime)
        {
            // Accepts only the INA228 time set. Passing ConversionTime140us, which is valid for
            // the INA226, throws here. Passing ConversionTime150us returns INA228
            // ConversionTime150us.
            switch (conversionTime)
            {
                case ConversionTime.ConversionTime50us:
                    return INA228.ConversionTime.ConversionTime50us;
                case ConversionTime.ConversionTime84us:
                    return INA228.ConversionTime.ConversionTime84us;
                case ConversionTime.ConversionTime150us:
                    return INA228.ConversionTime.ConversionTime150us;
                case ConversionTime.ConversionTime280us:
                    return INA228.ConversionTime.ConversionTime280us;
                case ConversionTime.ConversionTime540us:
                    return INA228.ConversionTime.ConversionTime540us;
                case ConversionTime.ConversionTime1052us:
                    return INA228.ConversionTime.ConversionTime1052us;
                case ConversionTime.ConversionTime2074us:
                    return INA228.ConversionTime.ConversionTime2074us;
                case ConversionTime.ConversionTime4120us:
                    return INA228.ConversionTime.ConversionTime4120us;
                // The board enum is shared by both chips, so this branch is how a mismatched chip
                // and time pairing surfaces to the caller.
                default:
                    throw new ArgumentException("Not a valid conversion time for this version.");
            }
        }

        /// <summary>
        /// Converts an INA228.ConversionTime to an ADQ_CDI_BB_Rev2 ConversionTime
        /// </summary>
        public static ConversionTime GetConversionTime(INA228.ConversionTime conversionTime)
        {
            // Inverse of GetINA228ConversionTime over the same eight names. A time read from an
            // INA228 always lands in the INA228 half of the board enum, for example 1052us maps to
            // board ConversionTime1052us.
            switch (conversionTime)
            {
                case INA228.ConversionTime.ConversionTime50us:
                    return ConversionTime.ConversionTime50us;
                case INA228.ConversionTime.ConversionTime84us:
                    return ConversionTime.ConversionTime84us;
                case INA228.ConversionTime.ConversionTime150us:
                    return ConversionTime.ConversionTime150us;
                case INA228.ConversionTime.ConversionTime280us:
                    return ConversionTime.ConversionTime280us;
                case INA228.ConversionTime.ConversionTime540us:
                    return ConversionTime.ConversionTime540us;
                case INA228.ConversionTime.ConversionTime1052us:
                    return ConversionTime.ConversionTime1052us;
                case INA228.ConversionTime.ConversionTime2074us:
                    return ConversionTime.ConversionTime2074us;
                case INA228.ConversionTime.ConversionTime4120us:
                    return ConversionTime.ConversionTime4120us;
                // Same exception text as the INA226 reverse converter, so the message alone does
                // not show which chip's value failed.
                default:
                    throw new ArgumentException("conversionTime");
            }
        }

    }
}
