/*
 * Base for the CDI component classes: it holds the shared I2C module and path and rejects null for
 * either. Subclasses pair EnterCDI and LeaveCDI around each register access.
 */
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using System;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal abstract class CdiModule
    {
        /// <summary>
        /// Subclasses put their chip setup here and any reset work in ResetCdiModule.
        /// </summary>
        internal abstract void SetConfiguration();

        internal abstract void ResetCdiModule();

        public II2CModule I2CModule
        {
            get;
        }

        public I2CPath I2CPath
        {
            get;
        }

        public CdiModule(II2CModule i2CModule, I2CPath i2CPath)
        {
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
            I2CPath = i2CPath ?? throw new ArgumentNullException("i2CPath");
        }

        public void EnterCDI()
        {
            I2CPath.Enter();
        }

        public void LeaveCDI()
        {
            I2CPath.Leave();
        }
    }
}
