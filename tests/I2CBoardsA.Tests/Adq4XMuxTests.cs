/*
 * ADQ_4X_MUX (PCA9698 at 0x20): input channel per rail, AUX, link-out, and the group ID item in the
 * EEPROM that ties two multiplexers together (behind 0x71/1, 0x75 and behind 0x73/2, 0x75).
 */
using PELRERIO.Cards;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_4X_MUX;

namespace I2CBoardsA.Tests
{
    public class Adq4XMuxTests
    {
        static ADQ_4X_MUX Mux(string sn) => Bus.Factory.ADQ_4X_MUXs.Single(b => b.FactorySignature.StringSerialNumber == sn);
        static byte Out(string path, int port) => Bus.Peek(path, 0x20, (uint)(0x08 + port), 1)[0];

        [Fact]
        public void InputChannelsAuxAndLinkOutAreSwitched()
        {
            ADQ_4X_MUX mux = Mux("4XMX0001");
            mux.SetInputChannel(Rail.A, InputChannel.IN2);
            mux.SetInputChannel(Rail.B, InputChannel.IN4);
            Assert.Equal(new[] { false, true, false, false, false }, mux.GetInputChannels(Rail.A));
            Assert.True(mux.GetInputChannel(Rail.B, InputChannel.IN4));
            Assert.Equal(0x0C, Out("/71.1/75.0", 3) & 0x3F);   // rail A IN2
            Assert.Equal(0x03, Out("/71.1/75.0", 1) & 0x0F);   // rail B IN4

            mux.ToggleAUX(Rail.B, true);
            mux.EnableLinkOut(false);
            mux.GetCurrentState(out var inputs, out var aux, out bool linkOut);
            Assert.True(inputs[Rail.A][1]);
            Assert.Equal((false, true, false), (aux[Rail.A], aux[Rail.B], linkOut));
            Assert.Equal(0, Out("/71.1/75.0", 2) & 0x08);
            mux.EnableLinkOut(true);
            Assert.True(mux.GetLinkOutEnabled());
            Assert.True(mux.GetAUXToggled(Rail.B));

            mux.SetInputChannel(Rail.A, InputChannel.NONE);
            Assert.DoesNotContain(true, mux.GetInputChannels(Rail.A));
            Assert.Throws<System.ArgumentException>(() => mux.GetInputChannel(Rail.A, InputChannel.NONE));
        }

        [Fact]
        public void GroupIdIsStoredAndGroupsTheMultiplexers()
        {
            ADQ_4X_MUX a = Mux("4XMX0001"), b = Mux("4XMX0002");
            a.SetGroupID(3);
            b.SetGroupID(3);
            Assert.Equal(3, a.GetGroupID(readFromEeprom: true));
            Assert.Equal(new[] { a, b }, a.GetGroup(false).OrderBy(m => m.FactorySignature.StringSerialNumber));

            // one input per rail in the group: switching one on at b switches a's off
            a.SetInputChannel(Rail.A, InputChannel.IN5);
            b.SetInputChannel(Rail.A, InputChannel.IN1);
            Assert.DoesNotContain(true, a.GetInputChannels(Rail.A));
            Assert.True(b.GetInputChannel(Rail.A, InputChannel.IN1));
            a.ToggleAUX(Rail.A, true);
            b.ToggleAUX(Rail.A, true);
            Assert.False(a.GetAUXToggled(Rail.A));

            b.SetGroupID(4);
            Assert.Equal(4, b.GetGroupID(readFromEeprom: true));
            Assert.Equal(new[] { a }, a.GetGroup(false));
        }
    }
}
