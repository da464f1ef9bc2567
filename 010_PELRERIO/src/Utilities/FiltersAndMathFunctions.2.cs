/*
 * Thin wrappers over the native AdqUtility routines for measurement, spectra and FIR filtering.
 * Each one passes its arguments straight through and treats a return code of 0 as success; any
 * other code raises AdqDriverException carrying that code and the native function name. Data moves
 * in stages: a spectrum method fills a caller-allocated array and reports its frequency step, and
 * the characteristic-value and selective-THD methods then consume both. Likewise, the coefficient
 * generators fill a caller-allocated array that FilterFIR and FilterIECTuner take. No lengths or
 * ranges are checked here, so array sizes must agree with the counts passed.
 */
using PELRERIO.Cards.Exceptions;

#pragma warning disable CA1806
// avoid CA1806: check the return value of method adqUtilityXXX, violations are not possible in our case

namespace PELRERIO.Utilities
{
    public static class FiltersAndMathFunctions
    {
        /// <summary>
        /// The digital and physical min/max values are passed through unchanged; this wrapper does
        /// no scaling or range checking of its own.
        /// </summary>
        public static void CalculateRMSValue(
          uint[] buffer,
          uint offset,
          uint step,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax,
          out double RMSValue)
        {
            uint result = AdqUtility.adqUtilityCalculateRMSValue(buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, out RMSValue);
            if (result != 0U)
            {
                // The throw follows the call, so whenever the native code reports failure the out
                // value has been assigned but never reaches the caller.
                throw new AdqDriverException(result, "AdqUtility.adqUtilityCalculateRMSValue");
            }
        }

        public static void CalculateMinMaxAverageAndP2PValue(
          uint[] buffer,
          uint offset,
          uint step,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax,
          out double minValue,
          out double maxValue,
          out double averageValue,
          out double P2PValue)
        {
            // All four results come from one native call; on a nonzero code none of them reaches
            // the caller.
            uint result = AdqUtility.adqUtilityCalculateMinMaxAverageAndP2PValue(buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, out minValue, out maxValue, out averageValue, out P2PValue);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityCalculateMinMaxAverageAndP2PValue");
            }
        }

