/*
 * Replacement for adqUtility_64.dll (built as libadqUtility_64.so), written for these programs from
 * their callers (004's SignalUtility and PELRERIO's AdqUtility/FiltersAndMathFunctions). It is no
 * copy of any vendor library: it computes with standard DSP formulas.
 *
 * Buffers hold digital codes; a channel's samples are buffer[offset + k*step], k < numberOfValues,
 * converted to physical units linearly: digitalMin..digitalMax -> physicalMin..physicalMax.
 * Return codes: 0 ok; 1 digitalMin >= digitalMax; 100..104 invalid parameter 1..5 (the position in
 * the argument list; a bad parameter after the fifth reports 104).
 *
 * Spectra: one-sided, bins j = 0..size-1 at j*frequencyStep, frequencyStep = fs/L with segment
 * length L = 2*size (zero-padded when fewer values). Segments overlap by the given fraction and
 * their powers are averaged (Welch); each bin holds the RMS amplitude of its power, scaled so that
 * the squares of all bins sum to the mean square of the signal (window-independent power). Windows
 * (periodic): 0 rectangular, 1 Hann, 2 Hamming, 3 Bartlett, 4 flat top, 5 Nuttall (4-term),
 * 6 Blackman-Harris 7-term. The coherent form sets L to a whole number of periods of the given sine
 * frequency (as close to 2*size as the values allow), so the sine falls on one bin.
 * Characteristic values (from a spectrum, bins between the ignore limits; an upper limit of 0 means
 * none): the main frequency is the power-weighted centre of the highest peak's lobe; its share is
 * the lobe's power over the total; THD = sqrt(harmonic lobes / fundamental), THD+N (F) =
 * sqrt((total - fundamental) / fundamental), THD+N (R) = sqrt((total - fundamental) / total), all as
 * ratios; RMS = sqrt(total).
 * FIR: filterOrder is the number of coefficients (taps); windowed-sinc (Hamming) designs, cut-offs in
 * Hz; weighting filters are linear-phase designs by frequency sampling of the weighting curve: A (IEC
 * 61672, 0 dB at 1 kHz), ITU-R 468 (0 dB at 1 kHz), and the IEC tuner weighting modelled as the FM
 * tuner audio band (2nd-order high-pass at 20 Hz, 4th-order low-pass at 15 kHz). Filtering works in
 * place on the codes (centred on the filter's delay, ends held), clamped to the digital limits.
 * dBu: 20*log10(value/reference); values of 0 give the floor 20*log10(1e-12/reference).
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define OK 0u
#define E_DIGITAL 1u
#define E_PARAM(n) (100u + ((n) > 5 ? 4u : (unsigned)(n) - 1u))

typedef uint32_t u32;

static double to_phys(u32 code, u32 dmin, u32 dmax, double pmin, double pmax)
{
    return pmin + ((double)code - (double)dmin) * (pmax - pmin) / ((double)dmax - (double)dmin);
}

static u32 to_code(double v, u32 dmin, u32 dmax, double pmin, double pmax)
{
    double c = (double)dmin + (v - pmin) * ((double)dmax - (double)dmin) / (pmax - pmin);
    c = floor(c + 0.5);
    if (c < dmin) c = dmin;
    if (c > dmax) c = dmax;
    return (u32)c;
}

/* checks of buffer, offset, step, numberOfValues, digital limits starting at argument position p */
static u32 check_buffer(int p, const u32 *buf, u32 off, u32 step, u32 n, u32 dmin, u32 dmax)
{
    if (!buf) return E_PARAM(p);
    if (step == 0) return E_PARAM(p + 2);
    if (off >= step) return E_PARAM(p + 1);
    if (n == 0) return E_PARAM(p + 3);
    if (dmin >= dmax) return E_DIGITAL;
    return OK;
}

static double *channel_values(const u32 *buf, u32 off, u32 step, u32 n, u32 dmin, u32 dmax, double pmin, double pmax)
{
    double *x = malloc(sizeof(double) * n);
    if (!x) return NULL;
    for (u32 k = 0; k < n; k++) x[k] = to_phys(buf[off + (size_t)k * step], dmin, dmax, pmin, pmax);
    return x;
}

/* ---------------------------------------------------------------- calculations */

