/*
 * Drives one board's digital I/O through a single PCA9698 expander reached over an I2CPath. The
 * constructor sets the port directions and, when needed, turns the link output on. The public
 * methods then set or read the two-pin DI filter selection, the link-out enable, the two
 * active-low error inputs, and the DO and DI ports, which are read and written with their bit
 * order reversed. Every public method follows the same sequence: acquire the I2C module, enter the
 * path, access the chip, leave the path, and release the module in a finally block. The
 * constructor enters and leaves the path without acquiring the module.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using static PELRERIO.Circuits.Chips.PCA9698.PCA9698;
using PELRERIO.Circuits.Chips.TMUX7209;
using static PELRERIO.Circuits.Chips.TMUX7209.TMUX7209_PCA9698;

namespace PELRERIO.Cards
{
    using static Pin;

    public class ADQ_MCS_1301_Link : I2CDevice
    {
        #region Enums
        /// <summary>
        /// Each value stands for one pair of DS0/DS1 levels. SetDIFilterTime writes the pair and
        /// GetDIFilterTime decodes it back, so the table in both methods must stay in step.
        /// </summary>
        public enum DIFilterTime: int//{0,1,2,3}:int
        {
            MIKRO_SEC_10=0,MILLI_SEC_1=1,MILLI_SEC_3_2=2,MILLI_SEC_10=3
        }
        /// <summary>
        /// P0 is the least significant bit. ToggleDO maps P0 to IO3_7 and P7 to IO3_0, which is the
        /// reverse of the port's own pin order.
        /// </summary>
        [Flags]
        public enum DigitalPin:byte
        {
            NONE=0, P0=1, P1=2,P2=4,P3=8,P4=16,P5=32,P6=64,P7=128,ALL=255
        }
        #endregion

        #region Variables
        private const byte ADDR_40BIT_CHIP = (byte)0x27;
        private const PCA9698.Pin ENABLE_LINK_OUT_PIN = PCA9698.Pin.IO1_5;
        /// <summary>
        /// DS0 and DS1 together choose the filter time. Neither pin has a meaning on its own.
        /// </summary>
        private const PCA9698.Pin DI_DS0_PIN = PCA9698.Pin.IO1_6;//0
        private const PCA9698.Pin DI_DS1_PIN = PCA9698.Pin.IO1_7;//1
        /// <summary>
        /// The error inputs read low when an error is present, so the Is*Error methods invert what
        /// they read.
        /// </summary>
        private const PCA9698.Pin DI_ERROR_PIN = PCA9698.Pin.IO2_6;
        private const PCA9698.Pin DO_ERROR_PIN = PCA9698.Pin.IO2_7;

        /// <summary>
        /// Port three carries the DO lines and port four the DI lines. This matches the Output and
        /// Input directions that Set40BitChipConfig gives ports 3 and 4.
        /// </summary>
        private const PCA9698.Port DO_PORT = PCA9698.Port.Three;
        private const PCA9698.Port DI_PORT = PCA9698.Port.Four;
        #endregion

        private readonly PCA9698 _40BitChip;

        /// <summary>
        /// If eepromPath is null, a new I2CPath on the same module is used. SetupADQLinkPin runs
        /// before Set40BitChipConfig, so the link-out level is written while port 1 still reads as
        /// input, before that port is switched to output.
        /// </summary>
        public ADQ_MCS_1301_Link(
            II2CModule i2cModule,
            Constants.Structures.FactorySignature signature,
            I2CPath muxPath,
            byte muxAddress,
            I2CPath eepromPath,
            List<Constants.Structures.ItemHeader> eepromData)
        {
            i2CModule = i2cModule;
            FactorySignature = signature.Signature;
            I2CPath = eepromPath ?? new I2CPath(i2CModule);
            data = eepromData;
            _40BitChip = new PCA9698(i2cModule, ADDR_40BIT_CHIP);

            I2CPath.Enter();
            SetupADQLinkPin();
            Set40BitChipConfig();
            I2CPath.Leave();
        }
        /// <summary>
        /// Ports 1 and 3 become Source outputs: port 1 carries the link-out and DS pins, and port 3
        /// carries the DO lines. Ports 0, 2 and 4 stay inputs, and port 2 holds the error pins.
        /// </summary>
        private void Set40BitChipConfig()
        {
            _40BitChip.SetOutConfig(
                OutConfig.Input,//0
                OutConfig.Output,//1
                OutConfig.Input,//2
                OutConfig.Output,//3
                OutConfig.Input//4
                );
            _40BitChip.SetOutStructureConfig(
                OutStructureConfig.DoNothing,//0
                OutStructureConfig.Source,//1
                OutStructureConfig.DoNothing,//2
                OutStructureConfig.Source,//3
                OutStructureConfig.DoNothing//4
            );
        }

        /// <summary>
        /// Builds the levels for both DS pins and writes them in one TogglePins call. For example,
        /// MILLI_SEC_1 gives DS0 false and DS1 true. A cast value outside 0..3 throws before any
        /// bus access.
        /// </summary>
        public void SetDIFilterTime(DIFilterTime filterTime)
        {
            Dictionary < Pin, bool > pinDict = new Dictionary<Pin, bool>();
            switch (filterTime)
            {
                case DIFilterTime.MIKRO_SEC_10:
                    pinDict.Add(DI_DS0_PIN, true);
                    pinDict.Add(DI_DS1_PIN, true);
                    break;
                case DIFilterTime.MILLI_SEC_1:
                    pinDict.Add(DI_DS0_PIN, false);
                    pinDict.Add(DI_DS1_PIN, true);
                    break;
                case DIFilterTime.MILLI_SEC_3_2:
                    pinDict.Add(DI_DS0_PIN, true);
                    pinDict.Add(DI_DS1_PIN, false);
                    break;
                case DIFilterTime.MILLI_SEC_10:
                    pinDict.Add(DI_DS0_PIN, false);
                    pinDict.Add(DI_DS1_PIN, false);
                    break;
                default:
                    throw new ArgumentException("Invalid Enum Value " + filterTime.ToString());
            }

            // Release sits in finally so the module is freed even if the chip access throws.
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    _40BitChip.TogglePins(pinDict);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public DIFilterTime GetDIFilterTime()
        {
            bool DS0;
            bool DS1;

            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // Both DS pins are read in one call and then looked up by pin.
                Dictionary<Pin, bool> output = _40BitChip.GetPinsToggled(DI_DS0_PIN, DI_DS1_PIN);
                DS0 = output[DI_DS0_PIN];
                DS1 = output[DI_DS1_PIN];
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
            // This reverses the table in SetDIFilterTime. DS0 false with DS1 false falls through
            // to MILLI_SEC_10.
            if (DS0 && DS1) return DIFilterTime.MIKRO_SEC_10;
            if (!DS0 && DS1) return DIFilterTime.MILLI_SEC_1;
            if (DS0 && !DS1) return DIFilterTime.MILLI_SEC_3_2;
            return DIFilterTime.MILLI_SEC_10;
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
                    bool enabled = _40BitChip.GetPinToggled(ENABLE_LINK_OUT_PIN);
                I2CPath.Leave();
                return enabled;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Only port 1's direction is checked, because ENABLE_LINK_OUT_PIN is on that port. If port
        /// 1 is already an output, the existing link state is left as it is.
        /// </summary>
        private void SetupADQLinkPin()
        {
            _40BitChip.GetOutConfig(
                out _,
                out OutConfig bit1,
                out _,
                out _,
                out _);
            if (bit1 == OutConfig.Input)//0=output, 1=input
            {
                SetLinkOutInternal(true);
            }
        }

        private void SetLinkOutInternal(bool enabled)
        {
            _40BitChip.TogglePin(ENABLE_LINK_OUT_PIN, enabled);
        }

        public void IsDIDOError(out bool diError,out bool doError)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                    var pinDict = _40BitChip.GetPinsToggled(DI_ERROR_PIN, DO_ERROR_PIN);
                    // The values are inverted because a low pin means an error. For example,
                    // DI_ERROR_PIN reading false gives diError true.
                    diError=!pinDict[DI_ERROR_PIN];
                    doError=!pinDict[DO_ERROR_PIN];
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public bool IsDIError()
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                var error = !_40BitChip.GetPinToggled(DI_ERROR_PIN);
                I2CPath.Leave();
                return error;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public bool IsDOError()
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                var error = !_40BitChip.GetPinToggled(DO_ERROR_PIN);
                I2CPath.Leave();
                return error;
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Collects every requested flag into one PCA9698 pin mask and toggles them all with a
        /// single call. For example, P0|P2 (value 5) becomes IO3_7|IO3_5. NONE produces Pin.NONE.
        /// </summary>
        public void ToggleDO(DigitalPin pins,bool toggleOn)
        {
            PCA9698.Pin doPins=PCA9698.Pin.NONE;
            if (pins.HasFlag(DigitalPin.P0)) doPins |= PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_7;
            if (pins.HasFlag(DigitalPin.P1)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_6;
            if (pins.HasFlag(DigitalPin.P2)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_5;
            if (pins.HasFlag(DigitalPin.P3)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_4;
            if (pins.HasFlag(DigitalPin.P4)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_3;
            if (pins.HasFlag(DigitalPin.P5)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_2;
            if (pins.HasFlag(DigitalPin.P6)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_1;
            if (pins.HasFlag(DigitalPin.P7)) doPins |=PELRERIO.Circuits.Chips.PCA9698.PCA9698.Pin.IO3_0;
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                _40BitChip.TogglePin(doPins,toggleOn);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the currently toggled DO outputs that are sent to the external module. 1=High, 0=Low
        /// </summary>
        /// <returns>DigitalPin value composed of flags.</returns>

        public DigitalPin GetToggledDO()//Returns the flags that are toggled on the do
        {
            // ReadDO has already reversed the port byte, so the cast lines up with the DigitalPin
            // flags.
            return (DigitalPin)ReadDO();
        }
        /// <summary>
        /// Reads port four, the DI inputs, and returns its bits as DigitalPin flags.
        /// </summary>
        public DigitalPin GetToggledDI()
        {
            return (DigitalPin)ReadDI();
        }


        public void WriteDO(DigitalPin value)
        {
            WriteDO((byte)value);
        }
        /// <summary>
        /// Writes all eight lines of port three at once, unlike ToggleDO, which changes only the
        /// pins it names.
        /// </summary>
        public void WriteDO(byte value)
        {
            Set40BitPortReversed(PCA9698.Port.Three, value);
        }

        public byte ReadDO()
        {
            return Get40BitPortReversed(PCA9698.Port.Three);
        }

        public byte ReadDI()
        {
            return Get40BitPortReversed(PCA9698.Port.Four);
        }
        /// <summary>
        /// The value passes through BitOperations.Reverse before it is written, so the byte's bit
        /// order lines up with DigitalPin, where P0 is on IO3_7.
        /// </summary>
        private void Set40BitPortReversed(PCA9698.Port port,byte value)
        {

            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                _40BitChip.SetPort(port, BitOperations.Reverse(value));
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// The whole port is read into value and reversed the same way as Set40BitPortReversed, so
        /// a read after a write gives back the same DigitalPin bits.
        /// </summary>
        private byte Get40BitPortReversed(PCA9698.Port port)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                _40BitChip.GetPort(port, out byte value);
                I2CPath.Leave();
                return BitOperations.Reverse(value);
            }
            finally
            {
                i2CModule.Release();
            }
        }
    }
}
