/*
 * Controls a USB link card with two ports. The base class's HD3SS6126 switch routes the data lines
 * to USB0 (AtoB) or USB1 (AtoC), expander pins choose each port's VBUS source, and each port has
 * its own INA228 that measures bus and shunt voltage. Public methods acquire the module and enter
 * the card path before they reach any chip; the Internal and Pins helpers assume this has already
 * been done. Raw INA228 readings are scaled to volts and then passed through calibration entries,
 * which come from the item data at construction or fall back to a default entry. A per-port
 * software averaging setting decides between a single read and a continuous read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.HD3SS6126;
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards
{
    public class ADQ_MCS_7102usb_Link : ADQ_MCS_7102Base
    {
        /// <summary>
        /// OFF is reported whenever the switch's high-speed output is disabled, whatever channel is
        /// selected.
        /// </summary>
        public enum SwitchPosition { TO_USB0, TO_USB1, OFF }
        public enum Port { USB0, USB1 }
        public enum VBusPowerMode { OFF, EXTERNAL, INTERNAL }

        /// <summary>
        /// USB0 is measured by the INA228 at 0x41 and USB1 by the one at 0x40.
        /// </summary>
        private const byte INA228_USB0_ADDR = (byte) 0x41;
        private const byte INA228_USB1_ADDR = (byte) 0x40;

        /// <summary>
        /// Port B pins belong to USB0 and port C pins to USB1 (see GetPowerPins). Each port has one
        /// pin for EXTERNAL mode and one for INTERNAL mode.
        /// </summary>
        const PCA9698.Pin REL_VBUS_PORT_C = PCA9698.Pin.IO0_0;
        const PCA9698.Pin REL_VBUS_PORT_B = PCA9698.Pin.IO0_1;
        const PCA9698.Pin LED_PIN = PCA9698.Pin.IO0_2;
        const PCA9698.Pin REL_VBUS_PORT_C_INT_5V_INT = PCA9698.Pin.IO0_3;
        const PCA9698.Pin REL_VBUS_PORT_B_INT_5V_INT = PCA9698.Pin.IO0_4;

        private const double SHUNT_RESISTOR_VALUE = 0.008;
        /// <summary>
        /// Filled once in the constructor and keyed by CalibrationID; a missing key falls back to a
        /// default in GetCalibrationData.
        /// </summary>
        Dictionary<GlobalEnums.CalibrationId, INA228Calibration.INA228CalibrationData> _calibrationData = new Dictionary<GlobalEnums.CalibrationId, INA228Calibration.INA228CalibrationData>();
        /// <summary>
        /// Software averaging per port, kept only in memory and starting at SWA1 for both ports.
        /// ReadINABusVoltage and ReadINAShuntVoltage use it to choose the read method.
        /// </summary>
        Dictionary<Port, GlobalEnums.INASoftwareAveragingMode> _swa = new Dictionary<Port, GlobalEnums.INASoftwareAveragingMode>()
        {
            { Port.USB0, GlobalEnums.INASoftwareAveragingMode.SWA1 },
            { Port.USB1, GlobalEnums.INASoftwareAveragingMode.SWA1 }
        };

        private readonly Dictionary<Port, INA228> _inas = new Dictionary<Port, INA228>();

        public ADQ_MCS_7102usb_Link(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data) :
            base(i2CModule, i2CPath, i2CAddressMuxer, data)
        {
            _inas.Add(Port.USB0, new INA228(i2CModule, INA228_USB0_ADDR));
            _inas.Add(Port.USB1, new INA228(i2CModule, INA228_USB1_ADDR));
            foreach (ItemHeader itemHeader in data)
            {
                // Only INA228Calibration items are kept. Two items with the same CalibrationID
                // make Dictionary.Add throw, which fails construction.
                if (!(itemHeader is INA228Calibration ina228Node))
                {
                    continue;
                }
                var calData = ina228Node.Data;
                _calibrationData.Add(calData.CalibrationID, calData);
            }
        }

        /// <summary>
        /// Sets the switch position to port USB0, USB1 or off.
        /// </summary>
        /// <param name="position">The value of the new SwitchPosition.</param>
        public void SetSwitchPosition(SwitchPosition position)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // If the position is unchanged, nothing is written, not even the LED pin.
                SwitchPosition oldPosition = GetSwitchPositionInternal();
                if (oldPosition != position)
                {
                    // The high-speed output is disabled before any power or channel change. The
                    // OFF branch never calls SetPosition, so the output stays disabled and is read
                    // back as OFF.
                    _switcher.SetHSOutputDisable();
                    switch (position)
                    {
                        case SwitchPosition.OFF:
                            SetPowerModePins(Port.USB0, VBusPowerMode.OFF);
                            SetPowerModePins(Port.USB1, VBusPowerMode.OFF);
                            break;
                        case SwitchPosition.TO_USB0:
                            // Moving from USB1 to USB0 turns off USB1's VBUS, but this overload
                            // leaves USB0's power mode unchanged; the two-argument overload sets
                            // it.
                            if (oldPosition == SwitchPosition.TO_USB1)
                            {
                                SetPowerModePins(Port.USB1, VBusPowerMode.OFF);
                            }
                            _switcher.SetPosition(HD3SS6126_40BitChip.Position.AtoB);
                            break;
                        case SwitchPosition.TO_USB1:
                            if (oldPosition == SwitchPosition.TO_USB0)
                            {
                                SetPowerModePins(Port.USB0, VBusPowerMode.OFF);
                            }
                            _switcher.SetPosition(HD3SS6126_40BitChip.Position.AtoC);
                            break;
                        default:
                            throw new ArgumentException("Invalid Position Enum: " + position.ToString());
                    }
                    OnSwitchPositionChanged(position);
                }
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Sets the switch position to port USB0, USB1 or off while also setting the power mode for the port if not off.
        /// </summary>
        /// <param name="position">The value of the new SwitchPosition.</param>
        /// <param name="powerMode">The power mode for the selected port.</param>
        public void SetSwitchPosition(SwitchPosition position, VBusPowerMode powerMode)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                SwitchPosition oldPosition = GetSwitchPositionInternal();
                // Example: current position TO_USB0, request TO_USB1 with INTERNAL. The output is
                // disabled, USB0 VBUS is turned off, USB1 is set to internal, the switch moves to
                // AtoC and the LED pin is set.
                if (oldPosition != position)
                {
                    _switcher.SetHSOutputDisable();
                    switch (position)
                    {
                        case SwitchPosition.OFF:
                            SetPowerModePins(Port.USB0, VBusPowerMode.OFF);
                            SetPowerModePins(Port.USB1, VBusPowerMode.OFF);
                            break;
                        case SwitchPosition.TO_USB0:
                            if (oldPosition == SwitchPosition.TO_USB1)
                            {
                                SetPowerModePins(Port.USB1, VBusPowerMode.OFF);
                            }
                            // The new port's power mode is applied before its channel is selected.
                            SetPowerModePins(Port.USB0, powerMode);
                            _switcher.SetPosition(HD3SS6126_40BitChip.Position.AtoB);
                            break;
                        case SwitchPosition.TO_USB1:
                            if (oldPosition == SwitchPosition.TO_USB0)
                            {
                                SetPowerModePins(Port.USB0, VBusPowerMode.OFF);
                            }
                            SetPowerModePins(Port.USB1, powerMode);
                            _switcher.SetPosition(HD3SS6126_40BitChip.Position.AtoC);
                            break;
                        default:
                            throw new ArgumentException("Invalid Position Enum: " + position.ToString());
                    }
                    OnSwitchPositionChanged(position);

                }
                else //if no change in selected port, just change the power modes
                {
                    // If the position is unchanged, only that port's power mode is written. For
                    // OFF no case matches, so powerMode is ignored and nothing is written.
                    switch (position)
                    {
                        case SwitchPosition.TO_USB0:
                            SetPowerModePins(Port.USB0, powerMode);
                            break;
                        case SwitchPosition.TO_USB1:
                            SetPowerModePins(Port.USB1, powerMode);
                            break;
                    }
                }
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        private void OnSwitchPositionChanged(SwitchPosition channel)
        {
            // True only for TO_USB1; TO_USB0 and OFF clear the pin.
            _40BitChip.TogglePin(LED_PIN, channel == SwitchPosition.TO_USB1);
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

        protected SwitchPosition GetSwitchPositionInternal()
        {
            // A disabled output takes priority, so OFF is returned without reading the channel;
            // any channel other than AtoB or AtoC throws.
            if (_switcher.GetHSOutputDisabled())
            {
                return SwitchPosition.OFF;
            }
            else
            {
                HD3SS6126_40BitChip.Position getPosition = _switcher.GetPosition();
                switch (getPosition)
                {
                    case HD3SS6126_40BitChip.Position.AtoB:
                        return SwitchPosition.TO_USB0;
                    case HD3SS6126_40BitChip.Position.AtoC:
                        return SwitchPosition.TO_USB1;
                    default:
                        throw new Exception("HD3SS6126 returned an invalid channel.");
                }
            }
        }

        /// <summary>
        /// Sets the power mode of a port.
        /// </summary>
        /// <param name="port">The port to set power to.</param>
        /// <param name="mode">The new power mode for the set port.</param>
        public void SetPowerMode(Port port, VBusPowerMode mode)
        {
            // Values outside the enum, such as a cast integer, are rejected before any bus access.
            switch (port)
            {
                case Port.USB0:
                case Port.USB1:
                    SetPowerModeAcquireI2C(port, mode);
                    break;
                default:
                    throw new ArgumentException(string.Format("Port {0} is not supported.", port), nameof(port));
            }
        }

        /// <summary>
        /// Sets the power mode of all available ports.
        /// </summary>
        /// <param name="portBMode">The new power mode for port B.</param>
        /// <param name="portCMode">The new power mode for port C.</param>
        public void SetPowerMode(VBusPowerMode portBMode, VBusPowerMode portCMode)
        {
            // Port B is USB0 and port C is USB1. Both are written under one acquire and enter, and
            // the data switch is not touched.
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                SetPowerModePins(Port.USB0, portBMode);
                SetPowerModePins(Port.USB1, portCMode);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the power mode of all ports
        /// </summary>
        /// <param name="portBMode">The power mode for port B.</param>
        /// <param name="portCMode">The power mode for port C.</param>
        public void GetPowerMode(out VBusPowerMode portBMode, out VBusPowerMode portCMode)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                portBMode = GetPowerModeInternal(Port.USB0);
                portCMode = GetPowerModeInternal(Port.USB1);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Gets the power mode of the specified port.
        /// </summary>
        /// <param name="port">The Port to get the power mode from.</param>
        public VBusPowerMode GetPowerMode(Port port)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                VBusPowerMode mode = GetPowerModeInternal(port);
                I2CPath.Leave();
                return mode;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        private void SetPowerModeAcquireI2C(Port port, VBusPowerMode mode)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                SetPowerModePins(port, mode);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// The caller must be inside the path. EXTERNAL clears the internal pin before setting the
        /// USB pin, while INTERNAL sets the internal pin before clearing the USB pin. A mode
        /// outside the enum writes nothing.
        /// </summary>
        private void SetPowerModePins(Port port, VBusPowerMode mode)
        {
            GetPowerPins(port, out PCA9698.Pin pinVBusUSB, out PCA9698.Pin pinVBusINT);
            switch (mode)
            {
                case VBusPowerMode.OFF:
                    // Both pins are passed in one call, combined with a bitwise OR.
                    _40BitChip.TogglePin(pinVBusUSB | pinVBusINT, false);
                    break;
                case VBusPowerMode.EXTERNAL:
                    _40BitChip.TogglePin(pinVBusINT, false);
                    _40BitChip.TogglePin(pinVBusUSB, true);
                    break;
                case VBusPowerMode.INTERNAL:
                    _40BitChip.TogglePin(pinVBusINT, true);
                    _40BitChip.TogglePin(pinVBusUSB, false);
                    break;
            }
        }

        /// <summary>
        /// The internal pin wins: if both pins read true the result is INTERNAL, the USB pin alone
        /// gives EXTERNAL, and neither gives OFF.
        /// </summary>
        private VBusPowerMode GetPowerModeInternal(Port port)
        {
            GetPowerPins(port, out PCA9698.Pin pinVBusUSB, out PCA9698.Pin pinVBusINT);
            bool usb = _40BitChip.GetPinToggled(pinVBusUSB);
            bool intValue = _40BitChip.GetPinToggled(pinVBusINT);
            if (intValue)
                return VBusPowerMode.INTERNAL;
            else
                return usb ? VBusPowerMode.EXTERNAL : VBusPowerMode.OFF;
        }

        private void GetPowerPins(Port port, out PCA9698.Pin pinVBusUSB, out PCA9698.Pin pinVBusINT)
        {
            switch (port)
            {
                case Port.USB0:
                    pinVBusUSB = REL_VBUS_PORT_B;
                    pinVBusINT = REL_VBUS_PORT_B_INT_5V_INT;
                    break;
                case Port.USB1:
                    pinVBusUSB = REL_VBUS_PORT_C;
                    pinVBusINT = REL_VBUS_PORT_C_INT_5V_INT;
                    break;
                default:
                    throw new ArgumentException("Can not set power of port " + port.ToString(), nameof(port));
            }
        }

        /// <summary>
        /// Reads the voltage and calibrates it using default or custom calibration
        /// </summary>
        /// <param name="port">The port to read the voltage from</param>
        /// <param name="profile">The calibration profile to use</param>
        public double GetVoltage(Port port, GlobalEnums.CalibrationId profile = GlobalEnums.CalibrationId.FACTORY)
        {
            // ReadINABusVoltage does its own acquire and path entry; this method does no other bus
            // handling.
            double measuredVoltage = ReadINABusVoltage(port);
            // Example: a register reading of 25600 gives 25600 × 0.0001953125 = 5.0 V before
            // calibration.
            double adcValueInVolt = measuredVoltage * 0.0001953125; //195.3125µV LSB
            // A profile with no stored entry falls back to the default entry without any error.
            GetCalibrationData(out var calData, profile);
            return calData.BusCalibration.Calculate(adcValueInVolt);
        }

        /// <summary>
        /// Reads the current of a port considering range to use.
        /// </summary>
        /// <param name="port">The port to read the current from</param>
        /// <param name="range">The voltage range to measure</param>
        /// <param name="profile">The calibration profile to use</param>
        public double GetCurrent(Port port, GlobalEnums.INA228DiffRange range, GlobalEnums.CalibrationId profile = GlobalEnums.CalibrationId.FACTORY)
        {
            // The shunt read also switches the INA228 ADC range to match range, so every call can
            // change the hardware range.
            double shuntVoltage = ReadINAShuntVoltage(port, range);
            GetCalibrationData(out var calData, profile);
            double adcValue;
            ADQ_Calibration_MXT calibration;
            // Example: a reading of 1000 gives 0.0390625 in HIGH and 0.009765625 in LOW. The
            // factor of 4 between the two scales matches 20.48 / 5.12 in GetRangeValue.
            if (range == GlobalEnums.INA228DiffRange.HIGH)
            {
                adcValue = shuntVoltage * 0.0000390625; //39.1µV LSB
                calibration = calData.ShuntRangeHighCalibration;
            }
            else
            {
                adcValue = shuntVoltage * 0.000009765625; //9.76µV LSB
                calibration = calData.ShuntRangeLowCalibration;
            }
            return calibration.Calculate(adcValue);
        }

        public void GetINAConfiguration(Port port, out GlobalEnums.INAAveragingMode averagingMode,
            out GlobalEnums.INA228ConversionTime shuntConversionTime, out GlobalEnums.INA228ConversionTime busConversionTime,
            out GlobalEnums.INASoftwareAveragingMode softwareAveragingMode)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                _inas[port].GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);
                // The software averaging value comes from memory, not from the chip.
                softwareAveragingMode = _swa[port];
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetINAConfiguration(Port port, GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA228ConversionTime shuntConversionTime, GlobalEnums.INA228ConversionTime busConversionTime, GlobalEnums.INASoftwareAveragingMode softwareAveragingMode = GlobalEnums.INASoftwareAveragingMode.SWA1)
        {
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                _inas[port].SetConfig(averagingMode, shuntConversionTime, busConversionTime);
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
            // This is stored only after the hardware write has succeeded; if SetConfig throws, the
            // exception propagates and the old software averaging stays.
            _swa[port] = softwareAveragingMode;
        }

        /// <summary>
        /// This is a plain lookup with no bus access; any range other than LOW or HIGH throws.
        /// </summary>
        public double GetRangeValue(GlobalEnums.INA228DiffRange range)
        {
            switch (range)
            {
                case GlobalEnums.INA228DiffRange.LOW:
                    return 5.12;
                case GlobalEnums.INA228DiffRange.HIGH:
                    return 20.48;
                default:
                    throw new ArgumentException("Invalid DiffRange", nameof(range));
            }
        }

        private double ReadINABusVoltage(Port port)
        {
            // The enum value is cast to uint. A value of 1 means one register read, and any other
            // value is passed to the continuous read.
            uint swaOptional = (uint)_swa[port];
            double measured = 0;
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                if (swaOptional == 1)
                {
                    _inas[port].GetBusVoltageRegister(out int signed);
                    measured = signed;
                }
                else
                {
                    _inas[port].GetBusVoltageRegisterContinuous(out measured, swaOptional);
                }
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
            return measured;
        }

        private double ReadINAShuntVoltage(Port port, GlobalEnums.INA228DiffRange range)
        {
            uint swaOptional = (uint)_swa[port];
            double measured = 0;
            try
            {
                i2CModule.Acquire();
                I2CPath.Enter();
                // HIGH selects ADC range zero and LOW selects range one; any other range leaves
                // the INA228 range as it was.
                if (range == GlobalEnums.INA228DiffRange.HIGH)
                    _inas[port].SetADCRangeZero();
                else if (range == GlobalEnums.INA228DiffRange.LOW)
                    _inas[port].SetADCRangeOne();
                if (swaOptional == 1)
                {
                    _inas[port].GetShuntVoltageRegister(out int signed);
                    measured = signed;
                }
                else
                {
                    _inas[port].GetShuntVoltageRegisterContinuous(out measured, swaOptional);
                }
                I2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
            return measured;
        }

        /// <summary>
        /// Returns default(DateTime) when no FACTORY calibration entry exists.
        /// </summary>
        public override void GetFactoryCalibrationDate(out DateTime date)
        {
            if (!_calibrationData.TryGetValue(GlobalEnums.CalibrationId.FACTORY, out var factoryData))
            {
                date = default;
                return;
            }
            date = factoryData.Date;
        }

        private void GetCalibrationData(out INA228Calibration.INA228CalibrationData calData, 
            GlobalEnums.CalibrationId calibrationId = GlobalEnums.CalibrationId.FACTORY)
        {
            // Starts from a default entry tagged NONE, so callers always receive data even when
            // the requested id is missing.
            calData = INA228Calibration.INA228CalibrationData.Default(0, GlobalEnums.CalibrationId.NONE);
            if (_calibrationData.TryGetValue(calibrationId, out var storedData))
            {
                calData = storedData;
            }
        }
    }
}
