/*
 * Shared base for the two link cards: it builds the card's I2C path, creates an EEPROM on that
 * path, a PCA9698 expander and an HD3SS6126 switch driven through two expander pins, then sets the
 * expander's outputs. Derived cards reuse the protected expander and switcher. They follow the
 * pattern of the link-out methods here: acquire the module, enter the path, touch the chip, then
 * leave and release in reverse order.
 */
using System.Collections.Generic;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.HD3SS6126;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards
{
    public abstract class ADQ_MCS_7102Base : I2CDevice
    {
        const byte PCA9698_ADDR = (byte)0x27;

        const PCA9698.Pin ENABLE_LINK_OUT_PIN = PCA9698.Pin.IO2_0;
        private protected const PCA9698.Pin HS_OE_PIN = PCA9698.Pin.IO1_0;
        private protected const PCA9698.Pin SEL_PIN = PCA9698.Pin.IO1_1;

        private protected readonly Eeprom _eeprom;
        private protected readonly PCA9698 _40BitChip;
        private protected readonly HD3SS6126_40BitChip _switcher;

        /// <summary>
        /// i2CPath is the path to the parent muxer and may be null, in which case an empty path on
        /// the same module is used.
        /// </summary>
        public ADQ_MCS_7102Base(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
        {
            this.data = data;
            FactorySignature = ItemDataUtility.GetFactorySignature(data);
            this.i2CModule = i2CModule;
            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }
            // The card path is the parent path followed by the muxer step, e.g. parent [A] gives
            // [A, muxer(1,0)]. Only the EEPROM receives it; the expander is only used inside
            // I2CPath.Enter/Leave.
            I2CPath path = new I2CPath(this.i2CModule);
            path.InsertLast(i2CAddressMuxer, 1, 0);
            path.InsertFront(i2CPath);
            I2CPath = path;
            _eeprom = new Eeprom(this.i2CModule, (byte)0x50, path);
            _40BitChip = new PCA9698(i2CModule, PCA9698_ADDR);
            _switcher = new HD3SS6126_40BitChip(_40BitChip, HS_OE_PIN, SEL_PIN);
            I2CPath.Enter();
            Set40BitChipConfig();
            I2CPath.Leave();
        }

        private void Set40BitChipConfig()
        {
            // Only the second of the five output-config values is used, to tell whether the
            // expander still has its pins as inputs.
            _40BitChip.GetOutConfig(out _, out PCA9698.OutConfig linkOutConfig, out _, out _, out _);
            // When still inputs, the startup levels are written first (link out on, HS_OE true,
            // SEL false), so they are in place once SetOutConfig turns the banks into outputs; if
            // already outputs, the existing levels are kept.
            if (linkOutConfig == PCA9698.OutConfig.Input)
            {
                Dictionary<PCA9698.Pin, bool> activityToggles = new Dictionary<PCA9698.Pin, bool>()
                {
                    { ENABLE_LINK_OUT_PIN, true },
                    { HS_OE_PIN, true },
                    { SEL_PIN, false }
                };
                _40BitChip.TogglePins(activityToggles);
            }
            _40BitChip.SetOutConfig(
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output,
                PCA9698.OutConfig.Output);
            _40BitChip.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Sink,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source);
        }

        public void SetLinkOutEnabled(bool enabled)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // Nested finally blocks: Leave runs even if the pin write throws, and Release runs
                // even if Enter throws.
                try
                {
                    _40BitChip.TogglePin(ENABLE_LINK_OUT_PIN, enabled);
                }
                finally
                {
                    I2CPath.Leave();
                }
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
                try
                {
                    bool enabled = _40BitChip.GetPinToggled(ENABLE_LINK_OUT_PIN);
                    return enabled;
                }
                finally
                {
                    I2CPath.Leave();
                }
            }
            finally
            {
                i2CModule.Release();
            }
        }
    }
}