EXPORT u32 adqUtilityCalculateRMSValue(u32 *buffer, u32 offset, u32 step, u32 numberOfValues, u32 digitalMin, u32 digitalMax,
                                       double physicalMin, double physicalMax, double *RMSValue)
{
    u32 e = check_buffer(1, buffer, offset, step, numberOfValues, digitalMin, digitalMax);
    if (e) return e;
    if (!RMSValue) return E_PARAM(9);
    double s = 0;
    for (u32 k = 0; k < numberOfValues; k++) {
        double v = to_phys(buffer[offset + (size_t)k * step], digitalMin, digitalMax, physicalMin, physicalMax);
        s += v * v;
    }
    *RMSValue = sqrt(s / numberOfValues);
    return OK;
}

EXPORT u32 adqUtilityCalculateMinMaxAverageAndP2PValue(u32 *buffer, u32 offset, u32 step, u32 numberOfValues, u32 digitalMin,
                                                       u32 digitalMax, double physicalMin, double physicalMax, double *minValue,
                                                       double *maxValue, double *averageValue, double *P2PValue)
{
    u32 e = check_buffer(1, buffer, offset, step, numberOfValues, digitalMin, digitalMax);
    if (e) return e;
    if (!minValue || !maxValue || !averageValue || !P2PValue) return E_PARAM(9);
    double mn = INFINITY, mx = -INFINITY, s = 0;
    for (u32 k = 0; k < numberOfValues; k++) {
        double v = to_phys(buffer[offset + (size_t)k * step], digitalMin, digitalMax, physicalMin, physicalMax);
        if (v < mn) mn = v;
        if (v > mx) mx = v;
        s += v;
    }
    *minValue = mn;
    *maxValue = mx;
    *averageValue = s / numberOfValues;
    *P2PValue = mx - mn;
    return OK;
}

/* ---------------------------------------------------------------- FFT (radix 2, Bluestein for other lengths) */

static void fft2(double *re, double *im, size_t n, int inverse)
{
    for (size_t i = 1, j = 0; i < n; i++) {
        size_t bit = n >> 1;
        for (; j & bit; bit >>= 1) j ^= bit;
        j ^= bit;
        if (i < j) {
            double t = re[i]; re[i] = re[j]; re[j] = t;
            t = im[i]; im[i] = im[j]; im[j] = t;
        }
    }
    for (size_t len = 2; len <= n; len <<= 1) {
        double a = (inverse ? 2 : -2) * M_PI / len;
        for (size_t i = 0; i < n; i += len) {
            for (size_t k = 0; k < len / 2; k++) {
                double wr = cos(a * k), wi = sin(a * k);
                size_t p = i + k, q = p + len / 2;
                double xr = re[q] * wr - im[q] * wi, xi = re[q] * wi + im[q] * wr;
                re[q] = re[p] - xr; im[q] = im[p] - xi;
                re[p] += xr; im[p] += xi;
            }
        }
    }
    if (inverse)
        for (size_t i = 0; i < n; i++) { re[i] /= n; im[i] /= n; }
}

/* forward DFT of any length n (in place); returns 0 when out of memory */
static int dft(double *re, double *im, size_t n)
{
    if ((n & (n - 1)) == 0) { fft2(re, im, n, 0); return 1; }
    size_t m = 1;
    while (m < 2 * n - 1) m <<= 1;
    double *ar = calloc(m, sizeof(double)), *ai = calloc(m, sizeof(double));
    double *br = calloc(m, sizeof(double)), *bi = calloc(m, sizeof(double));
    double *wr = malloc(n * sizeof(double)), *wi = malloc(n * sizeof(double));
    if (!ar || !ai || !br || !bi || !wr || !wi) { free(ar); free(ai); free(br); free(bi); free(wr); free(wi); return 0; }
    for (size_t k = 0; k < n; k++) {
        double ang = M_PI * (double)((k * k) % (2 * n)) / n;
        wr[k] = cos(ang); wi[k] = -sin(ang);
        ar[k] = re[k] * wr[k] - im[k] * wi[k];
        ai[k] = re[k] * wi[k] + im[k] * wr[k];
        br[k] = wr[k]; bi[k] = -wi[k];
        if (k) { br[m - k] = wr[k]; bi[m - k] = -wi[k]; }
    }
    fft2(ar, ai, m, 0);
    fft2(br, bi, m, 0);
    for (size_t k = 0; k < m; k++) {
        double r = ar[k] * br[k] - ai[k] * bi[k], i = ar[k] * bi[k] + ai[k] * br[k];
        ar[k] = r; ai[k] = i;
    }
    fft2(ar, ai, m, 1);
    for (size_t k = 0; k < n; k++) {
        re[k] = ar[k] * wr[k] - ai[k] * wi[k];
        im[k] = ar[k] * wi[k] + ai[k] * wr[k];
    }
    free(ar); free(ai); free(br); free(bi); free(wr); free(wi);
    return 1;
}

