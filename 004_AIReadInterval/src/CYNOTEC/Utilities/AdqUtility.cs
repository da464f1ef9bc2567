/*
 * Declares P/Invoke entry points into a native library for work on sample buffers: RMS and
 * min/max/average/peak-to-peak values, frequency spectra, values and selective THD taken from a
 * spectrum, FIR filtering with coefficient generators, and a linear-to-dBu conversion. Every
 * function uses StdCall and returns a uint. The two spectrum functions fill a caller-allocated
 * double array. The two spectrum-analysis functions take that array with the same
 * frequencySpectrum, frequencyStep and frequencySpectrumSize parameters. The coefficient
 * generators fill the array shape that adqUtilityFilterFIR takes.
 */
using System.Runtime.InteropServices;

namespace CYNOTEC.Utilities

{
	public sealed class AdqUtility
	{
		/// <summary>
		/// Every DllImport below names this constant, so changing it switches all of them. The
		/// runtime resolves the library on the first call, so a missing file surfaces as
		/// DllNotFoundException at that call rather than when the class is loaded.
		/// </summary>
		public  const string ADQUTILITY_DLL = "adqUtility_64.dll";
		#region Imported Functions (ADQUTILITY_DLL) [adqUtility_64.dll]
		/// <summary>
		/// Arrays of uint and double are blittable, so the marshaller pins them and passes only a
		/// pointer. The offset, step and numberOfValues arguments are therefore all the native side
		/// knows about the buffer's extent.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityCalculateRMSValue(uint[] buffer, uint offset, uint step,
				uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin,
				double physicalMax, out double RMSValue);

		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityCalculateMinMaxAverageAndP2PValue(uint[] buffer, uint offset, uint step,
				uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin,
				double physicalMax, out double minValue, out double maxValue, out double averageValue, out double P2PValue);

		/// <summary>
		/// frequencySpectrum is pinned rather than copied, so the caller allocates it and sees the
		/// native writes directly. frequencySpectrumSize is the only bound the native side
		/// receives, and frequencyStep comes back through an out parameter.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFrequencySpectrum(double samplingRateHz, uint[] buffer, uint offset, uint step,
				uint numberOfValues, uint digitalMin, uint digitalMax, double physicalMin,
				double physicalMax, double[] frequencySpectrum, out double frequencyStep,
				uint frequencySpectrumSize, uint windowFunction, double overlap);

		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFrequencySpectrumCoherentSampling(double samplingRateHz,
				double sinusFrequencyHz, uint[] buffer, uint offset, uint step, uint numberOfValues,
				uint digitalMin, uint digitalMax, double physicalMin, double physicalMax,
				double[] frequencySpectrum, out double frequencyStep, uint frequencySpectrumSize,
				uint windowFunction, double overlap);

		/// <summary>
		/// Takes a spectrum in the shape that the two spectrum functions above produce, with their
		/// frequencyStep and size, and hands back six values through out parameters.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(double[] frequencySpectrum,
				double frequencyStep, uint frequencySpectrumSize, double frequencyIgnoreBelow,
				double frequencyIgnoreAbove, out double mainFrequencyHz, out double proportionMainFrequency,
				out double THD, out double THDrPlusNoise, out double THDfPlusNoise, out double RMSValue);

		/// <summary>
		/// thdSelectiveMode takes one of the THD_SELECTIVE_MODE values from AdqUtilityConstants.
		/// uiNumberOfHarmonics is passed separately because only a pointer to harmonics crosses the
		/// boundary.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityCalculateTHDSelectiveFromFrequencySpectrum(double[] frequencySpectrum,
				double frequencyStep, uint frequencySpectrumSize, uint thdSelectiveMode, uint[] harmonics,
				uint uiNumberOfHarmonics, out double thdSelective);

		/// <summary>
		/// firCoefficients has the shape the generator functions below fill, and firOrder is passed
		/// separately from the array.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIR(uint[] buffer, uint offset, uint step, uint numberOfValues,
				uint digitalMin, uint digitalMax, double physicalMin, double physicalMax,
				double[] firCoefficients, uint firOrder);

		/// <summary>
		/// Each generator writes into a caller-allocated filterCoefficients array, and filterOrder
		/// is the only size information the native side receives.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIRGenerateHighPassCoefficients(double samplingRateHz, double filterOutToHz,
				double[] filterCoefficients, uint filterOrder);

		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIRGenerateLowPassCoefficients(double samplingRateHz, double filterOutFromHz,
				double[] filterCoefficients, uint filterOrder);

		/// <summary>
		/// Band-pass takes filterOutToHz before filterOutFromHz, while band-stop below takes them
		/// the other way round, so swapped arguments are not caught by the types.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIRGenerateBandPassCoefficients(double samplingRateHz, double filterOutToHz,
				double filterOutFromHz, double[] filterCoefficients, uint filterOrder);

		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIRGenerateBandStopCoefficients(double samplingRateHz, double filterOutFromHz,
				double filterOutToHz, double[] filterCoefficients, uint filterOrder);

		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIRGenerateAWeightedCoefficients(double samplingRateHz,
				double[] filterCoefficients, uint filterOrder);

		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityFilterFIRGenerateITUR468WeightedCoefficients(double samplingRateHz,
				double[] filterCoefficients, uint filterOrder);
		
		/// <summary>
		/// dBuValue comes back through the out parameter, separate from the uint return value.
		/// </summary>
		[DllImport(ADQUTILITY_DLL, CallingConvention = CallingConvention.StdCall)]
		public static extern uint adqUtilityConvertLinearTodBu(double referenceValue, double linearValue, out double dBuValue);
		#endregion
	}
}
