/*
 * Channel numbers shown by the channel selectors (written from their callers, which cast plain
 * channel numbers to them): the forty ADQ-CDI-AB channels (40 = none) and the eight channels of a
 * TCU multiplexer.
 */
namespace I2CBoardApplication.Views
{
    public enum ABChannels : uint
    {
        K0, K1, K2, K3, K4, K5, K6, K7, K8, K9, K10, K11, K12, K13, K14, K15, K16, K17, K18, K19,
        K20, K21, K22, K23, K24, K25, K26, K27, K28, K29, K30, K31, K32, K33, K34, K35, K36, K37, K38, K39,
        Off
    }

    public enum MpxChannels : uint
    {
        Ch0, Ch1, Ch2, Ch3, Ch4, Ch5, Ch6, Ch7
    }
}
