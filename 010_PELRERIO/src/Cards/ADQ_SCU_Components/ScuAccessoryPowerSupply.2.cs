/*
 * Drives eight accessory power relays through port Two of one PCA9698 expander on the module's I2C
 * bus. Each public operation runs between EnterSCU and LeaveSCU. The setter reads port Two,
 * changes only the bits of the selected relays according to the mode, and writes the byte back,
 * while the getter turns the port byte into relay flags. SetConfiguration makes port Two an output
 * and leaves the other ports as they are, and ResetScuModule switches the relays off.
 */
using ADQ_SCU_BB;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;
using System;
using System.Linq;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    internal class ScuAccessoryPowerSupply : ScuModule
    {
        private PCA9698 pCA9698;

        public ScuAccessoryPowerSupply(Interface_I2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            this.pCA9698 = new PCA9698(i2CModule, 19);
        }



        /// <summary>Get state of the relays</summary>
        public void GetAccessoryPowerSupplyRelay(out RelayAPS relay)
        {
            this.EnterSCU();

            this.pCA9698.GetPort(PCA9698.Port.Two, out byte port2Byte);
            relay = this.GetRelayFromByte(port2Byte);

            this.LeaveSCU();
        }

        /// <summary>Set state of the relays</summary>
        public void SetAccessoryPowerSupplyRelay(RelayAPS relay, GlobalEnums.Mode mode)
        {
            // A selection whose byte has no relay bits set is rejected before EnterSCU, so the
            // chip is never touched for an empty selection.
            if (BitOperations.CountBits((byte)relay, true) < 1)
                throw new ArgumentException("At least one relay must be selected");
            this.EnterSCU();

            // Read-modify-write: On and Off keep the bits of unselected relays, so port 0b00000011
            // with On for RUAcc2 gives 0b00000111. OnExclusiv starts from 0 instead and gives
            // 0b00000100, switching every other relay off.
            this.pCA9698.GetPort(PCA9698.Port.Two, out byte port2Byte);
            switch (mode)
            {
                case GlobalEnums.Mode.OnExclusiv: //Turn on only these relay
                    port2Byte = this.SetByteFromRelay(0, relay, true);
                    break;
                case GlobalEnums.Mode.Off: //Turn off these relay
                    port2Byte = this.SetByteFromRelay(port2Byte, relay, false);
                    break;
                case GlobalEnums.Mode.On: //Turn on these relay
                    port2Byte = this.SetByteFromRelay(port2Byte, relay, true);
                    break;
                default:
                    throw new ArgumentException("Invalid Mode");
            }
            this.pCA9698.SetPort(PCA9698.Port.Two, port2Byte);

            this.LeaveSCU();
        }

        internal override void SetConfiguration()
        {
            this.pCA9698.SetOutConfig(
            PCA9698.OutConfig.DoNothing,
            PCA9698.OutConfig.DoNothing,
            PCA9698.OutConfig.Output,
            PCA9698.OutConfig.DoNothing,
            PCA9698.OutConfig.DoNothing);
        }

        internal override void ResetScuModule()
        {
            // Off reads the port first and clears only the bits of the relays contained in All.
            this.SetAccessoryPowerSupplyRelay(RelayAPS.All, GlobalEnums.Mode.Off);
        }

        /// <summary>
        /// Relays 0 to 3 sit on bits 0 to 3, but relays 4 to 7 sit on bits 7 down to 4, e.g. RUAcc4
        /// is bit 7 and RUAcc7 is bit 4. GetRelayFromByte uses the same table, so the two must
        /// change together.
        /// </summary>
        private byte SetByteFromRelay(byte oldPortByte, RelayAPS relay, bool bitOn)
        {
            if (relay.HasFlag(RelayAPS.RUAcc0))
                oldPortByte = BitOperations.SetBit(oldPortByte, 0, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc1))
                oldPortByte = BitOperations.SetBit(oldPortByte, 1, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc2))
                oldPortByte = BitOperations.SetBit(oldPortByte, 2, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc3))
                oldPortByte = BitOperations.SetBit(oldPortByte, 3, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc4))
                oldPortByte = BitOperations.SetBit(oldPortByte, 7, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc5))
                oldPortByte = BitOperations.SetBit(oldPortByte, 6, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc6))
                oldPortByte = BitOperations.SetBit(oldPortByte, 5, bitOn);
            if (relay.HasFlag(RelayAPS.RUAcc7))
                oldPortByte = BitOperations.SetBit(oldPortByte, 4, bitOn);
            return oldPortByte;
        }

        /// <summary>
        /// Inverse of SetByteFromRelay: 0x81 (bits 0 and 7) yields RUAcc0 | RUAcc4, and a zero byte
        /// yields None.
        /// </summary>
        private RelayAPS GetRelayFromByte(byte portByte)
        {
            RelayAPS relay = RelayAPS.None;
            if (BitOperations.GetBit(portByte, 0))
                relay |= RelayAPS.RUAcc0;
            if (BitOperations.GetBit(portByte, 1))
                relay |= RelayAPS.RUAcc1;
            if (BitOperations.GetBit(portByte, 2))
                relay |= RelayAPS.RUAcc2;
            if (BitOperations.GetBit(portByte, 3))
                relay |= RelayAPS.RUAcc3;
            if (BitOperations.GetBit(portByte, 7))
                relay |= RelayAPS.RUAcc4;
            if (BitOperations.GetBit(portByte, 6))
                relay |= RelayAPS.RUAcc5;
            if (BitOperations.GetBit(portByte, 5))
                relay |= RelayAPS.RUAcc6;
            if (BitOperations.GetBit(portByte, 4))
                relay |= RelayAPS.RUAcc7;
            return relay;
        }
    }
}
