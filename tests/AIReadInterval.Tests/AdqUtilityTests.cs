using System;
using System.Linq;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Utilities;
using Xunit;

namespace AIReadInterval.Tests
{
    /// <summary>
    /// The signal-math library (stubs/adqutility) through PELRERIO's wrapper, on signals with known
    /// answers. Codes 0..65535 stand for -10..+10 V.
    /// </summary>
    public class AdqUtilityTests
    {
        private const uint DMin = 0, DMax = 65535;
        private const double PMin = -10, PMax = 10;

        private static uint[] Codes(int n, Func<int, double> volts, int channels = 1, int channel = 0, double other = 0)
        {
            var codes = new uint[n * channels];
            for (int i = 0; i < codes.Length; i++)
            {
                double v = i % channels == channel ? volts(i / channels) : other;
                codes[i] = (uint)Math.Round((v - PMin) / (PMax - PMin) * (DMax - DMin));
            }
            return codes;
        }

        private static Func<int, double> Sine(double fs, params (double hz, double volts)[] tones)
            => k => tones.Sum(t => t.volts * Math.Sin(2 * Math.PI * t.hz * k / fs));

        private static double Rms(uint[] codes)
        {
            FiltersAndMathFunctions.CalculateRMSValue(codes, 0, 1, (uint)codes.Length, DMin, DMax, PMin, PMax, out double rms);
            return rms;
        }

        [Fact]
        public void TimeDomainValuesOfOneChannelOfInterleavedFrames()
        {
            // channel 1 of two: a 2 V sine of 1 kHz, 100 whole periods; channel 0 holds 5 V
            uint[] codes = Codes(10000, Sine(100000, (1000, 2)), 2, 1, 5);
            FiltersAndMathFunctions.CalculateRMSValue(codes, 1, 2, 10000, DMin, DMax, PMin, PMax, out double rms);
            FiltersAndMathFunctions.CalculateMinMaxAverageAndP2PValue(codes, 1, 2, 10000, DMin, DMax, PMin, PMax,
                out double min, out double max, out double average, out double p2p);
            Assert.Equal(2 / Math.Sqrt(2), rms, 3);
            Assert.Equal(-2, min, 3);
            Assert.Equal(2, max, 3);
            Assert.Equal(0, average, 3);
            Assert.Equal(4, p2p, 3);
        }

        [Fact]
        public void SpectrumValuesOfASinePlusAKnownHarmonic()
        {
            // 2 V at 1 kHz plus 0.2 V at 3 kHz: THD 10 %
            uint[] codes = Codes(32768, Sine(100000, (1000, 2), (3000, 0.2)));
            var spectrum = new double[4096];
            FiltersAndMathFunctions.FrequencySpectrum(100000, codes, 0, 1, 32768, DMin, DMax, PMin, PMax, spectrum, out double step, 4096,
                AdqUtilityConstants.FFT_WINDOW_FUNCTION_HANN, 0.5);
            FiltersAndMathFunctions.CalculateCharacteristicValuesFromFrequencySpectrum(spectrum, step, 4096, 10, 0,
                out double main, out double proportion, out double thd, out double thdr, out double thdf, out double rms);
            Assert.Equal(100000.0 / 8192, step, 9);
            Assert.Equal(1000, main, 0);
            Assert.Equal(0.1, thd, 3);
            Assert.Equal(0.1, thdf, 3);
            Assert.Equal(0.1 / Math.Sqrt(1.01), thdr, 3);
            Assert.Equal(1 / 1.01, proportion, 3);
            Assert.Equal(Math.Sqrt((4 + 0.04) / 2), rms, 3);

            FiltersAndMathFunctions.CalculateTHDSelectiveFromFrequencySpectrum(spectrum, step, 4096,
                AdqUtilityConstants.THD_SELECTIVE_MODE_INCLUDE, new uint[] { 3 }, 1, out double third);
            FiltersAndMathFunctions.CalculateTHDSelectiveFromFrequencySpectrum(spectrum, step, 4096,
                AdqUtilityConstants.THD_SELECTIVE_MODE_EVEN_HARMONICS, null, 0, out double even);
            Assert.Equal(0.1, third, 3);
            Assert.True(even < 0.001);

            // 5 Hz in 1024 bins of 4 kHz: the fundamental's lobe runs down to the valley where the 7th harmonic's begins
            uint[] low = Codes(4096, Sine(4000, (5, 8), (35, 0.5)));
            FiltersAndMathFunctions.FrequencySpectrum(4000, low, 0, 1, 4096, DMin, DMax, PMin, PMax, spectrum, out double lowStep, 1024,
                AdqUtilityConstants.FFT_WINDOW_FUNCTION_HANN, 0.5);
            FiltersAndMathFunctions.CalculateCharacteristicValuesFromFrequencySpectrum(spectrum, lowStep, 1024, 1, 0,
                out _, out _, out double lowThd, out _, out _, out _);
            Assert.Equal(0.0625, lowThd, 4);

            // coherent sampling: a whole number of 1 kHz periods per segment puts the sine on one bin
            FiltersAndMathFunctions.FrequencySpectrumCoherentSampling(100000, 1000, codes, 0, 1, 32768, DMin, DMax, PMin, PMax, spectrum,
                out double coherentStep, 4096, AdqUtilityConstants.FFT_WINDOW_FUNCTION_RECTANGULAR, 0);
            Assert.Equal(1000, coherentStep * Array.IndexOf(spectrum, spectrum.Max()), 6);
            Assert.Equal(Math.Sqrt(2), spectrum.Max(), 3);
        }

