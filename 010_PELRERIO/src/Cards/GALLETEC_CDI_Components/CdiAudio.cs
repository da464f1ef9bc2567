/*
 * A CdiModule with no behaviour of its own: the constructor only hands the I2C module and path to
 * the base, and both overrides are empty.
 */
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal class CdiAudio : CdiModule
    {
        public CdiAudio(II2CModule i2CModule, I2CPath i2CPath) :base(i2CModule, i2CPath)
        {
        }

        internal override void ResetCdiModule()
        {
        }

        internal override void SetConfiguration()
        {
        }
    }
}
