namespace WriteBufferDO.Models
{
    /// <summary>
    /// Common part of the generators: one value per index, masked to the port width, and the
    /// optional zero at the end.
    /// </summary>
    public abstract class ValueGenerator : IValueGenerator
    {
        public abstract string GeneratorName { get; }

        public uint[] GenerateValues(uint portWidthBits, uint numberOfValues, bool lastValueZero)
        {
            uint mask = portWidthBits >= 32 ? uint.MaxValue : (1u << (int)portWidthBits) - 1;
            var values = new uint[numberOfValues];
            for (uint i = 0; i < numberOfValues; ++i)
            {
                values[i] = GetValue(i, portWidthBits) & mask;
            }

            if (lastValueZero && numberOfValues > 0)
            {
                values[numberOfValues - 1] = 0;
            }

            return values;
        }

        protected abstract uint GetValue(uint index, uint portWidthBits);
    }

    /// <summary>
    /// One bit walks from bit 0 upwards and starts again at bit 0: 1, 2, 4, ...
    /// </summary>
    public class BitShiftLeftValueGenerator : ValueGenerator
    {
        public override string GeneratorName => "Bit shift left";

        protected override uint GetValue(uint index, uint portWidthBits)
        {
            return 1u << (int)(index % portWidthBits);
        }
    }

    /// <summary>
    /// One bit walks from the highest port bit downwards and starts again at the top.
    /// </summary>
    public class BitShiftRightValueGenerator : ValueGenerator
    {
        public override string GeneratorName => "Bit shift right";

        protected override uint GetValue(uint index, uint portWidthBits)
        {
            return 1u << (int)(portWidthBits - 1 - index % portWidthBits);
        }
    }

    /// <summary>
    /// 0, 1, 2, ... wrapping at the port width.
    /// </summary>
    public class CountUpValueGenerator : ValueGenerator
    {
        public override string GeneratorName => "Count up";

        protected override uint GetValue(uint index, uint portWidthBits)
        {
            return index;
        }
    }

    /// <summary>
    /// Random values over the whole port width.
    /// </summary>
    public class RandomValueGenerator : ValueGenerator
    {
        private readonly System.Random _random = new System.Random();

        public override string GeneratorName => "Random";

        protected override uint GetValue(uint index, uint portWidthBits)
        {
            return (uint)_random.Next() ^ ((uint)_random.Next() << 16);
        }
    }
}
