namespace AIReadInterval.CYNOTEC
{
    // Kinds of signal values.
    public enum SignalValuesType : uint
    {
        // Average values of input signal.
        AverageValues = 0x0000,

        // RMS values of input signal.
        RMSValues = 0x0001,

        // Minimum values of input signal.
        MinimumValues = 0x0002,

        // Maximum values of input signal.
        MaximumValues = 0x0003,

        // Difference between maximum and minimum values of input signal.
        P2PValues = 0x0004,

        // Main frequencies of input signal.
        MainFrequencies = 0x0005,

        // Proportions of main frequencies.
        FrequProportions = 0x0006,

        // Values of total harmonic distortion.
        ThdValues = 0x0007,

        // Values of THD+N (R).
        ThdrPlusNValues = 0x0008,

        // Values of THD+N (F).
        ThdfPlusNValues = 0x0009,

        // Frequency spectrum RMS values.
        RMSValuesSpectrum = 0x000A,

        // Main frequencies of input signal, coherent.
        MainFrequenciesCoherent = 0x000B,

        // Proportions of main frequencies, coherent.
        FrequProportionsCoherent = 0x000C,

        // Values of total harmonic distortion, coherent.
        ThdValuesCoherent = 0x000D,

        // Values of THD+N (R), coherent.
        ThdrPlusNValuesCoherent = 0x000E,

        // Values of THD+N (F), coherent.
        ThdfPlusNValuesCoherent = 0x000F,

        // Frequency spectrum RMS values, coherent.
        RMSValuesSpectrumCoherent = 0x0010
    }
}