static double window_value(u32 type, size_t k, size_t n)
{
    static const double flat[] = { 0.21557895, 0.41663158, 0.277263158, 0.083578947, 0.006947368 };
    static const double nuttall[] = { 0.355768, 0.487396, 0.144232, 0.012604 };
    static const double bh7[] = { 0.27105140069342, 0.43329793923448, 0.21812299954311, 0.06592544638803,
                                  0.01081174209837, 0.00077658482522, 0.00001388721735 };
    double x = 2 * M_PI * (double)k / n;
    const double *c = NULL;
    int terms = 0;
    switch (type) {
    case 0: return 1;
    case 1: return 0.5 - 0.5 * cos(x);
    case 2: return 0.54 - 0.46 * cos(x);
    case 3: return 1 - fabs(2.0 * k / n - 1);
    case 4: c = flat; terms = 5; break;
    case 5: c = nuttall; terms = 4; break;
    default: c = bh7; terms = 7; break;
    }
    double w = 0;
    for (int i = 0; i < terms; i++) w += ((i & 1) ? -1 : 1) * c[i] * cos(i * x);
    return w;
}

/* Welch power spectrum of x (n values) with segment length len, output size bins as RMS amplitudes */
static u32 spectrum(const double *x, size_t n, size_t len, double *out, u32 size, u32 windowFunction, double overlap)
{
    size_t seg = n < len ? n : len;
    size_t hop = (size_t)floor(seg * (1 - overlap) + 0.5);
    if (hop < 1) hop = 1;
    double *re = malloc(len * sizeof(double)), *im = malloc(len * sizeof(double));
    double *w = malloc(seg * sizeof(double)), *p = calloc(size, sizeof(double));
    if (!re || !im || !w || !p) { free(re); free(im); free(w); free(p); return E_PARAM(5); }
    double sw2 = 0;
    for (size_t k = 0; k < seg; k++) { w[k] = window_value(windowFunction, k, seg); sw2 += w[k] * w[k]; }
    size_t count = 0;
    for (size_t start = 0; start + seg <= n; start += hop, count++) {
        for (size_t k = 0; k < len; k++) { re[k] = k < seg ? x[start + k] * w[k] : 0; im[k] = 0; }
        dft(re, im, len);
        for (u32 j = 0; j < size && j <= len / 2; j++) {
            double pw = (re[j] * re[j] + im[j] * im[j]) / (len * sw2);
            p[j] += (j == 0 || 2 * (size_t)j == len) ? pw : 2 * pw;
        }
    }
    for (u32 j = 0; j < size; j++) out[j] = count ? sqrt(p[j] / count) : 0;
    free(re); free(im); free(w); free(p);
    return OK;
}

static u32 spectrum_call(int p, double fs, double sineHz, u32 *buffer, u32 offset, u32 step, u32 n, u32 dmin, u32 dmax,
                         double pmin, double pmax, double *frequencySpectrum, double *frequencyStep, u32 size, u32 windowFunction,
                         double overlap)
{
    if (!(fs > 0)) return E_PARAM(1);
    if (p == 3 && sineHz < 0) return E_PARAM(2);
    u32 e = check_buffer(p, buffer, offset, step, n, dmin, dmax);
    if (e) return e;
    if (!frequencySpectrum || !frequencyStep || size == 0 || windowFunction > 6 || !(overlap >= 0 && overlap <= 0.98))
        return E_PARAM(p + 8);
    size_t len = 2 * (size_t)size;
    if (sineHz > 0) {
        /* a whole number of sine periods, at least 2*size values long when the values allow it */
        double periods = ceil(sineHz * len / fs);
        if (periods * fs / sineHz > n) periods = floor(sineHz * n / fs);
        if (periods >= 1) len = (size_t)floor(periods * fs / sineHz + 0.5);
        if (len > n && n >= 2) len = n;
    }
    double *x = channel_values(buffer, offset, step, n, dmin, dmax, pmin, pmax);
    if (!x) return E_PARAM(p + 8);
    e = spectrum(x, n, len, frequencySpectrum, size, windowFunction, overlap);
    free(x);
    *frequencyStep = fs / len;
    return e;
}

