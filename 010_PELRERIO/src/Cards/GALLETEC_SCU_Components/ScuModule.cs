/*
 * Base for every card part in these files: it holds the I2C module and the card path, and gives
 * subclasses EnterSCU and LeaveSCU to bracket chip access. Subclasses supply SetConfiguration and
 * ResetScuModule. The non-empty reset methods call their class's own public setters, which enter
 * and leave the path themselves.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using System;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Class to encapsulate all headphone chips and headphone settings.
    /// </summary>
    internal abstract class ScuModule
    {
        /// <summary>
        /// Gets the<see cref="II2CModule"/>
        /// </summary>
        public II2CModule I2CModule { get; }
        /// <summary>
        /// Gets the<see cref="I2CPath"/>
        /// </summary>
        public I2CPath I2CPath { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuModule"/> class.
        /// </summary>
        /// <param name="i2CModule">The <see cref="II2CModule"/>.</param>
        /// <param name="i2CPath">The <see cref="I2CPath"/> path to enter the <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.</param>
        public ScuModule(II2CModule i2CModule, I2CPath i2CPath)
        {
            // Both arguments are checked in the constructor, so an instance never holds a null
            // module or path. The exception names the rejected parameter.
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
            I2CPath = i2CPath ?? throw new ArgumentNullException("i2CPath");
        }

        /// <summary>
        /// All needed instructions to set up the chip.
        /// </summary>
        internal abstract void SetConfiguration();

        /// <summary>
        /// Resets the headphone module.
        /// </summary>
        internal abstract void ResetScuModule();

        /// <summary>
        /// Enters the <see cref="I2CPath"/> of an <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.
        /// </summary>
        public void EnterSCU()
        {
            // Each subclass public method calls this before touching its chips and calls LeaveSCU
            // after its last chip access.
            I2CPath.Enter();
        }

        /// <summary>
        /// Leaves the <see cref="I2CPath"/> of an <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.
        /// </summary>
        public void LeaveSCU()
        {
            I2CPath.Leave();
        }
    }
}
