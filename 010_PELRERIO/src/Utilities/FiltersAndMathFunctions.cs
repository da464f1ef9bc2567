/*
 * Wraps the native AdqUtility analysis calls for signal statistics, frequency spectra, distortion
 * figures, FIR filtering and dBu conversion. Every method passes its arguments unchanged to one
 * native function and checks the uint status it returns. Zero means success. Any other value
 * becomes an AdqDriverException carrying that code and the native function's name. Results come
 * back through out parameters or through the arrays the caller passes in. The methods chain
 * through shared values: FrequencySpectrum fills frequencySpectrum and frequencyStep, and the
 * characteristic-value and selective-THD methods take those same values together with
 * frequencySpectrumSize.
 */
#region Using directives

using PELRERIO;
using PELRERIO.Cards.Exceptions;
#endregion

namespace PELRERIO.Utilities
{
    /// <summary>
    /// Some basic filters and math functions using the utility library.
    /// </summary>
    public static class FiltersAndMathFunctions
    {
        public static void CalculateRMSValue(uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax,
        double physicalMin, double physicalMax, out double RMSValue)
        {
            // The four digital and physical bounds are the same pair that
            // Tools.ConvertDigitalValueToPhysical reads from AnalogRangeInfo, passed here as
            // separate arguments. The native call writes RMSValue directly through the out
            // parameter.
            uint return_value = AdqUtility.adqUtilityCalculateRMSValue(buffer, offset, step, numberOfValues, digitalMin,
              digitalMax, physicalMin, physicalMax, out RMSValue);

            // On a nonzero status the method throws, so the caller never sees the value written to
            // RMSValue. Every wrapper in this class handles the status the same way.
            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityCalculateRMSValue");
        }

        public static void CalculateMinMaxAverageAndP2PValue(uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax,
      double physicalMin, double physicalMax, out double minValue, out double maxValue, out double averageValue, out double P2PValue)
        {
            // All four statistics come from one native pass over the same buffer selection, so
            // calling this once is cheaper than asking for each value separately.
            uint return_value = AdqUtility.adqUtilityCalculateMinMaxAverageAndP2PValue(buffer, offset, step, numberOfValues, digitalMin,
                digitalMax, physicalMin, physicalMax, out minValue, out maxValue, out averageValue, out P2PValue);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityCalculateMinMaxAverageAndP2PValue");
        }

        public static void FrequencySpectrum(double samplingRateHz, uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax,
      double physicalMin, double physicalMax, double[] frequencySpectrum, out double frequencyStep, uint frequencySpectrumSize, uint windowFunction, double overlap)
        {
            // frequencySpectrum must be allocated by the caller. frequencySpectrumSize is passed
            // separately and is never compared with the array's length here, so keeping the two
            // consistent is the caller's job. frequencyStep comes back as an out value and must be
            // kept for the analysis methods that read this spectrum.
            uint return_value = AdqUtility.adqUtilityFrequencySpectrum(samplingRateHz, buffer, offset, step, numberOfValues, digitalMin,
                digitalMax, physicalMin, physicalMax, frequencySpectrum, out frequencyStep, frequencySpectrumSize, windowFunction, overlap);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFrequencySpectrum");
        }


        public static void FrequencySpectrumCoherentSampling(double samplingRateHz, double sinusFrequencyHz, uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax,
      double physicalMin, double physicalMax, double[] frequencySpectrum, out double frequencyStep, uint frequencySpectrumSize, uint windowFunction, double overlap)
        {
            // Takes the same arguments as FrequencySpectrum plus sinusFrequencyHz, which goes
            // straight to the native function. Size and allocation rules for frequencySpectrum are
            // the same as above.
            uint return_value = AdqUtility.adqUtilityFrequencySpectrumCoherentSampling(samplingRateHz, sinusFrequencyHz, buffer, offset, step,
                numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, frequencySpectrum, out frequencyStep, frequencySpectrumSize, windowFunction, overlap);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFrequencySpectrumCoherentSampling");
        }
        public static void CalculateCharacteristicValuesFromFrequencySpectrum(double[] frequencySpectrum, double frequencyStep, uint frequencySpectrumSize, double frequencyIgnoreBelow, double frequencyIgnoreAbove, out double mainFrequencyHz,
      out double proportionMainFrequency, out double THD, out double THDrPlusNoise, out double THDfPlusNoise, out double RMSValue)
        {
            // Expects the spectrum array, frequencyStep and frequencySpectrumSize exactly as one
            // of the spectrum methods produced them. frequencyIgnoreBelow and frequencyIgnoreAbove
            // are passed through unchecked. All six results arrive as out values from this single
            // call.
            uint return_value = AdqUtility.adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(frequencySpectrum, frequencyStep, frequencySpectrumSize, frequencyIgnoreBelow, frequencyIgnoreAbove, out mainFrequencyHz, out proportionMainFrequency, out THD,
                out THDrPlusNoise, out THDfPlusNoise, out RMSValue);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum");
        }