EXPORT u32 adqUtilityFrequencySpectrum(double samplingRateHz, u32 *buffer, u32 offset, u32 step, u32 numberOfValues, u32 digitalMin,
                                       u32 digitalMax, double physicalMin, double physicalMax, double *frequencySpectrum,
                                       double *frequencyStep, u32 frequencySpectrumSize, u32 windowFunction, double overlap)
{
    return spectrum_call(2, samplingRateHz, 0, buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax,
                         frequencySpectrum, frequencyStep, frequencySpectrumSize, windowFunction, overlap);
}

EXPORT u32 adqUtilityFrequencySpectrumCoherentSampling(double samplingRateHz, double sinusFrequencyHz, u32 *buffer, u32 offset, u32 step,
                                                       u32 numberOfValues, u32 digitalMin, u32 digitalMax, double physicalMin,
                                                       double physicalMax, double *frequencySpectrum, double *frequencyStep,
                                                       u32 frequencySpectrumSize, u32 windowFunction, double overlap)
{
    return spectrum_call(3, samplingRateHz, sinusFrequencyHz, buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin,
                         physicalMax, frequencySpectrum, frequencyStep, frequencySpectrumSize, windowFunction, overlap);
}

/* ---------------------------------------------------------------- values from a spectrum */

/* the lobe around bin c within [lo, hi]: walks down to the neighbouring minima */
static void lobe(const double *s, long lo, long hi, long c, long *a, long *b)
{
    *a = c; *b = c;
    while (*a > lo && s[*a - 1] <= s[*a]) (*a)--;
    while (*b < hi && s[*b + 1] <= s[*b]) (*b)++;
}

static double power(const double *s, long a, long b)
{
    double p = 0;
    for (long j = a; j <= b; j++) p += s[j] * s[j];
    return p;
}

static long peak(const double *s, long lo, long hi)
{
    long p = lo;
    for (long j = lo; j <= hi; j++) if (s[j] > s[p]) p = j;
    return p;
}

/* harmonic h's lobe power, or -1 beyond hi; [fa, *fb]: the fundamental's lobe and the harmonics' counted
   before, where a peak is not counted again; a lobe counted starts after *fb and moves *fb to its end */
static double harmonic_power(const double *s, long lo, long hi, double f0bins, int h, long fa, long *fb)
{
    long c = (long)floor(h * f0bins + 0.5);
    if (c > hi) return -1;
    long a0 = c - 2 < lo ? lo : c - 2, b0 = c + 2 > hi ? hi : c + 2;
    long pk = peak(s, a0, b0), a, b;
    if (pk >= fa && pk <= *fb) return 0;
    lobe(s, lo, hi, pk, &a, &b);
    if (a <= *fb) a = *fb + 1;
    *fb = b;
    return power(s, a, b);
}

EXPORT u32 adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(double *frequencySpectrum, double frequencyStep,
                                                                        u32 frequencySpectrumSize, double frequencyIgnoreBelow,
                                                                        double frequencyIgnoreAbove, double *mainFrequencyHz,
                                                                        double *proportionMainFrequency, double *THD,
                                                                        double *THDrPlusNoise, double *THDfPlusNoise, double *RMSValue)
{
    if (!frequencySpectrum) return E_PARAM(1);
    if (!(frequencyStep > 0)) return E_PARAM(2);
    if (frequencySpectrumSize == 0) return E_PARAM(3);
    if (frequencyIgnoreBelow < 0) return E_PARAM(4);
    if (frequencyIgnoreAbove < 0) return E_PARAM(5);
    if (!mainFrequencyHz || !proportionMainFrequency || !THD || !THDrPlusNoise || !THDfPlusNoise || !RMSValue) return E_PARAM(6);
    const double *s = frequencySpectrum;
    long lo = (long)ceil(frequencyIgnoreBelow / frequencyStep), hi = frequencySpectrumSize - 1;
    if (frequencyIgnoreAbove > 0 && (long)floor(frequencyIgnoreAbove / frequencyStep) < hi) hi = (long)floor(frequencyIgnoreAbove / frequencyStep);
    if (lo > hi) return E_PARAM(5);
    double total = power(s, lo, hi);
    *mainFrequencyHz = *proportionMainFrequency = *THD = *THDrPlusNoise = *THDfPlusNoise = 0;
    *RMSValue = sqrt(total);
    if (total <= 0) return OK;
    long a, b;
    lobe(s, lo, hi, peak(s, lo, hi), &a, &b);
    double fund = power(s, a, b), centre = 0;
    for (long j = a; j <= b; j++) centre += j * s[j] * s[j];
    centre /= fund;
    double harm = 0, ph;
    for (int h = 2; (ph = harmonic_power(s, lo, hi, centre, h, a, &b)) >= 0; h++) harm += ph;
    *mainFrequencyHz = centre * frequencyStep;
    *proportionMainFrequency = fund / total;
    *THD = sqrt(harm / fund);
    *THDfPlusNoise = sqrt((total - fund) / fund);
    *THDrPlusNoise = sqrt((total - fund) / total);
    return OK;
}

