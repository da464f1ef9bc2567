/*
 * Reads current and voltage on the four DUT supplies and on twelve further INA226 monitors, three
 * per DUT, all on the shared I2C module. It also switches each supply's relay and current range
 * through a PCA9698 expander passed in by the caller. On that expander, port One bits 4–7 are the
 * relays and bits 0–3 the range selects, port Two bits 0–3 read the range back, and port Zero bits
 * are pulsed on a switch to _8mA. PowerChip and UChip turn a DUT and monitor number into a chip,
 * and the readers scale raw register counts into doubles.
 */
using static PELRERIO.Cards.ADQ_CDI_BB;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal class CdiINA : CdiModule
    {
        /// <summary>
        /// These are the same objects the base stores in I2CModule and I2CPath, so i2CPath.Enter
        /// here and EnterCDI act on one path.
        /// </summary>
        private II2CModule i2CModule;
        private I2CPath i2CPath;

        /// <summary>
        /// This expander is supplied by the caller rather than created here. Writes to its ports
        /// read the port first, so bits belonging to other DUTs are kept.
        /// </summary>
        private PCA9698 pCA9698_Relays_PowerINA;

        private INA226 ina_PowerDUT0;
        private INA226 ina_PowerDUT1;
        private INA226 ina_PowerDUT2;
        private INA226 ina_PowerDUT3;
        private INA226 ina_UDUT0_0;
        private INA226 ina_UDUT0_1;
        private INA226 ina_UDUT0_2;
        private INA226 ina_UDUT1_0;
        private INA226 ina_UDUT1_1;
        private INA226 ina_UDUT1_2;
        private INA226 ina_UDUT2_0;
        private INA226 ina_UDUT2_1;
        private INA226 ina_UDUT2_2;
        private INA226 ina_UDUT3_0;
        private INA226 ina_UDUT3_1;
        private INA226 ina_UDUT3_2;

        public CdiINA(II2CModule i2CModule, I2CPath i2CPath, PCA9698 pCA9698_Relays)
            : base(i2CModule, i2CPath)
        {
            pCA9698_Relays_PowerINA = pCA9698_Relays;
            this.i2CModule = i2CModule;
            this.i2CPath = i2CPath;

            // The supply chips take 64, 65, 68 and 69, and the per-DUT monitors fill the rest of
            // 64–79.
            ina_PowerDUT0 = new INA226(i2CModule, 64);
            ina_PowerDUT1 = new INA226(i2CModule, 65);
            ina_PowerDUT2 = new INA226(i2CModule, 68);
            ina_PowerDUT3 = new INA226(i2CModule, 69);

            ina_UDUT0_0 = new INA226(i2CModule, 66);
            ina_UDUT0_1 = new INA226(i2CModule, 67);
            ina_UDUT0_2 = new INA226(i2CModule, 70);

            ina_UDUT1_0 = new INA226(i2CModule, 71);
            ina_UDUT1_1 = new INA226(i2CModule, 72);
            ina_UDUT1_2 = new INA226(i2CModule, 73);

            ina_UDUT2_0 = new INA226(i2CModule, 74);
            ina_UDUT2_1 = new INA226(i2CModule, 75);
            ina_UDUT2_2 = new INA226(i2CModule, 76);

            ina_UDUT3_0 = new INA226(i2CModule, 77);
            ina_UDUT3_1 = new INA226(i2CModule, 78);
            ina_UDUT3_2 = new INA226(i2CModule, 79);
        }

        /// <summary>
        /// Returns null for any DUT other than Dut0–Dut3.
        /// </summary>
        public INA226 PowerChip(DUT dut)
        {
            switch (dut)
            {
                case DUT.Dut0: return ina_PowerDUT0;
                case DUT.Dut1: return ina_PowerDUT1;
                case DUT.Dut2: return ina_PowerDUT2;
                case DUT.Dut3: return ina_PowerDUT3;
            }
            return null;
        }

        public void SetPowerRelay(DUT dut, bool on)
        {
            EnterCDI();

            pCA9698_Relays_PowerINA.GetPort(PCA9698.Port.One, out byte data);
            // The + binds tighter than <<, so the bit is dut + 4: Dut2 sets or clears 0x40. The
            // range bits 0–3 and the other relays stay as they were read.
            data = on ? (byte)(data | (1 << (int)dut + 4)) : (byte)(data & ~(1 << (int)dut + 4));
            pCA9698_Relays_PowerINA.SetPort(PCA9698.Port.One, data);

            LeaveCDI();
        }

        public void GetPowerCurrentAndVoltage(DUT dut, out double currentValue, ref CurrentRange currentRange, out double voltageValue)
        {
            INA226 ina = PowerChip(dut);
            try
            {
                // Unlike the other readers, this also takes the I2C module for the whole read and
                // conversion, and releases it in finally even if a read throws.
                i2CModule.AcquireAsync();
                i2CPath.Enter();
                ina.GetShuntVoltageRegister(out short shuntVoltage);
                ina.GetBusVoltageRegister(out short rawVoltage);
                i2CPath.Leave();
                currentValue = 0.0;

                // currentRange is only read here, to pick the scale. For a raw shunt count of 400,
                // _8mA gives 400 × 2.5e-3 / 10 = 0.1, and any other range gives 400 × 2.5 / 4.99 ≈
                // 200.4.
                if (currentRange == CurrentRange._8mA)
                {
                    currentValue = shuntVoltage * 2.5e-3 / 10.0;
                }
                else
                {
                    currentValue = shuntVoltage * 2.5e-3 * 1000 / 4.99;
                }
                // For example, a bus count of 4000 gives 4000 × 1.25e-3 = 5.0.
                voltageValue = rawVoltage * 1.25e-3;
            }
            finally
            {
                i2CModule.ReleaseAsync();
            }
        }

        public void SetPowerCurrentRange(DUT dut, CurrentRange currentRange)
        {
            PCA9698 pCA9698_state = pCA9698_Relays_PowerINA;
            // This runs before EnterCDI because GetPowerCurrentRange enters and leaves the path
            // itself.
            GetPowerCurrentRange(dut, out CurrentRange currentRange_old);

            EnterCDI();

            // Only a switch from _16A to _8mA pulses the DUT's bit on port Zero high and then low.
            // Staying on _8mA or moving to _16A sends no pulse.
            if ((currentRange == CurrentRange._8mA) && (currentRange_old == CurrentRange._16A))
            {
                pCA9698_state.GetPort(PCA9698.Port.Zero, out byte data);
                data = (byte)(data | (1 << (int)dut));
                pCA9698_state.SetPort(PCA9698.Port.Zero, data);
                data = (byte)(data & ~(1 << (int)dut));
                pCA9698_state.SetPort(PCA9698.Port.Zero, data);
            }

            pCA9698_state.GetPort(PCA9698.Port.One, out byte data0);
            pCA9698_state.GetPort(PCA9698.Port.Two, out byte data1);
            // The low nibble is rebuilt from the range state read back on port Two, and the relay
            // nibble is kept from port One; then only the DUT's bit changes. For example, Dut1
            // with port One 0xA3 and port Two 0x05 gives 0xA5, then 0xA7 for _8mA or 0xA5 for
            // _16A.
            data0 = (byte)((data1 & 0x0F) | (data0 & 0xF0));
            data0 = (currentRange == CurrentRange._8mA) ? (byte)(data0 | (1 << (int)dut))
                                                        : (byte)(data0 & ~(1 << (int)dut));
            pCA9698_state.SetPort(PCA9698.Port.One, data0);
            LeaveCDI();
        }

        public void GetPowerCurrentRange(DUT dut, out CurrentRange currentRange)
        {
            PCA9698 pCA9698_state = pCA9698_Relays_PowerINA;

            EnterCDI();
            pCA9698_state.GetPort(PCA9698.Port.Two, out byte data);
            // A clear bit on port Two means _16A and a set bit means _8mA, matching the bit
            // SetPowerCurrentRange sets for _8mA on port One.
            if ((data & (1 << (int)dut)) == 0)
            {
                currentRange = CurrentRange._16A;
            }
            else
            {
                currentRange = CurrentRange._8mA;
            }
            LeaveCDI();
        }

        private void SetPowerConfiguration(DUT dut)
        {
            EnterCDI();

            // Ports Zero and One become sourcing outputs and port Two an input, which
            // GetPowerCurrentRange reads; ports 3 and 4 are left as they are. The expander part is
            // the same for every DUT, so SetConfiguration writes it four times.
            pCA9698_Relays_PowerINA.SetOutStructureConfig(
                    PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.Source,
                    PCA9698.OutStructureConfig.DoNothing,
                    PCA9698.OutStructureConfig.DoNothing);

            pCA9698_Relays_PowerINA.SetOutConfig(PCA9698.OutConfig.Output,
                                                 PCA9698.OutConfig.Output,
                                                 PCA9698.OutConfig.Input,
                                                    PCA9698.OutConfig.DoNothing,
                                                    PCA9698.OutConfig.DoNothing);
            // Only the given DUT's supply chip is set, to A128 averaging, CT8Dot244MilliSec for
            // both conversion times and AlertFunction.None. The twelve monitors are not touched
            // here.
            PowerChip(dut).SetConfig(INA226.AveragingMode.A128, INA226.ConversionTime.CT8Dot244MilliSec, INA226.ConversionTime.CT8Dot244MilliSec);
            PowerChip(dut).SetConfig(INA226.AlertFunction.None, 0);

            LeaveCDI();
        }

        /// <summary>
        /// num picks one of the three monitors of a DUT, 0 to 2. Any other num or DUT returns null.
        /// </summary>
        public INA226 UChip(DUT dut, uint num)
        {
            switch (dut)
            {
                case DUT.Dut0:
                    switch (num)
                    {
                        case (uint)0: return ina_UDUT0_0;
                        case 1: return ina_UDUT0_1;
                        case 2: return ina_UDUT0_2;
                    }

                    break;
                case DUT.Dut1:
                    switch (num)
                    {
                        case 0: return ina_UDUT1_0;
                        case 1: return ina_UDUT1_1;
                        case 2: return ina_UDUT1_2;
                    }

                    break;
                case DUT.Dut2:
                    switch (num)
                    {
                        case 0: return ina_UDUT2_0;
                        case 1: return ina_UDUT2_1;
                        case 2: return ina_UDUT2_2;
                    }

                    break;
                case DUT.Dut3:
                    switch (num)
                    {
                        case 0: return ina_UDUT3_0;
                        case 1: return ina_UDUT3_1;
                        case 2: return ina_UDUT3_2;
                    }

                    break;
            }
            return null;
        }

        public void GetBusVoltage(DUT dut, uint num, out double voltageValue)
        {
            INA226 ina = UChip(dut, num);
            // These monitor readers enter the path but, unlike GetPowerCurrentAndVoltage, do not
            // acquire the I2C module.
            i2CPath.Enter();
            ina.GetBusVoltageRegister(out short busVoltage);
            i2CPath.Leave();

            // A raw count of 2000 gives 2000 × 1.25e-3 = 2.5. The register is a signed short, so
            // negative counts give negative values.
            voltageValue = busVoltage * 1.25e-3;
        }

        public void GetDiffVoltage(DUT dut, uint num, out double voltageValue)
        {
            INA226 ina = UChip(dut, num);
            i2CPath.Enter();
            ina.GetShuntVoltageRegister(out short differenceVoltage);
            i2CPath.Leave();
            // The scale is 6.25e-3 per count, not the supply reader's 2.5e-3; a count of -160
            // gives -1.0.
            voltageValue = differenceVoltage * 6.25e-3;
        }

        /// <summary>
        /// This and SetINAConfiguration act only on the monitors from UChip, never on the supply
        /// chips that SetPowerConfiguration sets up.
        /// </summary>
        public void GetINAConfiguration(DUT dut, uint num, out INA226.AveragingMode averagingMode, out INA226.ConversionTime shuntConversionTime, out INA226.ConversionTime busConversionTime)
        {
            INA226 ina = UChip(dut, num);

            i2CPath.Enter();
            ina.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);
            i2CPath.Leave();
        }

        public void SetINAConfiguration(DUT dut, uint num, INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            INA226 ina = UChip(dut, num);

            i2CPath.Enter();
            ina.SetConfig(averagingMode, shuntConversionTime, busConversionTime);
            i2CPath.Leave();
        }

        internal override void ResetCdiModule()
        {
        }

        internal override void SetConfiguration()
        {
            // Runs SetPowerConfiguration for the DUT values 0 to 3.
            for (uint i = 0; i <= 3; i++) { SetPowerConfiguration((DUT)i); }
        }
    }
}
