/*
 * Base for load-box devices. It adds a reference-voltage read from an INA226 that sits behind a
 * mux path, plus relay get and set hooks. The base versions of the hooks report ChannelLB.None or
 * do nothing.
 */
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using ADQ_LB_UCM;
using static ADQ_LB_UCM.ADQ_LB_UCM;

namespace PELRERIO.Cards
{
    public abstract class LoadBox_I2CDevice : I2CDevice
    {
        public Interface_I2CModule I2CModule { get { return i2CModule; } }

        /// <summary>
        /// Holds the module lock and enters the given path for one bus-voltage read. The finally
        /// block leaves the path and releases the module even when the read throws.
        /// </summary>
        internal void GetReferenceVoltage(out double voltage, byte adressInaRefVoltage, I2CPath i2cPathRefVoltage)
        {
            try
            {
                i2CModule.Acquire();
                i2cPathRefVoltage.Enter();
                INA226 INA226_RefVoltage = new INA226(i2CModule, adressInaRefVoltage);
                INA226_RefVoltage.GetBusVoltageRegister(out short busVoltage);
                // The bus register is scaled at 1.25 mV per count, so a raw value of 4000 gives
                // 5.0 V.
                voltage = busVoltage * 1.25e-3;
            }
            finally
            {
                i2cPathRefVoltage.Leave();
                i2CModule.Release();
            }
        }

        /// <summary>
        /// The base version reports ChannelLB.None for any module.
        /// </summary>
        public virtual void GetRefRelay(uint module, out ChannelLB channel)
        {
            channel = ChannelLB.None;
        }

        public virtual void GetLoadRelay(uint module, out ChannelLB channel)
        {
            channel = ChannelLB.None;
        }

        public virtual void SetRefRelay(uint module, ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {

        }

        public virtual void SetLoadRelay(uint module, ChannelLB channel, GlobalEnums.RelayValue relayValue)
        {

        }
    }
}
