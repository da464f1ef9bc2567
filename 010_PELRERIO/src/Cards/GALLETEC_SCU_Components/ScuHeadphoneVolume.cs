/*
 * Passes a headphone volume and bass setting to a MAX9723 chip, wrapping the call in EnterSCU and
 * LeaveSCU so the chip is reached through the card path.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.MAX9723;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Class to encapsulate the <see cref="ScuHeadphoneVolume"/>
    /// </summary>
    internal class ScuHeadphoneVolume : ScuModule
    {
        /// <summary>
        /// The <see cref="MAX9723"/> for <see cref="ADQ_SCU_BB.ADQ_SCU"/> headphone volume
        /// </summary>
        private MAX9723 mAX9723;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuHeadphoneVolume"/> class.
        /// </summary>
        /// <param name="i2CModule">The <see cref="II2CModule"/>.</param>
        /// <param name="path">The <see cref="I2CPath"/> path to enter the <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.</param>
        public ScuHeadphoneVolume(II2CModule i2CModule, I2CPath path) : base(i2CModule, path)
        {
            // I2CModule is the base property, which the base constructor has already set to
            // i2CModule after rejecting null, so this is the same module the other classes pass in
            // directly.
            mAX9723 = new MAX9723(I2CModule, 76);
        }

        /// <summary>
        /// Sets the headphone <see cref="MAX9723.Volume"/>.
        /// </summary>
        /// <param name="volume">The desired headphone <see cref="MAX9723.Volume"/>.</param>
        /// <param name="bassMax">Boolean determining whether the bass is maximised.</param>
        public void SetHeadphoneVolume(MAX9723.Volume volume, bool bassMax)
        {
            EnterSCU();
            // Volume and bass go to the chip unchanged in one call; this class does no range
            // handling of its own.
            mAX9723.SetVolume(volume, bassMax);
            LeaveSCU();
        }

        /// <summary>
        /// Resets <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// Sets the <see cref="MAX9723.Volume"/> to <see cref="MAX9723.Volume.Mute"/>.
        /// </summary>
        internal override void ResetScuModule()
        {
            // Reset mutes the output and turns bass maximising off. It enters and leaves the path
            // itself through SetHeadphoneVolume.
            SetHeadphoneVolume(MAX9723.Volume.Mute, false);
        }

        /// <summary>
        /// All needed instructions to set a specific <see cref="MAX9723.Volume"/> and bass setting in an <see cref="ADQ_SCU_BB.AnalogMuxerHeadphone"/>.
        /// </summary>
        internal override void SetConfiguration()
        {
        }
    }
}
