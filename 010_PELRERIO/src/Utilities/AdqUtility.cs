/*
 * Declares the entry points of a native signal-analysis library, together with the numeric codes
 * it takes and returns. Each extern binds by name to an export of adqUtility_64.dll, which is
 * loaded on first call, so a missing library or export surfaces then as DllNotFoundException or
 * EntryPointNotFoundException. Every function returns a uint status and delivers scalar results
 * through out parameters. A typical path computes a spectrum, then passes the spectrum array,
 * frequencyStep and size to the characteristic-value or selective-THD functions. Coefficient
 * generators likewise fill arrays that are later passed to the filters.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace PELRERIO.Utilities
{
    // Constants
    public sealed class AdqUtilityConstants
    {
        // FFT window functions
        public const uint FFT_WINDOW_FUNCTION_RECTANGULAR = 0;
        /// <summary>
        /// Window codes go in the windowFunction argument of both spectrum functions and are passed
        /// through unchecked on this side.
        /// </summary>
        public const uint FFT_WINDOW_FUNCTION_HANN = 1;
        public const uint FFT_WINDOW_FUNCTION_HAMMING = 2;
        public const uint FFT_WINDOW_FUNCTION_BARTLETT = 3;
        public const uint FFT_WINDOW_FUNCTION_FLAT_TOP = 4;
        public const uint FFT_WINDOW_FUNCTION_HARRIS_NUTALL = 5;
        public const uint FFT_WINDOW_FUNCTION_BLACKMAN_HARRIS_7_TERM = 6;

        // Select method for selecting THD harmonics
        public const uint THD_SELECTIVE_MODE_INCLUDE = 0;
        /// <summary>
        /// Mode codes go in thdSelectiveMode, alongside the harmonics array and its count.
        /// </summary>
        public const uint THD_SELECTIVE_MODE_EXCLUDE = 1;
        public const uint THD_SELECTIVE_MODE_ODD_HARMONICS = 2;
        public const uint THD_SELECTIVE_MODE_EVEN_HARMONICS = 3;
    }

    // Errors
    public sealed class AdqUtilityErrors
    {
        // Error codes
        public const uint ADQ_UTILITY_ERROR_NONE = 0; // No error
        /// <summary>
        /// Every function returns one of these codes, and only zero means success. The declarations
        /// turn no status into an exception, so callers must check it themselves.
        /// </summary>
        public const uint ADQ_UTILITY_ERROR_DIGITAL_LIMITS_INVALID = 1; // Minimum digital value must be lesser than maximum digital value.

        public const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_1 = 100; // Invalid parameter 1.
        public const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_2 = 101; // Invalid parameter 2.
        public const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_3 = 102; // Invalid parameter 3.
        public const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_4 = 103; // Invalid parameter 4.
        public const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_5 = 104; // Invalid parameter 5.
    }

    //-----------------------------------------------------------
    // Functions
    //-----------------------------------------------------------

    public sealed class AdqUtility
    {
        public const string ADQUTILITY_DLL = "adqUtility_64.dll";

        //-----------------------------------------------------------
        // Calculations
        //-----------------------------------------------------------

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityCalculateRMSValue(uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, out double RMSValue);

        /// <summary>
        /// Takes the same sample-selection and scaling arguments as adqUtilityCalculateRMSValue, in
        /// the same order, and returns four values through out parameters.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityCalculateMinMaxAverageAndP2PValue(uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, out double minValue, out double maxValue, out double averageValue, out double P2PValue);

        /// <summary>
        /// frequencySpectrum is allocated by the caller and pinned by the marshaller, so the native
        /// writes land in it. frequencySpectrumSize tells the native side its length, so the array
        /// must hold at least that many elements. frequencyStep comes back for passing, unchanged,
        /// to the analysis functions.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFrequencySpectrum(double samplingRateHz, uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, double[] frequencySpectrum, out double frequencyStep, uint frequencySpectrumSize, uint windowFunction, double overlap);

        /// <summary>
        /// Matches adqUtilityFrequencySpectrum except for an extra sinusFrequencyHz right after the
        /// sampling rate, so switching between the two needs that argument added or removed.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFrequencySpectrumCoherentSampling(double samplingRateHz, double sinusFrequencyHz, uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, double[] frequencySpectrum, out double frequencyStep, uint frequencySpectrumSize, uint windowFunction, double overlap);

        /// <summary>
        /// Consumes the array, frequencyStep and frequencySpectrumSize produced by a spectrum call,
        /// and returns six values through out parameters.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(double[] frequencySpectrum, double frequencyStep, uint frequencySpectrumSize, double frequencyIgnoreBelow, double frequencyIgnoreAbove, out double mainFrequencyHz, out double proportionMainFrequency, out double THD, out double THDrPlusNoise, out double THDfPlusNoise, out double RMSValue);

        /// <summary>
        /// The native side sees harmonics only as a pointer, so uiNumberOfHarmonics must not exceed
        /// the array's length.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityCalculateTHDSelectiveFromFrequencySpectrum(double[] frequencySpectrum, double frequencyStep, uint frequencySpectrumSize, uint thdSelectiveMode, uint[] harmonics, uint uiNumberOfHarmonics, out double thdSelective);

        //-----------------------------------------------------------
        // FIR Filtration
        //-----------------------------------------------------------

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIR(uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, double[] firCoefficients, uint firOrder);

        /// <summary>
        /// Each generator fills a caller-allocated filterCoefficients array whose needed length
        /// depends on filterOrder. That array and order are then passed to adqUtilityFilterFIR or
        /// adqUtilityFilterIECTuner.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateHighPassCoefficients(double samplingRateHz, double filterOutToHz, double[] filterCoefficients, uint filterOrder);

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateLowPassCoefficients(double samplingRateHz, double filterOutFromHz, double[] filterCoefficients, uint filterOrder);

        /// <summary>
        /// Band-pass takes filterOutToHz before filterOutFromHz, while band-stop takes them the
        /// other way round. Both are doubles, so a swapped pair still compiles.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateBandPassCoefficients(double samplingRateHz, double filterOutToHz, double filterOutFromHz, double[] filterCoefficients, uint filterOrder);

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateBandStopCoefficients(double samplingRateHz, double filterOutFromHz, double filterOutToHz, double[] filterCoefficients, uint filterOrder);

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateAWeightedCoefficients(double samplingRateHz, double[] filterCoefficients, uint filterOrder);

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateITUR468WeightedCoefficients(double samplingRateHz, double[] filterCoefficients, uint filterOrder);

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterFIRGenerateIECTunerWeightedCoefficients(double samplingRateHz, double[] filterCoefficients, uint filterOrder);

        /// <summary>
        /// The filter functions return no output array, so any filtered samples can come back only
        /// through buffer, which is pinned and passed by pointer.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterIECTuner(double samplingRateHz, uint[] buffer, uint offset, uint channelStep, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, double[] filterCoefficients, uint filterOrder);

        /// <summary>
        /// Unlike adqUtilityFilterIECTuner, this needs no coefficients generated beforehand.
        /// </summary>
        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityFilterAWeighted(double samplingRateHz, uint[] buffer, uint offset, uint channelStep, uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax);

        //-----------------------------------------------------------
        // Converting
        //-----------------------------------------------------------

        [DllImport("adqUtility_64.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern uint adqUtilityConvertLinearTodBu(double referenceValue, double linearValue, out double dBuValue);
    }
}