EXPORT u32 adqUtilityCalculateTHDSelectiveFromFrequencySpectrum(double *frequencySpectrum, double frequencyStep, u32 frequencySpectrumSize,
                                                                u32 thdSelectiveMode, u32 *harmonics, u32 uiNumberOfHarmonics,
                                                                double *thdSelective)
{
    if (!frequencySpectrum) return E_PARAM(1);
    if (!(frequencyStep > 0)) return E_PARAM(2);
    if (frequencySpectrumSize < 2) return E_PARAM(3);
    if (thdSelectiveMode > 3) return E_PARAM(4);
    if (thdSelectiveMode <= 1 && uiNumberOfHarmonics > 0 && !harmonics) return E_PARAM(5);
    if (!thdSelective) return E_PARAM(7);
    const double *s = frequencySpectrum;
    long lo = 0, hi = frequencySpectrumSize - 1, a, b;
    while (lo < hi && s[lo + 1] <= s[lo]) lo++;   /* skip the DC lobe */
    lobe(s, lo, hi, peak(s, lo, hi), &a, &b);
    double fund = power(s, a, b), centre = 0, harm = 0, ph;
    *thdSelective = 0;
    if (fund <= 0) return OK;
    for (long j = a; j <= b; j++) centre += j * s[j] * s[j];
    centre /= fund;
    for (int h = 2; (ph = harmonic_power(s, lo, hi, centre, h, a, &b)) >= 0; h++) {
        int listed = 0;
        for (u32 i = 0; i < uiNumberOfHarmonics && thdSelectiveMode <= 1; i++) if (harmonics[i] == (u32)h) listed = 1;
        if ((thdSelectiveMode == 0 && listed) || (thdSelectiveMode == 1 && !listed) ||
            (thdSelectiveMode == 2 && (h & 1)) || (thdSelectiveMode == 3 && !(h & 1)))
            harm += ph;
    }
    *thdSelective = sqrt(harm / fund);
    return OK;
}

/* ---------------------------------------------------------------- FIR */

static double sinc(double x) { return x == 0 ? 1 : sin(M_PI * x) / (M_PI * x); }

static double hamming(long k, long m) { return m > 1 ? 0.54 - 0.46 * cos(2 * M_PI * k / (m - 1)) : 1; }

/* windowed-sinc design of taps odd coefficients: kind 0 low, 1 high, 2 band-pass, 3 band-stop */
static void design(int kind, double fs, double f1, double f2, double *h, u32 taps)
{
    long m = (taps & 1) ? taps : taps - 1, c = (m - 1) / 2;
    double a = f1 / fs, b = f2 / fs, dc = 0;
    for (long k = 0; k < m; k++) {
        double low1 = 2 * a * sinc(2 * a * (k - c)), low2 = 2 * b * sinc(2 * b * (k - c));
        h[k] = (kind == 0 || kind == 1) ? low1 : low2 - low1;
        h[k] *= hamming(k, m);
    }
    if (kind == 0 || kind == 1) {   /* low-pass with unit gain at DC, high-pass by inversion */
        for (long k = 0; k < m; k++) dc += h[k];
        for (long k = 0; k < m; k++) h[k] /= dc;
    }
    if (kind == 1 || kind == 3) {
        for (long k = 0; k < m; k++) h[k] = -h[k];
        h[c] += 1;
    }
    if ((long)taps > m) h[taps - 1] = 0;
}

