/*
 * Holds the uint codes passed as the windowFunction argument of the AdqUtility spectrum functions
 * and as thdSelectiveMode of adqUtilityCalculateTHDSelectiveFromFrequencySpectrum.
 */
namespace CYNOTEC.Utilities

{
	public sealed class AdqUtilityConstants
	{
		#region Constants (FFT_WINDOW_FUNCTION)
		public  const uint FFT_WINDOW_FUNCTION_RECTANGULAR               = 0;
		public  const uint FFT_WINDOW_FUNCTION_HANN                      = 1;
		public  const uint FFT_WINDOW_FUNCTION_HAMMING                   = 2;
		public  const uint FFT_WINDOW_FUNCTION_BARTLETT                  = 3;
		public  const uint FFT_WINDOW_FUNCTION_FLAT_TOP                  = 4;
		public  const uint FFT_WINDOW_FUNCTION_HARRIS_NUTALL             = 5;
		public  const uint FFT_WINDOW_FUNCTION_BLACKMAN_HARRIS_7_TERM    = 6;

		/// <summary>
		/// These four go to thdSelectiveMode, not windowFunction. Their values 0 to 3 overlap the
		/// window codes, so the uint type cannot catch a mix-up.
		/// </summary>
		public  const uint THD_SELECTIVE_MODE_INCLUDE                  = 0;
		public  const uint THD_SELECTIVE_MODE_EXCLUDE                  = 1;
		public  const uint THD_SELECTIVE_MODE_ODD_HARMONICS            = 2;
		public  const uint THD_SELECTIVE_MODE_EVEN_HARMONICS           = 3;

		#endregion
	}
}
