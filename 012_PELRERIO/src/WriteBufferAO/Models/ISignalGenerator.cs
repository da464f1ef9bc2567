namespace WriteBufferAO.Models
{
    /// <summary>
    /// Interface for a signal generator.
    /// </summary>
    public interface ISignalGenerator
    {
        /// <summary>
        /// Gets the icon for this generator.
        /// </summary>
        string GeneratorIcon { get; }

        /// <summary>
        /// Gets the name of this generator.
        /// </summary>
        string GeneratorName { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="cycleTime">The cycle time.</param>
        /// <param name="signalMinimum">The voltage minimum.</param>
        /// <param name="signalMaximum">The voltage max.</param>
        /// <returns>The value.</returns>
        double GetValue(double cycleTime, double signalMinimum, double signalMaximum);
    }
}
