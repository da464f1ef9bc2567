/*
 * Abstract base that pairs an I2C module with the path used to reach it. Subclasses supply
 * configuration and reset, and EnterCDI and LeaveCDI pass straight to the path.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using System;

namespace PELRERIO.Cards.GALLETEC_CDI_Rev2_Components
{
    internal abstract class CdiModule
    {
        public II2CModule I2CModule { get; }
        public I2CPath I2CPath { get; }
        abstract internal void SetConfiguration();
        abstract internal void ResetCdiModule();

        /// <summary>
        /// A null for either argument throws ArgumentNullException, so a built instance never has a
        /// null module or path.
        /// </summary>
        public CdiModule(II2CModule i2CModule, I2CPath i2CPath)
        {
            I2CModule = i2CModule ?? throw new ArgumentNullException(nameof(i2CModule));
            I2CPath = i2CPath ?? throw new ArgumentNullException(nameof(i2CPath));
        }

        public void EnterCDI() => I2CPath.Enter();
        public void LeaveCDI() => I2CPath.Leave();
    }
}
