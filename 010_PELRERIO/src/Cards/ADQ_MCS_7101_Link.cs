/*
 * Controls a board with two multiplexer channels, A and B, plus a link-out enable pin and
 * per-channel position LEDs, all driven by one PCA9698 expander. Each channel is a
 * TMUX7209_PCA9698 bound to three port-3 pins, and both share the same chip instance. SetPosition
 * and SetEnabled change a mux and then rewrite that channel's four LED pins on port 4 from the
 * resulting position and enable state. Public methods acquire the I2C module and enter the path,
 * and they release the module in finally.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using System.Collections.Generic;
using static PELRERIO.Circuits.Chips.PCA9698.PCA9698;
using PELRERIO.Circuits.Chips.TMUX7209;
using static PELRERIO.Circuits.Chips.TMUX7209.TMUX7209_PCA9698;

namespace PELRERIO.Cards
{
    using static PCA9698.Pin;

    public class ADQ_MCS_7101_Link : I2CDevice
    {
        #region Enums
        /// <summary>
        /// Each Channel value is a key in muxDict and also selects which LED pin array
        /// SetPositionLED uses.
        /// </summary>
        public enum Channel
        {
            A, B
        };

        /// <summary>
        /// Position is cast directly to and from SourcePin, so S1 to S4 must keep the same order as
        /// SourcePin's values.
        /// </summary>
        public enum Position: byte
        {
            S1, S2, S3, S4
        };
        #endregion

        #region Variables
        private const byte ADDR_40BIT_CHIP = (byte) 0x27;
        /// <summary>
        /// The link-out pin is on port 3 together with both channels' enable and address pins.
        /// </summary>
        private const PCA9698.Pin ENABLE_LINK_OUT_PIN = IO3_7;
        private const PCA9698.Pin CHA_ENABLE_PIN = IO3_6;
        private const PCA9698.Pin CHA_A0_PIN = IO3_2;
        private const PCA9698.Pin CHA_A1_PIN = IO3_3;

        private const PCA9698.Pin CHB_ENABLE_PIN = PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_5;
        private const PCA9698.Pin CHB_A0_PIN = PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_0;
        private const PCA9698.Pin CHB_A1_PIN = PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_1;
        #endregion

        private readonly PCA9698 _40BitChip;
        /// <summary>
        /// Only A and B are keys. Any other cast Channel value makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Channel, TMUX7209_PCA9698> muxDict;

        /// <summary>
        /// Both muxes are built before the chip is configured. SetupADQLinkPin again runs before
        /// Set40BitChipConfig, so the link-out level is set while port 3 still reads as input.
        /// </summary>
        public ADQ_MCS_7101_Link(
            II2CModule i2cModule,
            Constants.Structures.FactorySignature signature,
            I2CPath muxPath,
            byte muxAddress,
            I2CPath eepromPath,
            List<Constants.Structures.ItemHeader> eepromData)
        {
            i2CModule = i2cModule;
            FactorySignature = signature.Signature;
            I2CPath = eepromPath?? new I2CPath(i2CModule);
            data = eepromData;
            _40BitChip = new PCA9698(i2cModule, ADDR_40BIT_CHIP);

            TMUX7209_PCA9698.PinAssignment chAPinAssignment = new PinAssignment(
                CHA_ENABLE_PIN,
                CHA_A0_PIN,
                CHA_A1_PIN);
            TMUX7209_PCA9698.PinAssignment chBPinAssignment=new PinAssignment(
                CHB_ENABLE_PIN,
                CHB_A0_PIN,
                CHB_A1_PIN);
            muxDict = new Dictionary<Channel, TMUX7209_PCA9698>{
                { Channel.A, new TMUX7209_PCA9698(_40BitChip, chAPinAssignment)},
                { Channel.B, new TMUX7209_PCA9698(_40BitChip, chBPinAssignment)}};

            I2CPath.Enter();
            SetupADQLinkPin();
            Set40BitChipConfig();
            I2CPath.Leave();
        }

        /// <summary>
        /// Port 3 becomes a Source output for the mux pins and link-out. Port 4 becomes a Sink
        /// output for the LED pins.
        /// </summary>
        private void Set40BitChipConfig()
        {
            _40BitChip.SetOutConfig(
                OutConfig.Input,//0
                OutConfig.Input,//1
                OutConfig.Input,//2
                OutConfig.Output,//3
                OutConfig.Output//4
                );
            _40BitChip.SetOutStructureConfig(
                OutStructureConfig.DoNothing,//0
                OutStructureConfig.DoNothing,//1
                OutStructureConfig.DoNothing,//2
                OutStructureConfig.Source,//3
                OutStructureConfig.Sink//4
            );
        }

        /// <summary>
        /// Only port 3's direction is checked, because ENABLE_LINK_OUT_PIN is on that port.
        /// </summary>
        private void SetupADQLinkPin()
        {
            _40BitChip.GetOutConfig(
                out _,
                out _,
                out _,
                out OutConfig bit3,
                out _);
            if (bit3 == OutConfig.Input)//0=output, 1=input
            {
                SetLinkOutInternal(true);
            }
        }

        public void SetLinkOutEnabled(bool enabled)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    SetLinkOutInternal(enabled);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public bool GetLinkOutEnabled()
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    bool enabled=_40BitChip.GetPinToggled(ENABLE_LINK_OUT_PIN);
                I2CPath.Leave();
                return enabled;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        private void SetLinkOutInternal(bool enabled)
        {
            _40BitChip.TogglePin(ENABLE_LINK_OUT_PIN, enabled);
        }

        /// <summary>
        /// The enable state is read after the new source is set, so the LEDs show the new position
        /// only when the mux is enabled.
        /// </summary>
        public void SetPosition(Channel channel,Position position)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    TMUX7209_PCA9698 mux = muxDict[channel];
                    mux.SetSourcePin((SourcePin)position);

                    bool isActive=mux.GetEnabled();
                    SetPositionLED(channel, position, isActive);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public Position GetPosition(Channel channel)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    TMUX7209_PCA9698 mux = muxDict[channel];
                    SourcePin pos=mux.GetCurrentSourcePin();
                I2CPath.Leave();
                return (Position)pos;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetEnabled(Channel channel, bool enabled)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    TMUX7209_PCA9698 mux=muxDict[channel];
                    mux.SetEnabled(enabled);
                    // Reads back the current position so the LEDs follow the change in the enable
                    // state.
                    Position pos=(Position)mux.GetCurrentSourcePin();
                    SetPositionLED(channel, pos, enabled);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public bool GetEnabled(Channel channel)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    TMUX7209_PCA9698 mux=muxDict[channel];
                    bool enabled=mux.GetEnabled();
                I2CPath.Leave();
                return enabled;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Index 0 to 3 matches S1 to S4. Channel A uses IO4_7 to IO4_4 and channel B uses IO4_3 to
        /// IO4_0.
        /// </summary>
        private static readonly PCA9698.Pin[] CHA_LED_PINS=new PCA9698.Pin[] {IO4_7,IO4_6,IO4_5,IO4_4};
        private static readonly PCA9698.Pin[] CHB_LED_PINS = new PCA9698.Pin[] { IO4_3, IO4_2, IO4_1, IO4_0 };

        /// <summary>
        /// Writes false to the one pin that matches the position, but only when enabled, and writes
        /// true to all the others. For example, enabled at S3 gives ledPins[2] false and the other
        /// three true. When disabled, all four pins are true.
        /// </summary>
        private void SetPositionLED(Channel channel, Position position, bool enabled)
        {
            var ledPins=(channel==Channel.A) ? CHA_LED_PINS : CHB_LED_PINS;
            var pins = new Dictionary<PCA9698.Pin, bool>
            {
                { ledPins[0], !(enabled && position == Position.S1) },  // S1
                { ledPins[1], !(enabled && position == Position.S2) },
                { ledPins[2], !(enabled && position == Position.S3) },
                { ledPins[3], !(enabled && position == Position.S4) },  // S4
            };
            // All four LED pins of the channel are written in one TogglePins call.
            _40BitChip.TogglePins(pins);
        }
    }
}
