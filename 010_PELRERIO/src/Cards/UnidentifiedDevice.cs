/*
 * Stands in for a device found on the bus whose identity could not be read. It records why through
 * IdentificationState, along with the module and path it was probed on. Only State, the module and
 * the path are set, so FactorySignature stays at its default and BoardInformation returns null.
 */
#region Using directives

using PELRERIO.Cards.Path;
using System.ComponentModel;
using PELRERIO.Cards.Modules.Interfaces;

#endregion Using directives

namespace PELRERIO.Cards
{
	/// <summary>
	/// Represents an I2C device that could not be identified.
	/// </summary>
	public class UnidentifiedDevice : I2CDevice
	{
		/// <summary>
		/// Classifies the cause why the device could not be identified.
		/// </summary>
		#pragma warning restore CA1052 // Static holder types should be Static or NotInheritable
	    public enum IdentificationState
			#pragma warning disable CA1052 // Static holder types should be Static or NotInheritable
		{
			/// <summary>
			/// EEPROM at 0x50, but eeprom unformatted.
			/// </summary>
			[Description("EEPROM at 0x50 unformatted")]
			Eeprom50Unformated,
			/// <summary>
			/// EEPROM at 0x50 not found.
			/// </summary>
			[Description("EEPROM at 0x50 not found")]
			Eeprom50NoneDetected,
			/// <summary>
			/// EEPROM at 0x52, but eeprom unformatted.
			/// </summary>
			[Description("EEPROM at 0x52 unformatted")]
			Eeprom52Unformated,
			/// <summary>
			/// EEPROM at 0x52 not found.
			/// </summary>
			[Description("EEPROM at 0x52 not found")]
			Eeprom52NoneDetected,
			/// <summary>
			/// Unknown state.
			/// </summary>
			[Description("Unknown state")]
			Unknown
		}

		/// <summary>
		/// The identification state of the instance.
		/// </summary>
		public IdentificationState State { get; private set; }

		/// <summary>
		/// The path to the device as <see langword="string"/> for debugging reasons.
		/// </summary>
		public string StringI2CPath { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="UnidentifiedDevice"/> class.
		/// </summary>
		/// <param name="i2cModule">The <see cref="II2CModule"/> the device was planned to be opened with.</param>
		/// <param name="i2cPath">The <see cref="I2CPath"/> to the device when <see cref="OpenDevice(string, FactorySignature, DelegateMuxCallback)"/>try was performed.</param>
		/// <param name="address">The base address of the device.</param>
		/// <param name="state">The identification state of the device when <see cref="OpenDevice(string, FactorySignature, DelegateMuxCallback)"/>try was performed.</param>
		public UnidentifiedDevice(II2CModule i2cModule, I2CPath i2cPath, byte address, IdentificationState state)
		{
			this.State = state;

            this.i2CModule = i2cModule;

			// i2cPath must not be null, since ToString is called on it. The text is captured once
			// in I2CPath's multi-line format, which LoadFromString can parse back; this property
			// hides the base StringI2CPath method, whose format differs.
			this.StringI2CPath = i2cPath.ToString();
			// The setter stores the given path object itself; later reads of I2CPath return clones
			// of it.
			this.I2CPath = i2cPath;
        }
	}
}