        /// <summary>
        /// The caller allocates frequencySpectrum; its length and frequencySpectrumSize are passed
        /// separately and nothing here compares them.
        /// </summary>
        public static void FrequencySpectrum(
          double samplingRateHz,
          uint[] buffer,
          uint offset,
          uint step,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax,
          double[] frequencySpectrum,
          out double frequencyStep,
          uint frequencySpectrumSize,
          uint windowFunction,
          double overlap)
        {
            // frequencyStep comes back with the spectrum so the pair can be handed together to the
            // characteristic-value and selective-THD methods below.
            uint result = AdqUtility.adqUtilityFrequencySpectrum(samplingRateHz, buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, frequencySpectrum, out frequencyStep, frequencySpectrumSize, windowFunction, overlap);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFrequencySpectrum");
            }
        }

        /// <summary>
        /// Same call shape as FrequencySpectrum, with sinusFrequencyHz passed ahead of the buffer.
        /// </summary>
        public static void FrequencySpectrumCoherentSampling(
          double samplingRateHz,
          double sinusFrequencyHz,
          uint[] buffer,
          uint offset,
          uint step,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax,
          double[] frequencySpectrum,
          out double frequencyStep,
          uint frequencySpectrumSize,
          uint windowFunction,
          double overlap)
        {
            uint result = AdqUtility.adqUtilityFrequencySpectrumCoherentSampling(samplingRateHz, sinusFrequencyHz, buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, frequencySpectrum, out frequencyStep, frequencySpectrumSize, windowFunction, overlap);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFrequencySpectrumCoherentSampling");
            }
        }

        /// <summary>
        /// Works on a spectrum already produced by one of the spectrum methods, with frequencyStep
        /// and frequencySpectrumSize taken from that same run. The ignore-below and ignore-above
        /// bounds are passed on with no ordering check.
        /// </summary>
        public static void CalculateCharacteristicValuesFromFrequencySpectrum(
          double[] frequencySpectrum,
          double frequencyStep,
          uint frequencySpectrumSize,
          double frequencyIgnoreBelow,
          double frequencyIgnoreAbove,
          out double mainFrequencyHz,
          out double proportionMainFrequency,
          out double THD,
          out double THDrPlusNoise,
          out double THDfPlusNoise,
          out double RMSValue)
        {
            // Six results come from the one call, and any nonzero code discards all of them.
            uint result = AdqUtility.adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(frequencySpectrum, frequencyStep, frequencySpectrumSize, frequencyIgnoreBelow, frequencyIgnoreAbove, out mainFrequencyHz, out proportionMainFrequency, out THD, out THDrPlusNoise, out THDfPlusNoise, out RMSValue);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum");
            }
        }

        /// <summary>
        /// harmonics and numberOfHarmonics are passed separately, so the array length is not tied
        /// to the count here; thdSelectiveMode goes through as a raw uint with no validation.
        /// </summary>
        public static void CalculateTHDSelectiveFromFrequencySpectrum(
          double[] frequencySpectrum,
          double frequencyStep,
          uint frequencySpectrumSize,
          uint thdSelectiveMode,
          uint[] harmonics,
          uint numberOfHarmonics,
          out double thdSelective)
        {
            uint result = AdqUtility.adqUtilityCalculateTHDSelectiveFromFrequencySpectrum(frequencySpectrum, frequencyStep, frequencySpectrumSize, thdSelectiveMode, harmonics, numberOfHarmonics, out thdSelective);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityCalculateTHDSelectiveFromFrequencySpectrum");
            }
        }

        /// <summary>
        /// Returns nothing, so any filtered result can only come back through the arrays passed in;
        /// filterCoefficients can be filled by one of the generator methods below, which take the
        /// same filterOrder.
        /// </summary>
        public static void FilterFIR(
          uint[] buffer,
          uint offset,
          uint step,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIR(buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIR");
            }
        }

        /// <summary>
        /// The caller allocates filterCoefficients and the native routine writes into it; apart
        /// from the error code, nothing is returned.
        /// </summary>
        public static void FilterFIRGenerateHighPassCoefficients(
          double samplingRateHz,
          double filterOutToHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIRGenerateHighPassCoefficients(samplingRateHz, filterOutToHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateHighPassCoefficients");
            }
        }

        public static void FilterFIRGenerateLowPassCoefficients(
          double samplingRateHz,
          double filterOutFromHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIRGenerateLowPassCoefficients(samplingRateHz, filterOutFromHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateLowPassCoefficients");
            }
        }

        /// <summary>
        /// The native routine receives filterOutToHz before filterOutFromHz, matching this method's
        /// own parameter order.
        /// </summary>
        public static void FilterFIRGenerateBandPassCoefficients(
          double samplingRateHz,
          double filterOutToHz,
          double filterOutFromHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIRGenerateBandPassCoefficients(samplingRateHz, filterOutToHz, filterOutFromHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateBandPassCoefficients");
            }
        }

        public static void FilterFIRGenerateBandStopCoefficients(
          double samplingRateHz,
          double filterOutFromHz,
          double filterOutToHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            // The native routine receives filterOutToHz before filterOutFromHz, the same order the
            // band-pass wrapper uses, although this method's parameter list puts filterOutFromHz
            // first.
            uint result = AdqUtility.adqUtilityFilterFIRGenerateBandStopCoefficients(samplingRateHz, filterOutToHz, filterOutFromHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateBandStopCoefficients");
            }
        }

        /// <summary>
        /// The weighting generators take only the sampling rate and the order; no cutoff
        /// frequencies are passed.
        /// </summary>
        public static void FilterFIRGenerateAWeightedCoefficients(
          double samplingRateHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIRGenerateAWeightedCoefficients(samplingRateHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateAWeightedCoefficients");
            }
        }

        public static void FilterFIRGenerateITUR468WeightedCoefficients(
          double samplingRateHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIRGenerateITUR468WeightedCoefficients(samplingRateHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateITUR468WeightedCoefficients");
            }
        }

        public static void FilterFIRGenerateIECTunerWeightedCoefficients(
          double samplingRateHz,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterFIRGenerateIECTunerWeightedCoefficients(samplingRateHz, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterFIRGenerateIECTunerWeightedCoefficients");
            }
        }

        /// <summary>
        /// Takes filterCoefficients like FilterFIR, so they can come from
        /// FilterFIRGenerateIECTunerWeightedCoefficients with the same rate and order.
        /// </summary>
        public static void FilterIECTuner(
          double samplingRateHz,
          uint[] buffer,
          uint offset,
          uint channelStep,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax,
          double[] filterCoefficients,
          uint filterOrder)
        {
            uint result = AdqUtility.adqUtilityFilterIECTuner(samplingRateHz, buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, filterCoefficients, filterOrder);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterIECTuner");
            }
        }

        /// <summary>
        /// Unlike FilterIECTuner, this takes no coefficient array, so whatever weighting is applied
        /// is produced inside the native call.
        /// </summary>
        public static void FilterAWeighted(
          double samplingRateHz,
          uint[] buffer,
          uint offset,
          uint channelStep,
          uint numberOfValues,
          uint digitalMin,
          uint digitalMax,
          double physicalMin,
          double physicalMax)
        {
            uint result = AdqUtility.adqUtilityFilterAWeighted(samplingRateHz, buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityFilterAWeighted");
            }
        }

        /// <summary>
        /// Converts a single value relative to referenceValue; both inputs go through unchanged and
        /// the result comes back in dBuValue.
        /// </summary>
        public static void ConvertLinearTodBu(double referenceValue, double linearValue, out double dBuValue)
        {
            uint result = AdqUtility.adqUtilityConvertLinearTodBu(referenceValue, linearValue, out dBuValue);
            if (result != 0U)
            {
                throw new AdqDriverException(result, "AdqUtility.adqUtilityConvertLinearTodBu");
            }
        }
    }
}

#pragma warning restore CA1806
