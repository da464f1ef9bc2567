/*
 * Drives a two-way link card: the base class's HD3SS6126 switch routes the link to one of two
 * sinks, and an expander pin follows the choice. Each public method acquires the module and enters
 * the card path before touching the chips, then leaves the path and releases the module.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.HD3SS6126;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards
{
    public class ADQ_MCS_7102hmtd_Link : ADQ_MCS_7102Base
    {
        /// <summary>
        /// TO_SINK0 maps to switch position AtoB and TO_SINK1 to AtoC; this card has no off state.
        /// </summary>
        public enum SwitchPosition { TO_SINK0, TO_SINK1 };
        const PCA9698.Pin LED_PIN = PCA9698.Pin.IO0_0;

        public ADQ_MCS_7102hmtd_Link(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data) :
            base(i2CModule, i2CPath, i2CAddressMuxer, data)
        {
        }

        public void SetSwitchPosition(SwitchPosition position)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // The LED pin is set from the requested position before the switch moves, and it
                // is written on every call, even when the position is unchanged.
                OnSwitchPositionChanged(position);
                switch (position)
                {
                    case SwitchPosition.TO_SINK0:
                        _switcher.SetPosition(HD3SS6126_40BitChip.Position.AtoB);
                        break;
                    case SwitchPosition.TO_SINK1:
                        _switcher.SetPosition(HD3SS6126_40BitChip.Position.AtoC);
                        break;
                    default:
                        throw new ArgumentException("Invalid Position Enum: " + position.ToString());
                }
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public SwitchPosition GetSwitchPosition()
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                SwitchPosition state = GetSwitchPositionInternal();
                I2CPath.Leave();
                return state;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// The caller must already hold the module and be inside the path; any switch position
        /// other than AtoB or AtoC throws.
        /// </summary>
        protected SwitchPosition GetSwitchPositionInternal()
        {
            HD3SS6126_40BitChip.Position getPosition = _switcher.GetPosition();
            SwitchPosition switchPosition;
            switch (getPosition)
            {
                case HD3SS6126_40BitChip.Position.AtoB:
                    switchPosition = SwitchPosition.TO_SINK0;
                    break;
                case HD3SS6126_40BitChip.Position.AtoC:
                    switchPosition = SwitchPosition.TO_SINK1;
                    break;
                default:
                    throw new Exception("HD3SS6126 returned an invalid channel.");
            }
            return switchPosition;
        }

        private void OnSwitchPositionChanged(SwitchPosition channel)
        {
            // The pin is true only for TO_SINK1, so TO_SINK0 clears it.
            _40BitChip.TogglePin(LED_PIN, (channel == SwitchPosition.TO_SINK1));
        }
    }
}