        public static void CalculateTHDSelectiveFromFrequencySpectrum(double[] frequencySpectrum, double frequencyStep, uint frequencySpectrumSize,
      uint thdSelectiveMode, uint[] harmonics, uint numberOfHarmonics, out double thdSelective)
        {
            // harmonics is read up to numberOfHarmonics entries. The wrapper does not check that
            // count against the array length.
            uint return_value = AdqUtility.adqUtilityCalculateTHDSelectiveFromFrequencySpectrum(frequencySpectrum, frequencyStep, frequencySpectrumSize, thdSelectiveMode,
                harmonics, numberOfHarmonics, out thdSelective);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityCalculateTHDSelectiveFromFrequencySpectrum");
        }

        // FIR filters
        public static void FilterFIR(uint[] buffer, uint offset, uint step, uint numberOfValues, uint digitalMin, uint digitalMax,
      double physicalMin, double physicalMax, double[] filterCoefficients, uint filterOrder)
        {
            // The method returns nothing and has no out parameter, so any filtered result can only
            // come back through the arrays passed in. filterCoefficients is usually filled by one
            // of the generator methods below, using the same filterOrder.
            uint return_value = AdqUtility.adqUtilityFilterFIR(buffer, offset, step, numberOfValues, digitalMin,
                digitalMax, physicalMin, physicalMax, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIR");
        }

        public static void FilterFIRGenerateHighPassCoefficients(double samplingRateHz, double filterOutToHz, double[] filterCoefficients, uint filterOrder)
        {
            // Each generator writes into the caller's filterCoefficients array, which must already
            // be sized for filterOrder. The array is then ready for FilterFIR.
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateHighPassCoefficients(samplingRateHz, filterOutToHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateHighPassCoefficients");
        }

        public static void FilterFIRGenerateLowPassCoefficients(double samplingRateHz, double filterOutFromHz, double[] filterCoefficients, uint filterOrder)
        {
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateLowPassCoefficients(samplingRateHz, filterOutFromHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateLowPassCoefficients");
        }

        public static void FilterFIRGenerateBandPassCoefficients(double samplingRateHz, double filterOutToHz, double filterOutFromHz, double[] filterCoefficients, uint filterOrder)
        {
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateBandPassCoefficients(samplingRateHz, filterOutToHz, filterOutFromHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateBandPassCoefficients");
        }

        public static void FilterFIRGenerateBandStopCoefficients(double samplingRateHz, double filterOutFromHz, double filterOutToHz, double[] filterCoefficients, uint filterOrder)
        {
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateBandStopCoefficients(samplingRateHz, filterOutFromHz, filterOutToHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateBandStopCoefficients");
        }

        public static void FilterFIRGenerateAWeightedCoefficients(double samplingRateHz, double[] filterCoefficients, uint filterOrder)
        {
            // The weighting generators take no corner frequencies, only the sampling rate and
            // order. All response shaping is left to the native function.
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateAWeightedCoefficients(samplingRateHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateAWeightedCoefficients");
        }

        public static void FilterFIRGenerateITUR468WeightedCoefficients(double samplingRateHz, double[] filterCoefficients, uint filterOrder)
        {
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateITUR468WeightedCoefficients(samplingRateHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateITUR468WeightedCoefficients");
        }

        public static void FilterFIRGenerateIECTunerWeightedCoefficients(double samplingRateHz, double[] filterCoefficients, uint filterOrder)
        {
            uint return_value = AdqUtility.adqUtilityFilterFIRGenerateIECTunerWeightedCoefficients(samplingRateHz, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterFIRGenerateIECTunerWeightedCoefficients");
        }

        // Predefined filters
        public static void FilterIECTuner(double samplingRateHz, uint[] buffer, uint offset, uint channelStep, uint numberOfValues, uint digitalMin, uint digitalMax,
      double physicalMin, double physicalMax, double[] filterCoefficients, uint filterOrder)
        {
            // Unlike FilterFIR, this call also takes samplingRateHz, together with caller-supplied
            // coefficients and order. Like FilterFIR, its only output path is the arrays passed
            // in.
            uint return_value = AdqUtility.adqUtilityFilterIECTuner(samplingRateHz, buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax, physicalMin,
                physicalMax, filterCoefficients, filterOrder);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterIECTuner");
        }

        public static void FilterAWeighted(double samplingRateHz, uint[] buffer, uint offset, uint channelStep, uint numberOfValues, uint digitalMin, uint digitalMax,
      double physicalMin, double physicalMax)
        {
            // Takes no coefficient array at all, so the filter design happens entirely inside the
            // native call, keyed by samplingRateHz.
            uint return_value = AdqUtility.adqUtilityFilterAWeighted(samplingRateHz, buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax);

            if (return_value != 0)
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityFilterAWeighted");
        }

        public static void ConvertLinearTodBu(double referenceValue, double linearValue, out double dBuValue)
        {
            // The conversion is done by the native library rather than Math, so results match the
            // library's own dBu figures.
            uint return_value = AdqUtility.adqUtilityConvertLinearTodBu(referenceValue, linearValue, out dBuValue);

            if (return_value != 0)
            {
                throw new AdqDriverException(return_value, "AdqUtility.adqUtilityConvertLinearTodBu");
            }
        }
    }
}
