/*
 * Placeholder device that records why identification failed, together with the text form of its
 * I2C path.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using System.ComponentModel;

namespace PELRERIO.Cards
{
    public class UnidentifiedDevice : I2CDevice
    {
        /// <summary>
        /// Each value's Description attribute holds readable text for display.
        /// </summary>
        public enum IdentificationState
        {
            [Description("EEPROM at 0x50 unformatted")]
            Eeprom50Unformated,
            [Description("EEPROM at 0x50 not found")]
            Eeprom50NoneDetected,
            [Description("EEPROM at 0x52 unformatted")]
            Eeprom52Unformated,
            [Description("EEPROM at 0x52 not found")]
            Eeprom52NoneDetected,
            [Description("Unknown state")]
            Unknown
        }

        #region properties
        public IdentificationState State { get; private set; }
        /// <summary>
        /// Hides the inherited StringI2CPath method with a property. It holds the multi-line
        /// I2CPath.ToString text, not the "path: " form.
        /// </summary>
        public string StringI2CPath { get; private set; } = null;
        #endregion

        #region constructors
        /// <summary>
        /// i2cPath must not be null, because only its text is kept. The base path field stays
        /// unset, so the inherited StringI2CPath() method returns "-".
        /// </summary>
        public UnidentifiedDevice(Interface_I2CModule i2cModule, I2CPath i2cPath, byte address, IdentificationState state)
        {
            State = state;
            this.i2CModule = i2cModule;
            StringI2CPath = i2cPath.ToString();
        }
        #endregion
    }
}
