/*
 * Controls a two-way switch through two pins of a PCA9698 expander: one pin holds the high-speed
 * output disable (true means disabled), and the other selects A-to-B (false) or A-to-C (true).
 * SetPosition clears the disable pin before it sets the select pin, unless told not to. The
 * getters report the pin states read back from the expander.
 */
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Circuits.Chips.HD3SS6126
{
    internal class HD3SS6126_40BitChip
    {
        public enum Position
        {
            AtoB = 0,
            AtoC = 1
        }

        private readonly PCA9698.PCA9698 pca9698;
        private readonly PCA9698.PCA9698.Pin pinHS_OE;
        private readonly PCA9698.PCA9698.Pin pinSEL;

        public HD3SS6126_40BitChip(PCA9698.PCA9698 pca9698, PCA9698.PCA9698.Pin pinHS_OE, PCA9698.PCA9698.Pin pinSEL)
        {
            this.pca9698 = pca9698;
            this.pinHS_OE = pinHS_OE;
            this.pinSEL = pinSEL;
        }

        public void SetHSOutputDisable(bool disable = true)
        {
            pca9698.TogglePin(pinHS_OE, disable);
        }

        public bool GetHSOutputDisabled()
        {
            return pca9698.GetPinToggled(pinHS_OE);
        }

        /// <summary>
        /// With enableHSOutput false the disable pin keeps its current state, so a disabled output
        /// stays disabled while the select pin changes.
        /// </summary>
        public void SetPosition(Position channel, bool enableHSOutput = true)
        {
            if (enableHSOutput)
            {
                pca9698.TogglePin(pinHS_OE, false);
            }
            switch (channel)
            {
                case Position.AtoB:
                    pca9698.TogglePin(pinSEL, false);
                    break;
                case Position.AtoC:
                    pca9698.TogglePin(pinSEL, true);
                    break;
            }
        }

        public Position GetPosition()
        {
            return  pca9698.GetPinToggled(pinSEL) ? Position.AtoC : Position.AtoB;
        }
    }
}
