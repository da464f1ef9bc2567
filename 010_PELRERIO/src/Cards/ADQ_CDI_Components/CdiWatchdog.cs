/*
 * Wraps a DS1374 chip at I2C address 0x68 as the card's watchdog and passes start, stop and the
 * count value straight through to it. Unlike the relay module, none of these methods calls
 * EnterCDI or LeaveCDI, and both CdiModule overrides are empty.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.DS1374;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal class CdiWatchdog : CdiModule
    {
        public CdiWatchdog(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            DS1374Chip = new DS1374(i2CModule, 0x68);
        }

        public void Start()
        {
            DS1374Chip.Start();
        }
        public void Stop()
        {
            DS1374Chip.Stop();
        }
        public void SetCounts(uint counts)
        {
            DS1374Chip.SetCounts(counts);
        }

        #region CdiCard-Member
        internal override void ResetCdiModule()
        {
        }

        internal override void SetConfiguration()
        {
            // does nothing until now.
        }
        #endregion CdiCard-Member
        public void GetCounts(out uint counts)
        {
            DS1374Chip.GetCounts(out counts);
        }

        public DS1374 DS1374Chip
        {
            get;
            private set;
        }
    }
}
