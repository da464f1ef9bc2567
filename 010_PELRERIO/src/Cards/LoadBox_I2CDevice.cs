/*
 * Adds to the base device a way to read a reference voltage from a monitor chip reached through a
 * mux path, plus relay accessors that subclasses override. GetReferenceVoltage holds the module
 * for the whole exchange: it acquires the module, enters the given path, reads the chip's bus
 * voltage register, then leaves the path and releases the module, even when the read throws. The
 * relay getters default to ChannelLB.None, and the setters do nothing until a subclass overrides
 * them.
 */
#region Using directives

using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9546A;

#endregion Using directives

namespace PELRERIO.Cards
{
	/// <summary>
	/// An abstract base class for CYNOTEC devices, which feature a <see cref="INA"/> chip.
	/// </summary>
	public abstract class LoadBox_I2CDevice : I2CDevice
	{
		/// <summary>
		/// Just a wrapper to <see cref="II2CModule"/>.
		/// </summary>
		public II2CModule I2CModule
		{
			get
			{
				// Exposes the base i2CModule read-only; it returns the same object, not a copy.
				return i2CModule;
			}
		}

		/// <summary>
		/// Gets the reference voltage of the instance.
		/// </summary>
		/// <param name="voltage">The double value of the monitored voltage at the reference port.</param>
		/// <param name="adressInaRefVoltage">The address of the <see cref="INA"/> chip which measures the reference voltage input.</param>
		/// <param name="i2cPathRefVoltage">The i2c-path to the chip from <see cref="I2CModule"/>.</param>
		internal void GetReferenceVoltage(out double voltage, byte adressInaRefVoltage, I2CPath i2cPathRefVoltage)
		{
			try
			{
				// The module is acquired before the path is entered and released only after the
				// path is left, so the whole mux sequence and the read run between one Acquire and
				// its Release.
				this.i2CModule.Acquire();
				i2cPathRefVoltage.Enter();

				// Prepare INA class.
				INA226 chip = new INA226(this.i2CModule, adressInaRefVoltage);

				// Read value.
				chip.GetBusVoltageRegister(out short shortVolt);
				// The raw count is scaled by 1.25 mV per count and converted to volts; for
				// example, a reading of 4000 gives 4000 * 1.25 / 1000 = 5.0 V.
				voltage = shortVolt * 1.25 / 1000;
			}
			finally
			{
				// The path is left before Release, and both run in finally, so the muxes are reset
				// even when the read fails.
				i2cPathRefVoltage.Leave();
				this.i2CModule.Release();
			}
		}

		/// <summary>
		/// Gets the currently set reference relay entry for the instance executing this function for a module.
		/// </summary>
		/// <param name="module">The module of the instance, which shall be retrieved the value for.</param>
		/// <param name="channel">Returns the current setting under <b>no circumstances</b> with an invalid value name.</param>
		public virtual void GetRefRelay(uint module, out ADQ_LB_UCM.ChannelLB channel)
		{
			// Base default reports no channel; subclasses with a reference relay override it.
			channel = ADQ_LB_UCM.ChannelLB.None;
		}

		/// <summary>
		/// Gets the currently set reference relay entry for the instance executing this function for a module.
		/// </summary>
		/// <param name="module">The module of the instance, which shall be get the relay value for.</param>
		/// <param name="channel">Returns the current setting under <b>no circumstances</b> with an invalid value name.</param>
		public virtual void GetLoadRelay(uint module, out ADQ_LB_UCM.ChannelLB channel)
		{
			// Base default reports no channel; subclasses with a load relay override it.
			channel = ADQ_LB_UCM.ChannelLB.None;
		}

		/// <summary>
		/// Sets the reference relay of the instance to a defined value.
		/// </summary>
		/// <param name="module">The module, which shall be set the relay value for.</param>
		/// <param name="channel">This is the relay value - which channel shall be referenced.</param>
		/// <param name="relayValue">Sets the relay-value either <see cref="PELRERIO.Cards.Constants.GlobalEnums.RelayValue.ON"/> or <see cref="PELRERIO.Cards.Constants.GlobalEnums.RelayValue.OFF"/>.</param>
		public virtual void SetRefRelay(uint module, ADQ_LB_UCM.ChannelLB channel, Constants.GlobalEnums.RelayValue relayValue) { }

		/// <summary>
		/// Sets the load relay of the instance to a defined value.
		/// </summary>
		/// <param name="module">The module, which shall be set the relay value for.</param>
		/// <param name="channel">This is the relay value - which channel shall be referenced.</param>
		/// <param name="relayValue">Sets the relay-value either <see cref="PELRERIO.Cards.Constants.GlobalEnums.RelayValue.ON"/> or <see cref="PELRERIO.Cards.Constants.GlobalEnums.RelayValue.OFF"/>.</param>
		public virtual void SetLoadRelay(uint module, ADQ_LB_UCM.ChannelLB channel, Constants.GlobalEnums.RelayValue relayValue) { }
	}
}
