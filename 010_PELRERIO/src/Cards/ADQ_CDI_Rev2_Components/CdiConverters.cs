using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.INA228;

using System;
using System.Linq;

namespace PELRERIO.Cards.ADQ_CDI_Rev2_Components
{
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
        public static INA226.AveragingMode GetINA226AveragingMode(ADQ_CDI_BB_Rev2.AveragingMode averagingMode)
        {
            switch (averagingMode)
            {
                case ADQ_CDI_BB_Rev2.AveragingMode.A1:
                    return INA226.AveragingMode.A1;
                case ADQ_CDI_BB_Rev2.AveragingMode.A4:
                    return INA226.AveragingMode.A4;
                case ADQ_CDI_BB_Rev2.AveragingMode.A16:
                    return INA226.AveragingMode.A16;
                case ADQ_CDI_BB_Rev2.AveragingMode.A64:
                    return INA226.AveragingMode.A64;
                case ADQ_CDI_BB_Rev2.AveragingMode.A128:
                    return INA226.AveragingMode.A128;
                case ADQ_CDI_BB_Rev2.AveragingMode.A256:
                    return INA226.AveragingMode.A256;
                case ADQ_CDI_BB_Rev2.AveragingMode.A512:
                    return INA226.AveragingMode.A512;
                case ADQ_CDI_BB_Rev2.AveragingMode.A1024:
                    return INA226.AveragingMode.A1024;
                default:
                    throw new ArgumentException("Not a valid averaging mode for this version.");
            }
        }