static u32 cutoff_call(int kind, double fs, double fa, double fb, double *h, u32 order, int hpos)
{
    if (!(fs > 0)) return E_PARAM(1);
    if (fa > fb) { double t = fa; fa = fb; fb = t; }
    if (!(fa > 0 && fb < fs / 2)) return E_PARAM(2);
    if (!h) return E_PARAM(hpos);
    if (order < 3) return E_PARAM(hpos + 1);
    design(kind, fs, fa, fb, h, order);
    return OK;
}

EXPORT u32 adqUtilityFilterFIRGenerateHighPassCoefficients(double samplingRateHz, double filterOutToHz, double *filterCoefficients, u32 filterOrder)
{
    return cutoff_call(1, samplingRateHz, filterOutToHz, filterOutToHz, filterCoefficients, filterOrder, 3);
}

EXPORT u32 adqUtilityFilterFIRGenerateLowPassCoefficients(double samplingRateHz, double filterOutFromHz, double *filterCoefficients, u32 filterOrder)
{
    return cutoff_call(0, samplingRateHz, filterOutFromHz, filterOutFromHz, filterCoefficients, filterOrder, 3);
}

EXPORT u32 adqUtilityFilterFIRGenerateBandPassCoefficients(double samplingRateHz, double filterOutToHz, double filterOutFromHz,
                                                           double *filterCoefficients, u32 filterOrder)
{
    return cutoff_call(2, samplingRateHz, filterOutToHz, filterOutFromHz, filterCoefficients, filterOrder, 4);
}

EXPORT u32 adqUtilityFilterFIRGenerateBandStopCoefficients(double samplingRateHz, double filterOutFromHz, double filterOutToHz,
                                                           double *filterCoefficients, u32 filterOrder)
{
    return cutoff_call(3, samplingRateHz, filterOutFromHz, filterOutToHz, filterCoefficients, filterOrder, 4);
}

/* weighting curves as linear gains */
static double weight_a(double f)
{
    double f2 = f * f;
    double r = 12194.0 * 12194.0 * f2 * f2 /
               ((f2 + 20.6 * 20.6) * sqrt((f2 + 107.7 * 107.7) * (f2 + 737.9 * 737.9)) * (f2 + 12194.0 * 12194.0));
    return r * pow(10, 2.0 / 20);
}

static double weight_468(double f)
{
    double h1 = -4.737338981378384e-24 * pow(f, 6) + 2.043828333606125e-15 * pow(f, 4) - 1.363894795463638e-7 * f * f + 1;
    double h2 = 1.306612257412824e-19 * pow(f, 5) - 2.118150887518656e-11 * pow(f, 3) + 5.559488023498642e-4 * f;
    return 1.246332637532143e-4 * f / sqrt(h1 * h1 + h2 * h2) * pow(10, 18.2 / 20);
}

static double weight_tuner(double f)
{
    return 1 / sqrt(1 + pow(20 / (f > 0 ? f : 1e-9), 4)) / sqrt(1 + pow(f / 15000, 8));
}

/* linear-phase FIR of taps coefficients whose magnitude follows weight() (frequency sampling, Hamming) */
static u32 weighting_call(double (*weight)(double), double fs, double *h, u32 taps)
{
    if (!(fs > 0)) return E_PARAM(1);
    if (!h) return E_PARAM(2);
    if (taps < 3) return E_PARAM(3);
    const long g = 4096;
    long m = (taps & 1) ? taps : taps - 1, c = (m - 1) / 2;
    double *H = malloc((g + 1) * sizeof(double));
    if (!H) return E_PARAM(2);
    for (long i = 0; i <= g; i++) H[i] = weight(i * fs / 2 / g);
    for (long k = 0; k < m; k++) {
        double s = (H[0] + H[g] * cos(M_PI * (k - c))) / 2;
        for (long i = 1; i < g; i++) s += H[i] * cos(M_PI * i * (k - c) / g);
        h[k] = s / g * hamming(k, m);
    }
    if ((long)taps > m) h[taps - 1] = 0;
    free(H);
    return OK;
}

