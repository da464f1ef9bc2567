/*
 * Pairs a channel index with the range it is acquired in; both are fixed once built.
 */
namespace AIReadBuffer.CYNOTEC
{
    public class ChannelSetting
    {
        public ChannelSetting(uint channelIndex, AnalogRange range)
        {
            ChannelIndex = channelIndex;
            Range = range;
        }

        public uint ChannelIndex { get; }
        public AnalogRange Range { get; }
    }
}
