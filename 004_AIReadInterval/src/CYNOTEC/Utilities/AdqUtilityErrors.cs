/*
 * Names uint codes of the same type that the AdqUtility functions return, with zero named as no
 * error.
 */
namespace CYNOTEC.Utilities

{
	public sealed class AdqUtilityErrors
	{
		#region Constants (ADQ_UTILITY_ERROR)
		public  const uint ADQ_UTILITY_ERROR_NONE                          = 0;
		public  const uint ADQ_UTILITY_ERROR_DIGITAL_LIMITS_INVALID        = 1;
		/// <summary>
		/// Parameter codes run from 100 to 104, one per parameter position up to the fifth, apart
		/// from code 1 for digital limits.
		/// </summary>
		public  const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_1           = 100;
		public  const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_2           = 101;
		public  const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_3           = 102;
		public  const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_4           = 103;
		public  const uint ADQ_UTILITY_ERROR_INVALID_PARAMETER_5           = 104;
		#endregion
	}
}
