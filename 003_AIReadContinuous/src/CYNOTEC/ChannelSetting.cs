namespace AIReadContinuous.CYNOTEC
{
    /// <summary>
    /// Contains the input range for a channel.
    /// </summary>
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