        /// <summary>
        /// Gets the averaging mode from the INA226's equivalent averaging mode
        /// </summary>
        public static ADQ_CDI_BB_Rev2.AveragingMode GetAveragingMode(INA226.AveragingMode averagingMode)
        {
            switch (averagingMode)
            {
                case INA226.AveragingMode.A1:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A1;

                case INA226.AveragingMode.A4:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A4;

                case INA226.AveragingMode.A16:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A16;

                case INA226.AveragingMode.A64:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A64;

                case INA226.AveragingMode.A128:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A128;

                case INA226.AveragingMode.A256:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A256;

                case INA226.AveragingMode.A512:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A512;

                case INA226.AveragingMode.A1024:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A1024;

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
        public static INA228.AveragingMode GetINA228AveragingMode(ADQ_CDI_BB_Rev2.AveragingMode averagingMode)
        {
            switch (averagingMode)
            {
                case ADQ_CDI_BB_Rev2.AveragingMode.A1:
                    return INA228.AveragingMode.A1;
                case ADQ_CDI_BB_Rev2.AveragingMode.A4:
                    return INA228.AveragingMode.A4;
                case ADQ_CDI_BB_Rev2.AveragingMode.A16:
                    return INA228.AveragingMode.A16;
                case ADQ_CDI_BB_Rev2.AveragingMode.A64:
                    return INA228.AveragingMode.A64;
                case ADQ_CDI_BB_Rev2.AveragingMode.A128:
                    return INA228.AveragingMode.A128;
                case ADQ_CDI_BB_Rev2.AveragingMode.A256:
                    return INA228.AveragingMode.A256;
                case ADQ_CDI_BB_Rev2.AveragingMode.A512:
                    return INA228.AveragingMode.A512;
                case ADQ_CDI_BB_Rev2.AveragingMode.A1024:
                    return INA228.AveragingMode.A1024;
                default:
                    throw new ArgumentException("Not a valid averaging mode for this version.");
            }
        }

        /// <summary>
        /// Gets the averaging mode from the INA228's equivalent averaging mode
        /// </summary>
        public static ADQ_CDI_BB_Rev2.AveragingMode GetAveragingMode(INA228.AveragingMode averagingMode)
        {
            switch (averagingMode)
            {
                case INA228.AveragingMode.A1:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A1;
                case INA228.AveragingMode.A4:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A4;
                case INA228.AveragingMode.A16:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A16;
                case INA228.AveragingMode.A64:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A64;
                case INA228.AveragingMode.A128:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A128;
                case INA228.AveragingMode.A256:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A256;
                case INA228.AveragingMode.A512:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A512;
                case INA228.AveragingMode.A1024:
                    return ADQ_CDI_BB_Rev2.AveragingMode.A1024;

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
        public static INA226.ConversionTime GetINA226ConversionTime(ADQ_CDI_BB_Rev2.ConversionTime conversionTime)
        {
            switch (conversionTime)
            {
                case ADQ_CDI_BB_Rev2.ConversionTime.CT140MicroSec:
                    return INA226.ConversionTime.CT140MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT204MicroSec:
                    return INA226.ConversionTime.CT204MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT332MicroSec:
                    return INA226.ConversionTime.CT332MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT588MicroSec:
                    return INA226.ConversionTime.CT588MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT1Dot1MilliSec:
                    return INA226.ConversionTime.CT1Dot1MilliSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT2Dot116MilliSec:
                    return INA226.ConversionTime.CT2Dot116MilliSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT4Dot156MilliSec:
                    return INA226.ConversionTime.CT4Dot156MilliSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT8Dot244MilliSec:
                    return INA226.ConversionTime.CT8Dot244MilliSec;
                default:
                    throw new ArgumentException("Not a valid conversion time for this version.");
            }
        }

        /// <summary>
        /// Gets the conversion time from INA226's equivalent mode
        /// </summary>
        public static ADQ_CDI_BB_Rev2.ConversionTime GetConversionTime(INA226.ConversionTime conversionTime)
        {
            switch (conversionTime)
            {
                case INA226.ConversionTime.CT140MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT140MicroSec;

                case INA226.ConversionTime.CT204MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT204MicroSec;

                case INA226.ConversionTime.CT332MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT332MicroSec;

                case INA226.ConversionTime.CT588MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT588MicroSec;

                case INA226.ConversionTime.CT1Dot1MilliSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT1Dot1MilliSec;

                case INA226.ConversionTime.CT2Dot116MilliSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT2Dot116MilliSec;

                case INA226.ConversionTime.CT4Dot156MilliSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT4Dot156MilliSec;

                case INA226.ConversionTime.CT8Dot244MilliSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT8Dot244MilliSec;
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
        public static INA228.ConversionTime GetINA228ConversionTime(ADQ_CDI_BB_Rev2.ConversionTime conversionTime)
        {
            switch (conversionTime)
            {
                case ADQ_CDI_BB_Rev2.ConversionTime.CT50MicroSec:
                    return INA228.ConversionTime.CT50MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT84MicroSec:
                    return INA228.ConversionTime.CT84MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT150MicroSec:
                    return INA228.ConversionTime.CT150MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT280MicroSec:
                    return INA228.ConversionTime.CT280MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT540MicroSec:
                    return INA228.ConversionTime.CT540MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT1052MicroSec:
                    return INA228.ConversionTime.CT1052MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT2074MicroSec:
                    return INA228.ConversionTime.CT2074MicroSec;
                case ADQ_CDI_BB_Rev2.ConversionTime.CT4120MicroSec:
                    return INA228.ConversionTime.CT4120MicroSec;
                default:
                    throw new ArgumentException("Not a valid conversion time for this version.");
            }
        }

        /// <summary>
        /// Gets the conversion time from INA228's equivalent mode
        /// </summary>
        public static ADQ_CDI_BB_Rev2.ConversionTime GetConversionTime(INA228.ConversionTime conversionTime)
        {
            switch (conversionTime)
            {
                case INA228.ConversionTime.CT50MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT50MicroSec;

                case INA228.ConversionTime.CT84MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT84MicroSec;

                case INA228.ConversionTime.CT150MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT150MicroSec;

                case INA228.ConversionTime.CT280MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT280MicroSec;

                case INA228.ConversionTime.CT540MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT540MicroSec;

                case INA228.ConversionTime.CT1052MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT1052MicroSec;

                case INA228.ConversionTime.CT2074MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT2074MicroSec;

                case INA228.ConversionTime.CT4120MicroSec:
                    return ADQ_CDI_BB_Rev2.ConversionTime.CT4120MicroSec;

                default:
                    throw new ArgumentException("conversionTime");
            }
        }


    }
}
