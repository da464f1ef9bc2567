/*
 * Measures and switches one board through a shared chip bus, with two modules built on CdiModule:
 * CdiINA reads the power-monitor chips and drives the supply relay and current range, and
 * CdiRelaysAndDigitalPorts drives eight relays and the digital ports. Both modules share one
 * PCA9698 expander and split its five ports. CdiINA configures only the third and fourth positions
 * (Port.Two and Port.Three). The relay module configures the first, second and fifth (input,
 * Port.One and Port.Four). Most public methods wrap their chip access in EnterCDI and LeaveCDI,
 * which hand off to the shared I2CPath.
 */
using System;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.ADQ_CDI_Rev2_Components
{
    /// <summary>
    /// Holds four monitor chips at fixed bus addresses, of one kind chosen at construction. The
    /// fields for the other kind stay null, so the unprefixed and INA226 methods use the INA226 set
    /// and the INA228 methods use the INA228 set.
    /// </summary>
    internal class CdiINA : CdiModule
    {
        private II2CModule i2CModule;
        private PCA9698 pCA9698;
        /// <summary>
        /// Readonly, so the chip kind chosen in the constructor stays fixed for the object's
        /// lifetime.
        /// </summary>
        private readonly bool isINA228;

        private INA226 ina_Power;
        private INA226 ina_U0;
        private INA226 ina_U1;
        private INA226 ina_U2;

        private INA228 ina228_power;
        private INA228 ina228_u0;
        private INA228 ina228_u1;
        private INA228 ina228_u2;

        /// <summary>
        /// Both branches use the same four addresses, 0x40, 0x42, 0x43 and 0x46, so only the chip
        /// type differs. Nothing is written to hardware until SetConfiguration runs.
        /// </summary>
        public CdiINA(II2CModule i2CModule, I2CPath i2CPath, PCA9698 pCA9698, bool isINA228 = false) : base(i2CModule, i2CPath)
        {
            this.pCA9698 = pCA9698;
            this.isINA228 = isINA228;
            this.i2CModule = i2CModule;
            if (isINA228)
            {
                ina228_power = new INA228(i2CModule, 0x40);
                ina228_u0 = new INA228(i2CModule, 0x42);
                ina228_u1 = new INA228(i2CModule, 0x43);
                ina228_u2 = new INA228(i2CModule, 0x46);
            }
            else
            {
                ina_Power = new INA226(i2CModule, 0x40);
                ina_U0 = new INA226(i2CModule, 0x42);
                ina_U1 = new INA226(i2CModule, 0x43);
                ina_U2 = new INA226(i2CModule, 0x46);
            }
        }

        internal override void SetConfiguration()
        {
            // DoNothing leaves the ports that CdiRelaysAndDigitalPorts configures untouched.
            // Port.Two becomes a Source output carrying the relay and range bits, and Port.Three
            // becomes an input whose bit 0 reports the current range.
            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.DoNothing);
            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.Output, PCA9698.OutConfig.Input, PCA9698.OutConfig.DoNothing);

            // Only the power chip is configured here, with no alert function. The three channel
            // chips keep whatever settings they already hold until a Set...Configuration call
            // changes them.
            if (!isINA228)
            {
                ina_Power.SetConfig(INA226.AlertFunction.None, 0);
            }
            else
            {
                ina228_power.SetConfig(INA228.AlertFunction.None, 0);
            }
        }

        public void SetPowerRelay(bool on)
        {
            EnterCDI();

            // Read-modify-write keeps the range bits 5 and 6 on Port.Two intact: 0x10 sets only
            // bit 4 and 0xEF clears only bit 4. For example, 0x20 becomes 0x30 when on is true and
            // stays 0x20 when it is false.
            pCA9698.GetPort(PCA9698.Port.Two, out byte tmp);
            tmp = on ? (byte)(tmp | 0x10) : (byte)(tmp & 0xEF);
            pCA9698.SetPort(PCA9698.Port.Two, tmp);

            LeaveCDI();
        }

        public void GetPowerRelay(out bool on)
        {
            EnterCDI();

            pCA9698.GetPort(PCA9698.Port.Two, out byte tmp);

            // Reflects bit 4 of Port.Two as read back from the expander, the same bit
            // SetPowerRelay writes.
            on = (tmp & 0x10) != 0;

            LeaveCDI();
        }

        [Obsolete("Dont use dont remove, supports only CDI 2.3")]
        public void GetPowerCurrentAndVoltage(out double currentValue, ref ADQ_CDI_BB_Rev2.CurrentRange currentRange, out double voltageValue)
        {
            // The caller supplies currentRange and it is never read from hardware. Acquire and
            // Release sit in try/finally so the bus is released even if a register read throws.
            short shuntValue = 0;
            short busValue = 0;

            try
            {
                i2CModule.Acquire();
                EnterCDI();

                ina_Power.GetBusVoltageRegister(out busValue);
                ina_Power.GetShuntVoltageRegister(out shuntValue);

                LeaveCDI();

                currentValue = 0;

                // Any range other than _8mA takes the second formula. For example, a raw value of
                // 4000 gives 4000*0.00025/1000 = 0.001 for _8mA, and 4000*0.0025/7.99 ≈ 1.2516
                // otherwise.
                if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
                {
                    currentValue = (shuntValue * 0.00025) / 1000;
                }
                else
                {
                    currentValue = (shuntValue * 0.0025) / 7.99;
                }

                // A raw value of 9600 gives 9600*0.00125 = 12.0.
                voltageValue = busValue * 0.00125;
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the range from bit 0 of Port.Three rather than from the caller, then scales with
        /// the same factors as the obsolete method. It makes no EnterCDI or LeaveCDI call itself. A
        /// range other than _8mA or _10A throws NotSupportedException with the parameter name as
        /// its message.
        /// </summary>
        public void GetINA226PowerCurrent(out double current, out ADQ_CDI_BB_Rev2.CurrentRange currentRange)
        {
            short shuntValue;

            GetCurrentRangeDontSetI2CPath(out currentRange);

            ina_Power.GetShuntVoltageRegister(out shuntValue);

            if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
            {
                current = (shuntValue * 0.00025) / 1000;
            }
            else if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._10A)
            {
                current = (shuntValue * 0.0025) / 7.99;
            }
            else
            {
                throw new NotSupportedException(nameof(currentRange));
            }
        }

        public void GetINA226PowerVoltage(out double voltage)
        {
            short busValue;

            // Makes no EnterCDI or LeaveCDI call itself. A raw value of 8000 gives 8000*0.00125 =
            // 10.0.
            ina_Power.GetBusVoltageRegister(out busValue);

            voltage = busValue * 0.00125;
        }

        /// <summary>
        /// When switching from _10A to _8mA, the method first clears bit 5 of Port.Two and waits.
        /// It then raises bit 6 for one Tools.WaitAccurate(200) interval and clears it again. Each
        /// step re-reads the port so other bits survive. Every other transition, including setting
        /// the current range again, skips this pulse and only writes bit 5.
        /// </summary>
        public void SetPowerCurrentRange(ADQ_CDI_BB_Rev2.CurrentRange currentRange)
        {
            EnterCDI();

            GetCurrentRangeDontSetI2CPath(out ADQ_CDI_BB_Rev2.CurrentRange curRange);

            if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA 
                && curRange == ADQ_CDI_BB_Rev2.CurrentRange._10A)
            {
                pCA9698.GetPort(PCA9698.Port.Two, out byte subByte2);
                subByte2 &= 0xDF;
                pCA9698.SetPort(PCA9698.Port.Two, subByte2);
                Tools.WaitAccurate(200);
                pCA9698.GetPort(PCA9698.Port.Two, out byte subByte2_2);
                subByte2_2 |= 0x40;
                pCA9698.SetPort(PCA9698.Port.Two, subByte2_2);
                Tools.WaitAccurate(200);
                pCA9698.GetPort(PCA9698.Port.Two, out byte subByte2_3);
                subByte2_3 &= 0xBF;
                pCA9698.SetPort(PCA9698.Port.Two, subByte2_3);
            }

            pCA9698.GetPort(PCA9698.Port.Three, out byte subByte3);
            pCA9698.GetPort(PCA9698.Port.Two, out byte subByte2_4);
            // Bit 5 ends set for _8mA and cleared for any other range. For example, port 0x10
            // becomes 0x30 for _8mA, and the relay bit 4 is preserved.
            if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
            {
                subByte2_4 |= 0x20;
            }
            else
            {
                subByte2_4 &= 0xDF;
            }
            pCA9698.SetPort(PCA9698.Port.Two, subByte2_4);

            LeaveCDI();
        }

        public void GetPowerCurrentRange(out ADQ_CDI_BB_Rev2.CurrentRange currentRange)
        {
            EnterCDI();
            GetCurrentRangeDontSetI2CPath(out currentRange);

            LeaveCDI();
        }

        /// <summary>
        /// Makes no path handling of its own, and GetPowerRange and SetPowerCurrentRange call it
        /// between EnterCDI and LeaveCDI. Bit 0 of Port.Three decides the range: 0x01 maps to _8mA
        /// and 0xFE maps to _10A.
        /// </summary>
        private void GetCurrentRangeDontSetI2CPath(out ADQ_CDI_BB_Rev2.CurrentRange currentRange)
        {
            pCA9698.GetPort(PCA9698.Port.Three, out byte tmp);

            if ((tmp & 0x01) == 0)
            {
                currentRange = ADQ_CDI_BB_Rev2.CurrentRange._10A;
            }
            else
            {
                currentRange = ADQ_CDI_BB_Rev2.CurrentRange._8mA;
            }
        }

        /// <summary>
        /// Applies only to the INA226 power chip. The INA228 power chip is configured through
        /// SetINA228Configuration with AIChannel.Power.
        /// </summary>
        public void SetPowerConfiguration(GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA226ConversionTime shuntConversionTime, GlobalEnums.INA226ConversionTime busConversionTime)
        {
            EnterCDI();

            ina_Power.SetConfig(averagingMode, shuntConversionTime, busConversionTime);

            LeaveCDI();
        }

        public void GetPowerConfiguration(out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA226ConversionTime shuntConversionTime, out GlobalEnums.INA226ConversionTime busConversionTime)
        {
            EnterCDI();

            ina_Power.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);

            LeaveCDI();
        }

        /// <summary>
        /// Maps 0, 1 and 2 to the three channel chips. Callers look the chip up before EnterCDI, so
        /// an invalid number such as 3 throws ArgumentException before the path is entered.
        /// </summary>
        private INA226 UChip(uint num)
        {
            switch (num)
            {
                case 0:
                    return ina_U0;
                case 1:
                    return ina_U1;
                case 2:
                    return ina_U2;
            }

            throw new ArgumentException("Channel dose not exist");
        }

        /// <summary>
        /// Unlike UChip, this also maps AIChannel.Power, so the configuration methods can reach the
        /// power chip. Any unlisted enum value throws ArgumentException.
        /// </summary>
        private INA228 UChipINA228(ADQ_CDI_BB_Rev2.AIChannel aIChannel)
        {
            switch (aIChannel)
            {
                case ADQ_CDI_BB_Rev2.AIChannel.U0:
                    return ina228_u0;
                case ADQ_CDI_BB_Rev2.AIChannel.U1:
                    return ina228_u1;
                case ADQ_CDI_BB_Rev2.AIChannel.U2:
                    return ina228_u2;
                case ADQ_CDI_BB_Rev2.AIChannel.Power:
                    return ina228_power;
            }

            throw new ArgumentException("Channel dose not exist");
        }

        public void GetBusVoltage(uint num, out double voltageValue)
        {
            INA226 chip3 = UChip(num);
            short busValue = 0x00;

            EnterCDI();

            chip3.GetBusVoltageRegister(out busValue);

            LeaveCDI();

            voltageValue = busValue * 0.00125;
        }

        public void GetDiffVoltage(uint num, out double voltageValue, bool shuntInUse)
        {
            INA226 chip = UChip(num);
            short shuntValue = 0x00;

            EnterCDI();

            chip.GetShuntVoltageRegister(out shuntValue);

            LeaveCDI();

            // With shuntInUse, a raw value of 100 gives 100*0.0025*1000/4.99 ≈ 50.1. Without it,
            // the same value gives 100*0.00125 = 0.125.
            if (shuntInUse)
            {
                voltageValue = (shuntValue * 0.0025) * 1000 / 4.99;
            }
            else
            {
                voltageValue = shuntValue * 0.00125;
            }
        }

        public void GetINAConfiguration(uint num, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA226ConversionTime shuntConversionTime, out GlobalEnums.INA226ConversionTime busConversionTime)
        {
            INA226 chip2 = UChip(num);

            EnterCDI();

            chip2.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);

            LeaveCDI();
        }

        public void SetINAConfiguration(uint num, GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA226ConversionTime shuntConversionTime, GlobalEnums.INA226ConversionTime busConversionTime)
        {
            INA226 chip = UChip(num);

            EnterCDI();

            chip.SetConfig(averagingMode, shuntConversionTime, busConversionTime);

            LeaveCDI();
        }

        /// <summary>
        /// Does nothing for this module, so the relay and range bits on Port.Two keep their state
        /// across a reset.
        /// </summary>
        internal override void ResetCdiModule()
        {
            return;
        }

        public void GetINA228Configuration(ADQ_CDI_BB_Rev2.AIChannel aIChannel, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA228ConversionTime shuntConversionTime, out GlobalEnums.INA228ConversionTime busConversionTime)
        {
            INA228 chip2 = UChipINA228(aIChannel);

            EnterCDI();

            chip2.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);

            LeaveCDI();
        }

        public void SetINA228Configuration(ADQ_CDI_BB_Rev2.AIChannel aIChannel, GlobalEnums.INAAveragingMode averagingMode, GlobalEnums.INA228ConversionTime shuntConversionTime, GlobalEnums.INA228ConversionTime busConversionTime)
        {
            INA228 chip = UChipINA228(aIChannel);

            EnterCDI();

            chip.SetConfig(averagingMode, shuntConversionTime, busConversionTime);

            LeaveCDI();
        }

        /// <summary>
        /// A numSWAvg of 1 takes one register read. Any other value, including 0, goes to
        /// GetBusVoltageRegisterContinuous, which returns a double. There is no EnterCDI or
        /// LeaveCDI here. A raw value of 5120 gives 5120*0.0001953125 = 1.0.
        /// </summary>
        public void GetINA228BusVoltage(ADQ_CDI_BB_Rev2.AIChannel aIChannel, out double voltageValue, uint numSWAvg)
        {
            INA228 chip3 = UChipINA228(aIChannel);
            double busValue;

            if(numSWAvg == 1)
            {
                chip3.GetBusVoltageRegister(out int newbusValue);
                busValue = newbusValue;
            }
            else
            {
                chip3.GetBusVoltageRegisterContinuous(out busValue, numSWAvg, false);
            }

            voltageValue = busValue * 0.0001953125;
        }

        public void GetINA228DiffVoltage(ADQ_CDI_BB_Rev2.AIChannel aIChannel, out double voltageValue, uint numSWAvg)
        {
            INA228 chip = UChipINA228(aIChannel);

            // Sets ADC range one before every differential read, whatever range the chip held
            // before. A raw value of 1000 gives 1000*78.125E-9*499.2 = 0.039.
            chip.SetADCRangeOne();

            double shuntValue;

            if (numSWAvg == 1)
            {
                chip.GetShuntVoltageRegister(out int newshuntValue);
                shuntValue = newshuntValue;
            }
            else
            {
                chip.GetShuntVoltageRegisterContinuous(out shuntValue, numSWAvg, false);
            }

            voltageValue = shuntValue * 78.125E-9 * 499.2;
        }

        public void GetINA228PowerCurrent(out double current, out ADQ_CDI_BB_Rev2.CurrentRange currentRange, uint numSWAvg)
        {
            GetCurrentRangeDontSetI2CPath(out currentRange);

            // Chooses the ADC range from the hardware current range before sampling, so the sample
            // matches the scale factor applied below: _10A selects range one and _8mA selects
            // range zero.
            if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._10A)
            {
                ina228_power.SetADCRangeOne();
            }
            else if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
            {
                ina228_power.SetADCRangeZero();
            }
            else
            {
                throw new NotSupportedException(nameof(currentRange));
            }

            double shuntValue;

            if (numSWAvg == 1)
            {
                ina228_power.GetShuntVoltageRegister(out int newShuntValue);
                shuntValue = newShuntValue;
            }
            else
            {
                ina228_power.GetShuntVoltageRegisterContinuous(out shuntValue, numSWAvg, false);
            }

            current = 0;

            // A raw value of 20004 on _8mA gives 20004*312.5E-9/20.004 = 0.0003125. A raw value of
            // 51200 on _10A gives 51200*78.125E-9/0.004 = 1.0.
            if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
            {
                current = shuntValue * 312.5E-9 / 20.004;
            }
            else if (currentRange == ADQ_CDI_BB_Rev2.CurrentRange._10A)
            {
                current = shuntValue * 78.125E-9 / 0.004;
            }
            else
            {
                throw new NotSupportedException(nameof(currentRange));
            }
        }

        /// <summary>
        /// Leaves the ADC range unchanged and uses the same scale as GetINA228BusVoltage, so a raw
        /// value of 10240 gives 2.0.
        /// </summary>
        public void GetINA228PowerVoltage(out double voltage, uint numSWAvg)
        {
            double busValue;

            if (numSWAvg == 1)
            {
                ina228_power.GetBusVoltageRegister(out int newBusValue);
                busValue = newBusValue;
            }
            else
            {
                ina228_power.GetBusVoltageRegisterContinuous(out busValue, numSWAvg, false);
            }

            voltage = busValue * 0.0001953125;
        }
    }

    /// <summary>
    /// Base for both board modules. It rejects a null bus module or path with ArgumentNullException
    /// at construction and holds both for subclasses. EnterCDI and LeaveCDI only forward to
    /// I2CPath, and every public operation pairs them around its chip access.
    /// </summary>
    internal abstract class CdiModule
    {
        public CdiModule(II2CModule i2CModule, I2CPath i2CPath)
        {
            I2CModule = i2CModule ?? throw new ArgumentNullException(nameof(i2CModule));
            I2CPath = i2CPath ?? throw new ArgumentNullException(nameof(i2CPath));
        }

        public II2CModule I2CModule { get; }
        public I2CPath I2CPath { get; }

        internal abstract void SetConfiguration();
        internal abstract void ResetCdiModule();

        public void EnterCDI()
        {
            I2CPath.Enter();
        }

        public void LeaveCDI()
        {
            I2CPath.Leave();
        }
    }

    /// <summary>
    /// Port.Four drives the eight relays, Port.One is the digital output, and the first value from
    /// GetPorts is the digital input.
    /// </summary>
    internal class CdiRelaysAndDigitalPorts : CdiModule
    {
        PCA9698 pCA9698;
        public CdiRelaysAndDigitalPorts(II2CModule i2CModule, I2CPath i2CPath, PCA9698 pCA9698) : base(i2CModule, i2CPath)
        {
            this.pCA9698 = pCA9698;
        }

        internal override void ResetCdiModule()
        {
            // Clears the whole digital output and all relays by writing 0x00 to both ports,
            // without calling EnterCDI.
            pCA9698.SetPort(PCA9698.Port.One, 0x00);
            pCA9698.SetPort(PCA9698.Port.Four, 0x00);
        }

        internal override void SetConfiguration()
        {
            // Configures the first position as an input, and the second and fifth as Source
            // outputs. The third and fourth positions are left as CdiINA set them.
            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.Source);
            pCA9698.SetOutConfig(PCA9698.OutConfig.Input, PCA9698.OutConfig.Output, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.Output);
        }

        public void GetRelays(out ADQ_CDI_BB_Rev2.Relay relays)
        {
            byte port0, port1, port2, port3, port4;

            EnterCDI();

            // All five ports are read, but only port4 is decoded into relay flags.
            pCA9698.GetPorts(out port0, out port1, out port2, out port3, out port4);

            PortFourToUintRelayValue(port4, out relays);

            LeaveCDI();
        }

        public void SetRelays(ADQ_CDI_BB_Rev2.Relay relays, GlobalEnums.Mode mode)
        {
            byte port0, port1, port2, port3, port4;

            EnterCDI();

            pCA9698.GetPorts(out port0, out port1, out port2, out port3, out port4);

            // On sets the listed relays, Off clears them, and OnExclusiv zeroes the port first so
            // only the listed relays end up on. Any other mode writes port4 back as it was read.
            // For example, with port 0x81 and Relay1, On gives 0xC1 and OnExclusiv gives 0x40.
            switch (mode)
            {
                case GlobalEnums.Mode.On:
                    UintRelayValueToPortFourBytes(relays, ref port4, true);
                    break;

                case GlobalEnums.Mode.Off:
                    UintRelayValueToPortFourBytes(relays, ref port4, false);
                    break;

                case GlobalEnums.Mode.OnExclusiv:
                    port4 = 0x00;
                    UintRelayValueToPortFourBytes(relays, ref port4, true);
                    break;
            }

            pCA9698.SetPort(PCA9698.Port.Four, port4);

            LeaveCDI();
        }

        private void UintRelayValueToPortFourBytes(ADQ_CDI_BB_Rev2.Relay relay, ref byte portFour, bool bitOn)
        {
            // If no bit in the top byte of the value is set, portFour is left unchanged.
            // Otherwise, the relay order is reversed onto the port, with Relay0 on bit 7 and
            // Relay7 on bit 0.
            if((relay & (ADQ_CDI_BB_Rev2.Relay)0xFF000000) > 0)
            {
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay0))
                    portFour = portFour.SetBit(7, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay1))
                    portFour = portFour.SetBit(6, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay2))
                    portFour = portFour.SetBit(5, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay3))
                    portFour = portFour.SetBit(4, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay4))
                    portFour = portFour.SetBit(3, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay5))
                    portFour = portFour.SetBit(2, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay6))
                    portFour = portFour.SetBit(1, bitOn);
                if (relay.HasFlag(ADQ_CDI_BB_Rev2.Relay.Relay7))
                    portFour = portFour.SetBit(0, bitOn);
            }
        }

        /// <summary>
        /// Mirrors the bit order used when setting relays, so port 0x81 decodes to Relay0 | Relay7,
        /// and 0x00 decodes to None.
        /// </summary>
        private void PortFourToUintRelayValue(byte portFour, out ADQ_CDI_BB_Rev2.Relay relay)
        {
            relay = ADQ_CDI_BB_Rev2.Relay.None;
            if (portFour.GetBit(7)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay0;
            if (portFour.GetBit(6)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay1;
            if (portFour.GetBit(5)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay2;
            if (portFour.GetBit(4)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay3;
            if (portFour.GetBit(3)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay4;
            if (portFour.GetBit(2)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay5;
            if (portFour.GetBit(1)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay6;
            if (portFour.GetBit(0)) relay |= ADQ_CDI_BB_Rev2.Relay.Relay7;
        }

        public void WriteDO(byte data)
        {
            EnterCDI();

            // Overwrites all eight bits of Port.One at once, with no read-modify-write.
            pCA9698.SetPort(PCA9698.Port.One, data);

            LeaveCDI();
        }

        public void ReadDO(out byte data)
        {
            EnterCDI();
            byte port0, port2, port3, port4;

            // Returns the second value from GetPorts, which is the Port.One latch that WriteDO
            // writes.
            pCA9698.GetPorts(out port0, out data, out port2, out port3, out port4);

            LeaveCDI();
        }

        public void ReadDI(out byte data)
        {
            EnterCDI();

            byte port1, port2, port3, port4;

            // Returns the first value from GetPorts, the position that SetConfiguration makes an
            // input.
            pCA9698.GetPorts(out data, out port1, out port2, out port3, out port4);

            LeaveCDI();
        }
    }
}
