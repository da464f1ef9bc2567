using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;

namespace PELRERIO.Cards.GALLETEC_CDI_Components
{
    internal class CdiAudio : CdiModule
    {
        public CdiAudio(Interface_I2CModule i2CModule, I2CPath i2CPath) :base(i2CModule, i2CPath)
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