        [Theory]
        [InlineData("low", 500, true)]
        [InlineData("low", 20000, false)]
        [InlineData("high", 500, false)]
        [InlineData("high", 20000, true)]
        [InlineData("bandpass", 3000, true)]
        [InlineData("bandpass", 20000, false)]
        [InlineData("bandstop", 3000, false)]
        [InlineData("bandstop", 500, true)]
        public void FirFiltersPassOrDampATone(string kind, double toneHz, bool passes)
        {
            const double fs = 100000;
            var coefficients = new double[255];
            switch (kind)
            {
                case "low": FiltersAndMathFunctions.FilterFIRGenerateLowPassCoefficients(fs, 2000, coefficients, 255); break;
                case "high": FiltersAndMathFunctions.FilterFIRGenerateHighPassCoefficients(fs, 2000, coefficients, 255); break;
                case "bandpass": FiltersAndMathFunctions.FilterFIRGenerateBandPassCoefficients(fs, 1000, 5000, coefficients, 255); break;
                case "bandstop": FiltersAndMathFunctions.FilterFIRGenerateBandStopCoefficients(fs, 1000, 5000, coefficients, 255); break;
            }
            uint[] codes = Codes(20000, Sine(fs, (toneHz, 1)));
            double before = Rms(codes);
            FiltersAndMathFunctions.FilterFIR(codes, 0, 1, 20000, DMin, DMax, PMin, PMax, coefficients, 255);
            double ratio = Rms(codes) / before;
            Assert.True(passes ? ratio > 0.95 : ratio < 0.05, $"{kind} {toneHz} Hz: {ratio}");
        }

        [Fact]
        public void WeightingFiltersFollowTheirCurves()
        {
            const double fs = 48000;
            double Gain(Action<uint[]> filter, double hz)
            {
                uint[] codes = Codes(48000, Sine(fs, (hz, 1)));
                double before = Rms(codes);
                filter(codes);
                return 20 * Math.Log10(Rms(codes) / before);
            }

            var a = new double[1023];
            FiltersAndMathFunctions.FilterFIRGenerateAWeightedCoefficients(fs, a, 1023);
            Assert.Equal(0, Gain(c => FiltersAndMathFunctions.FilterFIR(c, 0, 1, 48000, DMin, DMax, PMin, PMax, a, 1023), 1000), 0);
            Assert.InRange(Gain(c => FiltersAndMathFunctions.FilterAWeighted(fs, c, 0, 1, 48000, DMin, DMax, PMin, PMax), 100), -20.5, -17.7);

            var itu = new double[1023];
            FiltersAndMathFunctions.FilterFIRGenerateITUR468WeightedCoefficients(fs, itu, 1023);
            Assert.InRange(Gain(c => FiltersAndMathFunctions.FilterFIR(c, 0, 1, 48000, DMin, DMax, PMin, PMax, itu, 1023), 6300), 11.5, 12.9);

            var tuner = new double[255];
            FiltersAndMathFunctions.FilterFIRGenerateIECTunerWeightedCoefficients(fs, tuner, 255);
            Assert.Equal(0, Gain(c => FiltersAndMathFunctions.FilterIECTuner(fs, c, 0, 1, 48000, DMin, DMax, PMin, PMax, tuner, 255), 1000), 0);
            Assert.True(Gain(c => FiltersAndMathFunctions.FilterIECTuner(fs, c, 0, 1, 48000, DMin, DMax, PMin, PMax, tuner, 255), 20000) < -6);
        }

        [Fact]
        public void ConvertsToDbu()
        {
            FiltersAndMathFunctions.ConvertLinearTodBu(0.7746, 0.7746, out double zero);
            FiltersAndMathFunctions.ConvertLinearTodBu(0.7746, 7.746, out double twenty);
            Assert.Equal(0, zero, 9);
            Assert.Equal(20, twenty, 9);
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
