/*
 * Reads supply current and voltage from four INA226 monitors on one I2C module, and drives a power
 * relay and a two-state current range through a PCA9698 expander that the caller passes in. Bits
 * on port two are changed by read-modify-write so that the other bits survive, and the range is
 * read back from port three. Every hardware step is wrapped in EnterCDI/LeaveCDI from the base
 * class, and the power reading also holds the I2C module with AcquireAsync/ReleaseAsync. Raw
 * register counts are scaled to values here, with the current scale chosen by the caller's range.
 */
using GALLETEC_CDI_BB_Rev2;
using PELRERIO.Cards.GALLETEC_CDI_Components;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.GALLETEC_CDI_Rev2_Components
{
    internal class CdiINA : CdiModule
    {
        /// <summary>
        /// Own copies of the constructor arguments; i2CModule is also used to hold the bus around
        /// the power reading.
        /// </summary>
        Interface_I2CModule i2CModule;
        I2CPath i2CPath;
        PCA9698 pCA9698;

        /// <summary>
        /// Monitor read by the power methods; the three U monitors are reached only through UChip.
        /// </summary>
        INA226 ina_Power;
        INA226 ina_U0;
        INA226 ina_U1;
        INA226 ina_U2;
        
        /// <summary>
        /// The PCA9698 is supplied by the caller rather than created here, so the same expander
        /// instance can serve other CDI modules that use its other port positions.
        /// </summary>
        public CdiINA(Interface_I2CModule i2CModule, I2CPath i2CPath, PCA9698 pCA9698) : base(i2CModule, i2CPath)
        {
            this.pCA9698 = pCA9698;
            this.i2CModule = i2CModule;
            this.i2CPath = i2CPath;
            ina_Power = new INA226(i2CModule, 0x40);
            ina_U0 = new INA226(i2CModule, 0x42);
            ina_U1 = new INA226(i2CModule, 0x43);
            ina_U2 = new INA226(i2CModule, 0x46);
        }

        /// <summary>
        /// Leaves the first, second and fifth expander positions as they are (DoNothing), sets the
        /// third as an output and the fourth as an input, both with Source structure, and switches
        /// off the power monitor's alert function.
        /// </summary>
        internal override void SetConfiguration()
        {
            EnterCDI();
            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.DoNothing);//push-pull vs. opendrain 
            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.Output, PCA9698.OutConfig.Input, PCA9698.OutConfig.DoNothing);//out vs in 
            ina_Power.SetConfig(INA226.AlertFunction.None, 0);
            LeaveCDI();
        }
        public INA226 PowerChip()
        {
            return ina_Power;
        }

        /// <summary>
        /// Read-modify-write of bit 4 (0x10) of port two: 0x05 becomes 0x15 when on, and 0x15 goes
        /// back to 0x05 when off, with all other bits kept.
        /// </summary>
        public void SetPowerRelay(bool on)
        {
            EnterCDI();
            byte data;
            pCA9698.GetPort(PCA9698.Port.Two, out data);
            if (on)
            {
                data = (byte)(data | (0x01) << 4);
            }
            else
            {
                data = (byte)(data & ~((0x01) << 4));
            }
            pCA9698.SetPort(PCA9698.Port.Two, data);
            LeaveCDI();
        }
        public void GetPowerRelay(out bool on)
        {
            EnterCDI();
            byte data;
            pCA9698.GetPort(PCA9698.Port.Two, out data);
            // The relay is reported on when bit 4 of port two reads back as 1.
            on = (data & (0x01 << 4)) > 0;
            LeaveCDI();
        }
        /// <summary>
        /// currentRange is passed by ref but only read; it picks the scale for the shunt count and
        /// comes back unchanged.
        /// </summary>
        public void GetPowerCurrentAndVoltage(out double currentValue, ref CurrentRange currentRange, out double voltageValue)
        {
            try
            {
                // The I2C module is held across both register reads and released in finally even
                // if a read throws; EnterCDI comes after the module is acquired.
                i2CModule.AcquireAsync();
                EnterCDI();
                short tempValue;
                ina_Power.GetShuntVoltageRegister(out tempValue);
                short voltage;
                ina_Power.GetBusVoltageRegister(out voltage);
                LeaveCDI();
                currentValue = 0;
                // Example: a shunt count of 4000 gives 4000 * 0.00025 / 1000 = 0.001 in the 8 mA
                // range, and 4000 * 0.0025 / 7.99 ≈ 1.2516 in the 10 A range.
                if (currentRange == CurrentRange._8mA)//low current
                {
                    currentValue = tempValue * 0.00025 / 1000;
                }
                else
                {
                    currentValue = (tempValue * 0.0025) / 7.99;
                }
                // Bus count to volts at 1.25 mV per count, so 8000 counts give 10.0.
                voltageValue = voltage * 0.00125;
            }
            finally
            {
                i2CModule.ReleaseAsync();
            }
        }
        /// <summary>
        /// GetPowerCurrentRange is called before EnterCDI because that method opens and closes its
        /// own CDI access.
        /// </summary>
        public void SetPowerCurrentRange(CurrentRange currentRange)
        {
            PCA9698 pca = this.pCA9698;
            CurrentRange getcur;
            GetPowerCurrentRange(out getcur);
            EnterCDI();
            byte data;
            // This sequence runs only on a switch from 10 A to 8 mA: bit 5 (0x20) is cleared, then
            // after a 200 wait bit 6 (0x40) is pulsed high for another 200 wait and cleared again.
            if ((currentRange == CurrentRange._8mA) && (getcur == CurrentRange._10A))
            {
                pca.GetPort(PCA9698.Port.Two, out data);
                data &= 0xdf;//set off
                pca.SetPort(PCA9698.Port.Two, data);
                Tools.WaitAccurate(200);
                pca.GetPort(PCA9698.Port.Two, out data);
                data |= 0x40;//set on   
                pca.SetPort(PCA9698.Port.Two, data);
                Tools.WaitAccurate(200);
                pca.GetPort(PCA9698.Port.Two, out data);
                data &= 0xbf;
                pca.SetPort(PCA9698.Port.Two, data);//set off
            }
            byte data2;
            pca.GetPort(PCA9698.Port.Three, out data2);
            // Port two is read again so the final write keeps the result of the pulse; for
            // example, from 0x10 the steps give 0x10, 0x50, 0x10 and finally 0x30 for 8 mA,
            // leaving relay bit 4 as it was.
            pca.GetPort(PCA9698.Port.Two, out data);          
            if (currentRange == CurrentRange._8mA)
            {
                data |= 0x20;
            }
            else
            {
                data &= 0xdf;
            }
            pca.SetPort(PCA9698.Port.Two, data);
            LeaveCDI();
        }
        public void GetPowerCurrentRange(out CurrentRange currentRange)
        {
            EnterCDI();
            byte data;
            // The range comes from bit 0 of port three: 0 means 10 A and 1 means 8 mA.
            pCA9698.GetPort(PCA9698.Port.Three, out data);
            if ((data & 0x01) == 0)//current is not active
            {
                currentRange = CurrentRange._10A;
            }
            else
            {
                currentRange = CurrentRange._8mA;
            }
            LeaveCDI();
        }

        public void SetPowerConfiguration(INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            EnterCDI();
            ina_Power.SetConfig(averagingMode, shuntConversionTime, busConversionTime);
            LeaveCDI();
        }
        public void GetPowerConfiguration(out INA226.AveragingMode averagingMode, out INA226.ConversionTime shuntConversionTime, out INA226.ConversionTime busConversionTime)
        {
            EnterCDI();
            ina_Power.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);
            LeaveCDI();
        }


        /// <summary>
        /// Maps 0, 1 and 2 to U0, U1 and U2, and any other number to null; the callers below use
        /// the result without a null check, so num must be 0 to 2.
        /// </summary>
        public INA226 UChip(uint num)
        {
            INA226 chip;
            switch (num)
            {
                default:
                    chip = null;
                    break;
                case 0:
                    chip = ina_U0;
                    break;
                case 1:
                    chip = ina_U1;
                    break;
                case 2:
                    chip = ina_U2;
                    break;
            }
            return chip;
        }
        public void GetBusVoltage(uint num, out double voltageValue)
        {
            var chip = UChip(num);
            EnterCDI();
            short bigVoltageValue;
            chip.GetBusVoltageRegister(out bigVoltageValue);
            LeaveCDI();
            // Same 1.25 mV-per-count scale as the power bus voltage.
            voltageValue = bigVoltageValue * 0.00125;
        }
        public void GetDiffVoltage(uint num, out double voltageValue, bool shuntInUse)
        {
            var chip = UChip(num);
            EnterCDI();
            short bigVoltageValue;
            chip.GetShuntVoltageRegister(out bigVoltageValue);
            LeaveCDI();
            // With the shunt the result is count * 2.5 / 4.99, so 400 gives ≈ 200.4; without it
            // the count is scaled by 0.00125, so 400 gives 0.5.
            if (shuntInUse == true)
            {
                voltageValue = (bigVoltageValue * 0.0025 * 1000) / 4.99;
            }
            else
            {
                voltageValue = bigVoltageValue * 0.00125;
            }
        }
        public void GetINAConfiguration(uint num, out INA226.AveragingMode averagingMode, out INA226.ConversionTime shuntConversionTime, out INA226.ConversionTime busConversionTime)
        {
            var chip = UChip(num);
            EnterCDI();
            chip.GetConfig(out averagingMode, out shuntConversionTime, out busConversionTime);
            LeaveCDI();
        }
        public void SetINAConfiguration(uint num, INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            var chip = UChip(num);
            EnterCDI();
            chip.SetConfig(averagingMode, shuntConversionTime, busConversionTime);
            LeaveCDI();
        }

        internal override void ResetCdiModule()
        {
        }
    }
}
