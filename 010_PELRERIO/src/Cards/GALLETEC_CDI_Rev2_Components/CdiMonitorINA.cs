/*
 * Reads a scaled bus voltage from one INA226 monitor reached through a CDI I2C path. The
 * constructor starts continuous bus-voltage conversion once, while the path is entered, so
 * GetVoltage only has to read the latest register between EnterCDI and LeaveCDI. The reset and
 * configuration hooks do nothing.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Cards.Path;

namespace PELRERIO.Cards.ADQ_CDI_Rev2_Components
{
    internal class CdiMonitorINA : CdiModule
    {
        readonly INA226 ina;
        readonly double factor;

        public CdiMonitorINA(II2CModule i2CModule, I2CPath i2CPath, byte address, double factor = 1.0) : base(i2CModule, i2CPath)
        {
            ina = new INA226(i2CModule, address);
            i2CPath.Enter();
            ina.StartContinuousBusVoltage();
            i2CPath.Leave();
            this.factor = factor;
        }

        /// <summary>
        /// Get the voltage
        /// </summary>
        /// <returns>Scaled bus voltage in Volts</returns>
        public double GetVoltage()
        {
            EnterCDI();
            ina.GetBusVoltageRegisterContinuous(out short value);
            LeaveCDI();
            // One register count is 1.25 mV, so a raw 9600 gives 12.0 V before the optional
            // factor, which defaults to 1.0.
            return value * 1.25e-3 * factor;
        }

        internal override void ResetCdiModule()
        {
        }

        internal override void SetConfiguration()
        {
        }
    }
}
