using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using System.Collections.Generic;
using PELRERIO.Cards.Components;
using PELRERIO.Cards.Path;
using PELRERIO.Cards.Modules;
using PELRERIO.Utilities;
using PELRERIO.Circuits.Chips.CYBC9520A;

namespace PELRERIO.Cards
{
    /// <summary>
    /// I²C registers interface of the ADQ61
    /// </summary>
    public class ADQ_61 : I2CDevice
    {
        private readonly I2CPath i2CPath = null;
        private CYBC9520A cYBC9520A;
        private Eeprom eeprom;
        public ADQ_61(II2CModule i2CModule, I2CPath i2CPath, List<ItemHeader> data)
        {
            this.i2CModule = i2CModule ?? throw new System.ArgumentNullException("i2CModule");

            if (i2CPath == null)
            {
                i2CPath = new I2CPath(i2CModule);
            }
            this.i2CPath = i2CPath;

            this.I2CPath = i2CPath;

            this.data = data;
            foreach (ItemHeader item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    FactorySignature = ((FactorySignature)item).Signature;
                    break;
                }
            }

            eeprom = new Eeprom(i2CModule, 0x50, i2CPath);

            cYBC9520A = new CYBC9520A(i2CModule, 0x20);
            // The factory holds the module while it builds the card, so only the path is entered here.
            this.i2CPath.Enter();
            // Initialize I/O Expander chip to do what we need. Doing it here instead of in the DLL allow the flexibility to do what we want at higher level of abstraction
            // Set 4 lower bits as outputs and 4 higher bits as inputs
            cYBC9520A.SetOutConfig(0, 0x0F);
            cYBC9520A.SetOutConfig(1, 0x0F);
            this.i2CPath.Leave();
        }
        public void Reset()
        {
            // We don't really have a true reset...
            // Initialize to 0 in case the DO6 is enabled and powers the analog chips that could have I/O pins in an undesired state
            WriteDO(0x00);
        }
        public void ReadDI(out byte values)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                cYBC9520A.Get(0, out byte Anib);
                cYBC9520A.Get(1, out byte Bnib);
                values = (byte)((Bnib & 0x0F) << 4 | (Anib & 0x0F));

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public void ReadDO(out byte values)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                cYBC9520A.Get(0, out byte Anib);
                cYBC9520A.Get(1, out byte Bnib);
                values = (byte)(Anib & 0xF0);
                values = values.SetBit(0, Bnib.GetBit(7));
                values = values.SetBit(1, Bnib.GetBit(6));
                values = values.SetBit(2, Bnib.GetBit(5));
                values = values.SetBit(3, Bnib.GetBit(4));

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public void WriteDO(byte values)
        {
            try
            {
                i2CModule.Acquire();
                i2CPath.Enter();

                byte Anib = (byte)(values & 0xF0);
                byte Bnib = 0x0;
                Bnib = Bnib.SetBit(7, values.GetBit(0));
                Bnib = Bnib.SetBit(6, values.GetBit(1));
                Bnib = Bnib.SetBit(5, values.GetBit(2));
                Bnib = Bnib.SetBit(4, values.GetBit(3));

                cYBC9520A.Set(0, Anib);
                cYBC9520A.Set(1, Bnib);

                i2CPath.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public void WriteEeprom(ushort address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        [System.Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                i2CModule.Release();
            }
        }
    }
}