EXPORT u32 adqUtilityFilterFIRGenerateAWeightedCoefficients(double samplingRateHz, double *filterCoefficients, u32 filterOrder)
{
    return weighting_call(weight_a, samplingRateHz, filterCoefficients, filterOrder);
}

EXPORT u32 adqUtilityFilterFIRGenerateITUR468WeightedCoefficients(double samplingRateHz, double *filterCoefficients, u32 filterOrder)
{
    return weighting_call(weight_468, samplingRateHz, filterCoefficients, filterOrder);
}

EXPORT u32 adqUtilityFilterFIRGenerateIECTunerWeightedCoefficients(double samplingRateHz, double *filterCoefficients, u32 filterOrder)
{
    return weighting_call(weight_tuner, samplingRateHz, filterCoefficients, filterOrder);
}

/* filters one channel of the buffer in place (centred on the delay of the linear-phase filter) */
static void fir_apply(u32 *buf, u32 off, u32 step, u32 n, u32 dmin, u32 dmax, double pmin, double pmax, const double *h, u32 taps)
{
    double *x = channel_values(buf, off, step, n, dmin, dmax, pmin, pmax);
    if (!x) return;
    long c = ((taps & 1) ? taps - 1 : taps - 2) / 2;
    for (long k = 0; k < (long)n; k++) {
        double y = 0;
        for (long i = 0; i < (long)taps; i++) {
            long j = k + c - i;
            y += h[i] * x[j < 0 ? 0 : j >= (long)n ? (long)n - 1 : j];
        }
        buf[off + (size_t)k * step] = to_code(y, dmin, dmax, pmin, pmax);
    }
    free(x);
}

EXPORT u32 adqUtilityFilterFIR(u32 *buffer, u32 offset, u32 step, u32 numberOfValues, u32 digitalMin, u32 digitalMax,
                               double physicalMin, double physicalMax, double *firCoefficients, u32 firOrder)
{
    u32 e = check_buffer(1, buffer, offset, step, numberOfValues, digitalMin, digitalMax);
    if (e) return e;
    if (!firCoefficients || firOrder == 0) return E_PARAM(9);
    fir_apply(buffer, offset, step, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, firCoefficients, firOrder);
    return OK;
}

EXPORT u32 adqUtilityFilterIECTuner(double samplingRateHz, u32 *buffer, u32 offset, u32 channelStep, u32 numberOfValues, u32 digitalMin,
                                    u32 digitalMax, double physicalMin, double physicalMax, double *filterCoefficients, u32 filterOrder)
{
    if (!(samplingRateHz > 0)) return E_PARAM(1);
    u32 e = check_buffer(2, buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax);
    if (e) return e;
    if (filterOrder < 3) return E_PARAM(11);
    double *h = filterCoefficients ? filterCoefficients : malloc(filterOrder * sizeof(double));
    if (!h) return E_PARAM(10);
    if (!filterCoefficients) weighting_call(weight_tuner, samplingRateHz, h, filterOrder);
    fir_apply(buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, h, filterOrder);
    if (!filterCoefficients) free(h);
    return OK;
}

EXPORT u32 adqUtilityFilterAWeighted(double samplingRateHz, u32 *buffer, u32 offset, u32 channelStep, u32 numberOfValues, u32 digitalMin,
                                     u32 digitalMax, double physicalMin, double physicalMax)
{
    const u32 taps = 1023;
    if (!(samplingRateHz > 0)) return E_PARAM(1);
    u32 e = check_buffer(2, buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax);
    if (e) return e;
    double *h = malloc(taps * sizeof(double));
    if (!h) return E_PARAM(2);
    weighting_call(weight_a, samplingRateHz, h, taps);
    fir_apply(buffer, offset, channelStep, numberOfValues, digitalMin, digitalMax, physicalMin, physicalMax, h, taps);
    free(h);
    return OK;
}

/* ---------------------------------------------------------------- converting */

EXPORT u32 adqUtilityConvertLinearTodBu(double referenceValue, double linearValue, double *dBuValue)
{
    if (!(referenceValue > 0)) return E_PARAM(1);
    if (linearValue < 0 || isnan(linearValue)) return E_PARAM(2);
    if (!dBuValue) return E_PARAM(3);
    *dBuValue = 20 * log10((linearValue > 1e-12 ? linearValue : 1e-12) / referenceValue);
    return OK;
}
