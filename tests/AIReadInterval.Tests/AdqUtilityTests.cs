using System;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Utilities;
using Xunit;

namespace AIReadInterval.Tests
{
    /// <summary>
    /// PELRERIO's wrapper of the signal-math library: a failing call throws with the library's code.
    /// Codes 0..65535 stand for -10..+10 V.
    /// </summary>
    public class AdqUtilityTests
    {
        private const uint DMin = 0, DMax = 65535;
        private const double PMin = -10, PMax = 10;

        private static uint[] Codes(int n, Func<int, double> volts)
        {
            var codes = new uint[n];
            for (int i = 0; i < n; i++)
                codes[i] = (uint)Math.Round((volts(i) - PMin) / (PMax - PMin) * (DMax - DMin));
            return codes;
        }

        [Fact]
        public void ReportsBadDigitalLimitsAndParameters()
        {
            uint[] codes = Codes(100, k => 1);
            var spectrum = new double[16];
            Assert.Equal(AdqUtilityErrors.ADQ_UTILITY_ERROR_DIGITAL_LIMITS_INVALID, Assert.Throws<AdqDriverException>(() =>
                FiltersAndMathFunctions.CalculateRMSValue(codes, 0, 1, 100, DMax, DMin, PMin, PMax, out _)).ADQErrorCode);
            Assert.Equal(AdqUtilityErrors.ADQ_UTILITY_ERROR_INVALID_PARAMETER_2, Assert.Throws<AdqDriverException>(() =>
                FiltersAndMathFunctions.CalculateRMSValue(codes, 1, 1, 100, DMin, DMax, PMin, PMax, out _)).ADQErrorCode);
            Assert.Equal(AdqUtilityErrors.ADQ_UTILITY_ERROR_INVALID_PARAMETER_1, Assert.Throws<AdqDriverException>(() =>
                FiltersAndMathFunctions.FrequencySpectrum(0, codes, 0, 1, 100, DMin, DMax, PMin, PMax, spectrum, out _, 16, 1, 0.5)).ADQErrorCode);
            Assert.Equal(AdqUtilityErrors.ADQ_UTILITY_ERROR_INVALID_PARAMETER_5, Assert.Throws<AdqDriverException>(() =>
                FiltersAndMathFunctions.FrequencySpectrum(1000, codes, 0, 1, 100, DMin, DMax, PMin, PMax, spectrum, out _, 16, 7, 0.5)).ADQErrorCode);
            Assert.Equal(AdqUtilityErrors.ADQ_UTILITY_ERROR_INVALID_PARAMETER_1, Assert.Throws<AdqDriverException>(() =>
                FiltersAndMathFunctions.ConvertLinearTodBu(0, 1, out _)).ADQErrorCode);
        }
    }
}
