/*
 * Drives a multiplexer card through a PCA9698 40-bit port expander and reads and writes the card's
 * factory data in an EEPROM, both reached over a shared I2C module through an I2CPath. Each rail's
 * input channels, AUX output and the link-out line map to a port plus a bit mask; setters toggle
 * those bits, and getters read all five ports at once and test the masks. Each hardware access
 * takes the same steps: Acquire the module, Enter the path, touch the chip, Leave, and Release in
 * a finally block. Cards with the same non-negative group ID count as one switch, so turning on an
 * input or AUX first turns that rail off on every card in the group.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Cards
{
    public class ADQ_4X_MUX : I2CDevice
    {
        #region Constants

        /// <summary>
        /// Pairs a PCA9698 port with a bit mask on that port. Channels may hold several bits, and a
        /// channel counts as on only when every one of its bits reads set.
        /// </summary>
        private struct PCAChannels
        {
            public PCA9698.Port Port { get; private set; }
            public byte Channels { get; private set; }

            public PCAChannels(PCA9698.Port port, byte channels)
            {
                Port = port;
                Channels = channels;
            }
        }

        /// <summary>
        /// Returns one mask per port, index 0 to 4, covering all five input channels of the rail.
        /// For rail A, 0x3F on port 3 covers IN1–IN3 (0x30, 0x0C, 0x03) and 0xF0 on port 1 covers
        /// IN4 and IN5. The AUX bits (0xC0 on port 3) fall outside it, so clearing the rail leaves
        /// AUX alone; rail B's masks follow the same pattern.
        /// </summary>
        private static byte[] GetRailPins(Rail rail)
        {
            switch (rail)
            {
                case Rail.A:
                    return new byte[] { 0x00, 0xF0, 0x00, 0x3F, 0x00 };
                case Rail.B:
                    return new byte[] { 0x00, 0x0F, 0x00, 0x00, 0xFC };
                default:
                    throw new ArgumentException("Not a valid Rail", nameof(rail));
            }
        }

        /// <summary>
        /// Rail A's AUX uses two bits on port 3 and rail B's uses two bits on port 4. Both stay out
        /// of the rail masks from GetRailPins.
        /// </summary>
        private static PCAChannels GetAUXPins(Rail rail)
        {
            switch (rail)
            {
                case Rail.A:
                    return new PCAChannels(PCA9698.Port.Three, 0xC0);
                case Rail.B:
                    return new PCAChannels(PCA9698.Port.Four, 0x03);
                default:
                    throw new ArgumentException("Not a valid Rail", nameof(rail));
            }
        }

        /// <summary>
        /// Every channel uses two adjacent bits. Rails A and B share port 1 for IN4 and IN5 but use
        /// different bits there. NONE, and any value outside IN1–IN5, throws.
        /// </summary>
        private static PCAChannels GetInputChannelPCAPins(Rail rail, InputChannel channel)
        {
            switch (rail)
            {
                case Rail.A:
                    switch (channel)
                    {
                        case InputChannel.IN1:
                            return new PCAChannels(PCA9698.Port.Three, 0x30);
                        case InputChannel.IN2:
                            return new PCAChannels(PCA9698.Port.Three, 0x0C);
                        case InputChannel.IN3:
                            return new PCAChannels(PCA9698.Port.Three, 0x03);
                        case InputChannel.IN4:
                            return new PCAChannels(PCA9698.Port.One, 0xC0);
                        case InputChannel.IN5:
                            return new PCAChannels(PCA9698.Port.One, 0x30);
                        default:
                            throw new ArgumentException($"Could not get pins for InputChannel {channel.ToString()}", nameof(channel));
                    }
                case Rail.B:
                    switch (channel)
                    {
                        case InputChannel.IN1:
                            return new PCAChannels(PCA9698.Port.Four, 0x0C);
                        case InputChannel.IN2:
                            return new PCAChannels(PCA9698.Port.Four, 0x30);
                        case InputChannel.IN3:
                            return new PCAChannels(PCA9698.Port.Four, 0xC0);
                        case InputChannel.IN4:
                            return new PCAChannels(PCA9698.Port.One, 0x03);
                        case InputChannel.IN5:
                            return new PCAChannels(PCA9698.Port.One, 0x0C);
                        default:
                            throw new ArgumentException($"Could not get pins for InputChannel {channel.ToString()}", nameof(channel));
                    }
                default:
                    throw new ArgumentException("Not a valid Rail", nameof(rail));
            }
        }

        /// <summary>
        /// The link-out line is one bit on port 2. Both Configure40BitChip and GetCurrentState use
        /// this mask.
        /// </summary>
        private readonly PCAChannels EnableLinkOutChannel = new PCAChannels(PCA9698.Port.Two, 0x08);

        #endregion Constants

        public enum Rail
        {
            A, B
        }

        public enum InputChannel
        {
            /// <summary>
            /// NONE is accepted only by SetInputChannel, where it means disconnect. GetInputChannel
            /// and GetInputChannelPCAPins reject it.
            /// </summary>
            NONE, IN1, IN2, IN3, IN4, IN5
        }

        /// <summary>
        /// Stays -1 when the factory data has no group entry. A negative value means the card
        /// belongs to no group.
        /// </summary>
        public int GroupID { get; private set; } = -1;

        private readonly Eeprom _eeprom;
        /// <summary>
        /// Built without the I2CPath, unlike _eeprom, so every call on it must sit between
        /// I2CPath.Enter and Leave.
        /// </summary>
        private readonly PCA9698 _40BitChip;

        public ADQ_4X_MUX(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
        {
            this.i2CModule = i2CModule;
            this.data = data;
            // Scans the factory items for the signature and the group ID. If an item type appears
            // more than once, the last one wins.
            foreach (ItemHeader h in data)
            {
                if (h is FactorySignature)
                    FactorySignature = (h as FactorySignature).Signature;
                else  if (h is ADQ_4X_MUX_GroupId)
                    GroupID = (h as ADQ_4X_MUX_GroupId).Data;
            }

            //Path
            I2CPath path = new I2CPath(i2CModule);
            // The card path is the caller's upstream path, when there is one, followed by this
            // card's muxer address.
            if (i2CPath != null)
                path.InsertFront(i2CPath);
            path.InsertLast(i2CAddressMuxer, 1, 0);
            I2CPath = path;

            // The EEPROM and the expander are created with the fixed bus addresses given here.
            _eeprom = new Eeprom(i2CModule, 80, I2CPath);
            _40BitChip = new PCA9698(i2CModule, 32);

            //Configure
            Configure40BitChip();
        }

        #region Chip & Factory Information

        /// <summary>
        /// Sets up the expander's port directions once, during construction. Port 0 stays an input
        /// and ports 1–4 become outputs, with port 2 sinking and the others sourcing.
        /// </summary>
        private void Configure40BitChip()
        {
            I2CPath.Enter();

            _40BitChip.GetOutConfig(out PCA9698.OutConfig outConfig0, out PCA9698.OutConfig outConfig1, out PCA9698.OutConfig outConfig2, out PCA9698.OutConfig outConfig3, out PCA9698.OutConfig outConfig4);
            // When port 2 still reads as an input, the chip has not been set up yet. The link-out
            // bit is then set before the port is switched to output, so link-out starts enabled. A
            // chip that is already set up keeps its current link-out state.
            if(outConfig2 == PCA9698.OutConfig.Input)
            {
                _40BitChip.TogglePort(true, EnableLinkOutChannel.Port, EnableLinkOutChannel.Channels);
            }
            _40BitChip.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Sink, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source);
            _40BitChip.SetOutConfig(PCA9698.OutConfig.Input, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output, PCA9698.OutConfig.Output);

            I2CPath.Leave();
        }

        /// <summary>
        /// Sets or clears the link-out bit. Unlike ToggleAUX and SetInputChannel, it does nothing
        /// to other cards in the group.
        /// </summary>
        public void EnableLinkOut(bool enable)
        {
            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                _40BitChip.TogglePort(enable, EnableLinkOutChannel.Port, EnableLinkOutChannel.Channels);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public bool GetLinkOutEnabled()
        {
            bool enabled;

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                // Returns true only when every bit in the mask is set. Here the mask has just one
                // bit.
                enabled = _40BitChip.GetPortToggled(EnableLinkOutChannel.Port, EnableLinkOutChannel.Channels);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return enabled;
        }

        /// <summary>
        /// Reads one rail's AUX state. Both AUX bits must be set for the result to be true.
        /// </summary>
        public bool GetAUXToggled(Rail rail)
        {
            bool enabled = false;

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                PCAChannels channel = GetAUXPins(rail);
                enabled = _40BitChip.GetPortToggled(channel.Port, channel.Channels);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            return enabled;
        }

        /// <summary>
        /// Reads all five ports in one transaction and decodes both rails from that snapshot, so
        /// the two results match each other. For example, if port 3 reads 0x80, then 0x80 &amp;
        /// 0xC0 = 0x80, not 0xC0, and rail A reports false.
        /// </summary>
        public Dictionary<Rail, bool> GetAUXToggled()
        {
            byte[] ports = new byte[5];

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                _40BitChip.GetPorts(out ports[0], out ports[1], out ports[2], out ports[3], out ports[4]);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            PCAChannels auxA = GetAUXPins(Rail.A);
            PCAChannels auxB = GetAUXPins(Rail.B);

            return new Dictionary<Rail, bool>()
            {
                {Rail.A, (ports[(int)auxA.Port] & auxA.Channels) == auxA.Channels },
                {Rail.B, (ports[(int)auxB.Port] & auxB.Channels) == auxB.Channels }
            };
        }

        /// <summary>
        /// Turning on calls ToggleAUX(rail, false) on every card in the group, this one included.
        /// Those calls do not recurse, so afterwards only this card's AUX on that rail is on.
        /// Turning off affects only this card. A card with no group only clears itself first.
        /// </summary>
        public void ToggleAUX(Rail rail, bool toggleOn)
        {
            //On separate MUXs, so needs to toggle off first;
            if (toggleOn)
                ForEachInGroup((ADQ_4X_MUX mux) => { mux.ToggleAUX(rail, false); }, false);

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                PCAChannels channels = GetAUXPins(rail);
                _40BitChip.TogglePort(toggleOn, channels.Port, channels.Channels);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Makes the channel the only connected input on this rail across the whole group. Each
        /// member, this card included, first disconnects every channel on the rail, and then the
        /// chosen channel's two bits are set here. NONE only clears this card's rail and leaves
        /// other cards unchanged.
        /// </summary>
        public void SetInputChannel(Rail rail, InputChannel channel)
        {
            if (channel == InputChannel.NONE)
            {
                DisconnectAllInputChannels(rail);
                return;
            }

            ForEachInGroup((ADQ_4X_MUX mux) => { mux.SetInputChannel(rail, InputChannel.NONE); }, false);

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                // The other channels on this rail were already cleared by the group pass above, so
                // setting just these bits leaves exactly one channel connected.
                PCAChannels channels = GetInputChannelPCAPins(rail, channel);
                _40BitChip.TogglePort(true, channels.Port, channels.Channels);
                I2CPath.Leave();

            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Tests a single channel's bits on the chip. NONE throws before any bus access.
        /// </summary>
        public bool GetInputChannel(Rail rail, InputChannel channel)
        {
            if (channel == InputChannel.NONE)
                throw new ArgumentException("InputChannel NONE not supported");

            bool enabled = false;

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                PCAChannels channels = GetInputChannelPCAPins(rail, channel);
                enabled = _40BitChip.GetPortToggled(channels.Port, channels.Channels);
                I2CPath.Leave();

            }
            finally
            {
                i2CModule.Release();
            }

            return enabled;
        }

        /// <summary>
        /// Result index i holds channel IN(i+1): index 0 is IN1 and index 4 is IN5. The masks are
        /// looked up before the bus is acquired, and one read of all five ports feeds every entry.
        /// </summary>
        public bool[] GetInputChannels(Rail rail)
        {
            PCAChannels[] channels = new PCAChannels[] {
                GetInputChannelPCAPins(rail, InputChannel.IN1),
                GetInputChannelPCAPins(rail, InputChannel.IN2),
                GetInputChannelPCAPins(rail, InputChannel.IN3),
                GetInputChannelPCAPins(rail, InputChannel.IN4),
                GetInputChannelPCAPins(rail, InputChannel.IN5)
            };

            byte[] ports = new byte[5];

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                _40BitChip.GetPorts(out ports[0], out ports[1], out ports[2], out ports[3], out ports[4]);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            bool[] enabled = new bool[5];
            for(int i = 0; i < enabled.Length; i++)
            {
                PCAChannels c = channels[i];
                // Indexing ports by the Port enum's integer value assumes PCA9698.Port numbers its
                // members 0 to 4 to match the GetPorts order.
                enabled[i] = (ports[(int)c.Port] & c.Channels) == c.Channels;
            }

            return enabled;
        }

        /// <summary>
        /// Same decoding as the single-rail overload, but one port read serves both rails, so the A
        /// and B arrays come from the same moment.
        /// </summary>
        public Dictionary<Rail, bool[]> GetInputChannels()
        {
            PCAChannels[] channels_a = new PCAChannels[] {
                GetInputChannelPCAPins(Rail.A, InputChannel.IN1),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN2),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN3),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN4),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN5)
            };

            PCAChannels[] channels_b = new PCAChannels[] {
                GetInputChannelPCAPins(Rail.B, InputChannel.IN1),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN2),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN3),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN4),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN5)
            };

            byte[] ports = new byte[5];

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                _40BitChip.GetPorts(out ports[0], out ports[1], out ports[2], out ports[3], out ports[4]);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            Dictionary<Rail, bool[]> enabled = new Dictionary<Rail, bool[]> { { Rail.A, new bool[5] }, { Rail.B, new bool[5] } };
            for (int i = 0; i < 5; i++)
            {
                enabled[Rail.A][i] = (ports[(int)channels_a[i].Port] & channels_a[i].Channels) == channels_a[i].Channels;
                enabled[Rail.B][i] = (ports[(int)channels_b[i].Port] & channels_b[i].Channels) == channels_b[i].Channels;
            }

            return enabled;
        }

        /// <summary>
        /// Takes one snapshot of all five ports and decodes the input channels, AUX states and
        /// link-out from it. That gives a consistent view with one bus transaction instead of
        /// three.
        /// </summary>
        public void GetCurrentState(out Dictionary<Rail, bool[]> inputCh, out Dictionary<Rail, bool> auxCh, out bool linkOut)
        {
            PCAChannels[] channels_a = new PCAChannels[] {
                GetInputChannelPCAPins(Rail.A, InputChannel.IN1),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN2),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN3),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN4),
                GetInputChannelPCAPins(Rail.A, InputChannel.IN5)
            };

            PCAChannels[] channels_b = new PCAChannels[] {
                GetInputChannelPCAPins(Rail.B, InputChannel.IN1),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN2),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN3),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN4),
                GetInputChannelPCAPins(Rail.B, InputChannel.IN5)
            };

            byte[] ports = new byte[5];

            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                _40BitChip.GetPorts(out ports[0], out ports[1], out ports[2], out ports[3], out ports[4]);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }

            inputCh = new Dictionary<Rail, bool[]> { { Rail.A, new bool[5] }, { Rail.B, new bool[5] } };
            for (int i = 0; i < 5; i++)
            {
                inputCh[Rail.A][i] = (ports[(int)channels_a[i].Port] & channels_a[i].Channels) == channels_a[i].Channels;
                inputCh[Rail.B][i] = (ports[(int)channels_b[i].Port] & channels_b[i].Channels) == channels_b[i].Channels;
            }

            PCAChannels auxA = GetAUXPins(Rail.A);
            PCAChannels auxB = GetAUXPins(Rail.B);
            auxCh = new Dictionary<Rail, bool>()
            {
                {Rail.A, (ports[(int)auxA.Port] & auxA.Channels) == auxA.Channels },
                {Rail.B, (ports[(int)auxB.Port] & auxB.Channels) == auxB.Channels }
            };

            linkOut = (ports[(int)EnableLinkOutChannel.Port] & EnableLinkOutChannel.Channels) == EnableLinkOutChannel.Channels;
        }

        /// <summary>
        /// Clears every input channel bit of the rail in one TogglePorts call. Ports whose mask is
        /// 0x00 are passed as zero.
        /// </summary>
        private void DisconnectAllInputChannels(Rail rail)
        {
            try
            {
                i2CModule.Acquire();

                I2CPath.Enter();
                byte[] channels = GetRailPins(rail);
                _40BitChip.TogglePorts(false, channels[0], channels[1], channels[2], channels[3], channels[4]);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion Chip & Factory Information

        #region GroupID

        /// <summary>
        /// Sets the group ID.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        public void SetGroupID(int groupId)
        {
            // The EEPROM is written first. The in-memory GroupID and the cached data list change
            // only after that write returns, so a failed write leaves them as they were.
            ADQ_4X_MUX_GroupId item = new ADQ_4X_MUX_GroupId() { Data = groupId };

            try
            {
                i2CModule.Acquire();

                // The predicate makes the new item replace any existing group-ID entry instead of
                // adding a second one.
                _eeprom.AddOrOverrideFactoryData(item, (ItemHeader ih) => ih is ADQ_4X_MUX_GroupId);
            }
            finally
            {
                i2CModule.Release();
            }

            GroupID = groupId;
            // Keeps the cached factory items in line with the EEPROM. An existing entry is updated
            // in place; otherwise the new item is appended.
            ItemHeader header = data.Find((ItemHeader h) => h is ADQ_4X_MUX_GroupId);
            if (header is ADQ_4X_MUX_GroupId)
                (header as ADQ_4X_MUX_GroupId).Data = groupId;
            else
                data.Add(item);
        }

        /// <summary>
        /// Gets the Group ID.
        /// </summary>
        /// <param name="readFromEeprom">if set to <c>true</c> reads the Group ID from the device. Otherwise uses the information available from the constructor.</param>
        public int GetGroupID(bool readFromEeprom = false)
        {
            if (!readFromEeprom) return GroupID;

            try
            {
                i2CModule.Acquire();
                // This local list hides the cached data field, which is not refreshed here; only
                // GroupID is updated from the EEPROM.
                _eeprom.LoadFactoryData(out List<ItemHeader> data);
                ItemHeader header = data.Find((ItemHeader h) => h is ADQ_4X_MUX_GroupId);
                // When the EEPROM has no group entry, GroupID is reset to -1, which takes the card
                // out of any group.
                GroupID = (header is ADQ_4X_MUX_GroupId) ? (header as ADQ_4X_MUX_GroupId).Data : -1;
                return GroupID;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Runs the action on each card returned by GetGroup, in list order. An exception from one
        /// card stops the rest.
        /// </summary>
        public void ForEachInGroup(Action<ADQ_4X_MUX> action, bool exludeSelf)
        {
            List<ADQ_4X_MUX> group = GetGroup(exludeSelf);
            group.ForEach(action);
        }

        /// <summary>
        /// With no group, the result is just this card, or an empty list when exludeSelf is true,
        /// because GetGroup(-1) is empty and removing this card from it changes nothing. With a
        /// group, the result holds the factory's cards sharing the ID, and this card is removed
        /// when exludeSelf is set.
        /// </summary>
        public List<ADQ_4X_MUX> GetGroup(bool exludeSelf)
        {
            if (GroupID < 0 && !exludeSelf)
                return new List<ADQ_4X_MUX> { this };

            List<ADQ_4X_MUX> group = GetGroup(GroupID);
            if (exludeSelf)
                group.Remove(this);

            return group;
        }

        /// <summary>
        /// Filters the factory's card list by group ID, so only cards in that list are found. A
        /// negative ID never matches and gives an empty list.
        /// </summary>
        public static List<ADQ_4X_MUX> GetGroup(int id)
        {
            if (id < 0) return new List<ADQ_4X_MUX>();

            return ADQ_Factory.Factory.ADQ_4X_MUXs.Where((ADQ_4X_MUX c) => c.GroupID == id).ToList();
        }

        #endregion
    }
}
