namespace WriteBufferDO.Models
{
    /// <summary>
    /// Produces the values of one output buffer.
    /// </summary>
    public interface IValueGenerator
    {
        /// <summary>
        /// Gets the name the view shows for this generator.
        /// </summary>
        string GeneratorName { get; }

        /// <summary>
        /// Returns numberOfValues values that fit a port of portWidthBits bits; with lastValueZero
        /// the last value is 0, so the outputs end switched off.
        /// </summary>
        uint[] GenerateValues(uint portWidthBits, uint numberOfValues, bool lastValueZero);
    }
}
