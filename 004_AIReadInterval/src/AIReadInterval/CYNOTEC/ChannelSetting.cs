/*
 * Immutable pairing of a channel index with its analog range, fixed at construction; CsvFileWriter
 * reads both for header columns.
 */
namespace AIReadInterval.CYNOTEC
{
    public class ChannelSetting
    {
        public uint ChannelIndex { get; }

        public ChannelSetting(uint channelIndex, AnalogRange range)
        {
            ChannelIndex = channelIndex;
            Range = range;
        }

        public AnalogRange Range { get; }
    }
}
