/*
 * Reads and switches eight accessory power-supply relays whose states are the bits of one port of
 * a PCA9698 expander reached over I2C. The public calls read that port byte, map it to or from
 * RelayAPS flags through a fixed bit table, and write it back, each call wrapped between EnterSCU
 * and LeaveSCU. The ScuModule overrides make that port an output and turn every relay off on
 * reset.
 */
using System;
using System.Linq;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Path;
using static PELRERIO.Cards.ADQ_SCU_BB;
using PELRERIO.Utilities;
namespace PELRERIO.Cards.ADQ_SCU_Components
{
    class ScuAccessoryPowerSupply : ScuModule
    {
        #region Privates
        private PCA9698 pCA9698;
        #endregion

        #region Constructor
        public ScuAccessoryPowerSupply(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // The expander uses the same I2C module that is passed to the base constructor.
            pCA9698 = new PCA9698(i2CModule, 0x13);
        }
        #endregion

        #region Methods
        public void GetAccessoryPowerSupplyRelay(out RelayAPS relay)
        {
            EnterSCU();

            byte portByte;
            // Only Port.Two is read; its eight bits are the eight relays.
            pCA9698.GetPort(PCA9698.Port.Two, out portByte);

            relay = GetRelayFromByte(portByte);

            LeaveSCU();
        }
        public void SetAccessoryPowerSupplyRelay(RelayAPS relay, GlobalEnums.Mode mode)
        {
            // Rejects RelayAPS.None before any bus access, so an empty selection never reaches the
            // expander.
            if(BitOperations.CountBits((byte)relay, true) < 1) { throw new ArgumentException("At least one relay must be selected"); }

            EnterSCU();

            byte portByte;
            // The current byte is read first so that On and Off change only the selected bits and
            // keep the others. OnExclusiv discards it and starts from 0x00, which switches every
            // unselected relay off; for example, relays 0 and 4 on followed by OnExclusiv for
            // relay 1 leaves only bit position 1 set.
            pCA9698.GetPort(PCA9698.Port.Two, out portByte);
            switch (mode)
            {
                case GlobalEnums.Mode.OnExclusiv:
                    portByte = SetByteFromRelay(0x00, relay, true);
                    break;
                case GlobalEnums.Mode.Off:
                    portByte = SetByteFromRelay(portByte, relay, false);
                    break;
                case GlobalEnums.Mode.On:
                    portByte = SetByteFromRelay(portByte, relay, true);
                    break;
                default:
                    throw new ArgumentException("Invalid Mode");
            }

            // The whole port byte is written back in one call.
            pCA9698.SetPort(PCA9698.Port.Two, portByte);

            LeaveSCU();
        }
        #endregion

        #region Backend
        internal override void SetConfiguration()
        {
            // Only the third of the five port settings is Output; every relay read and write in
            // this class goes through Port.Two.
            pCA9698.SetOutConfig(PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.Output, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
        }
        internal override void ResetScuModule() 
        {
            // Uses the normal setter, so All passes the at-least-one check and the write is
            // wrapped by EnterSCU and LeaveSCU.
            SetAccessoryPowerSupplyRelay(RelayAPS.All, GlobalEnums.Mode.Off);
        }
        /// <summary>
        /// Relays 0-3 map to bit positions 0-3, but relays 4-7 map in reverse to positions 7-4, so
        /// RUAcc4 is position 7 and RUAcc7 is position 4. GetRelayFromByte uses the same table, and
        /// the two must change together.
        /// </summary>
        private byte SetByteFromRelay(byte oldPortByte, RelayAPS relay, bool bitOn) //Used by SetAccessoryPowerSupplyRelay
        {
            if (relay.HasFlag(RelayAPS.RUAcc0)) { oldPortByte = BitOperations.SetBit(oldPortByte, 0, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc1)) { oldPortByte = BitOperations.SetBit(oldPortByte, 1, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc2)) { oldPortByte = BitOperations.SetBit(oldPortByte, 2, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc3)) { oldPortByte = BitOperations.SetBit(oldPortByte, 3, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc4)) { oldPortByte = BitOperations.SetBit(oldPortByte, 7, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc5)) { oldPortByte = BitOperations.SetBit(oldPortByte, 6, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc6)) { oldPortByte = BitOperations.SetBit(oldPortByte, 5, bitOn); }
            if (relay.HasFlag(RelayAPS.RUAcc7)) { oldPortByte = BitOperations.SetBit(oldPortByte, 4, bitOn); }
            return oldPortByte;
        }
        /// <summary>
        /// Inverse of SetByteFromRelay: each set bit position adds its relay flag, so a byte with
        /// only positions 0 and 7 set yields RUAcc0 | RUAcc4.
        /// </summary>
        private RelayAPS GetRelayFromByte(byte portByte) //Used by GetAccessoryPowerSupplyRelay
        {
            RelayAPS ret = RelayAPS.None;

            if (BitOperations.GetBit(portByte, 0)) { ret |= RelayAPS.RUAcc0; }
            if (BitOperations.GetBit(portByte, 1)) { ret |= RelayAPS.RUAcc1; }
            if (BitOperations.GetBit(portByte, 2)) { ret |= RelayAPS.RUAcc2; }
            if (BitOperations.GetBit(portByte, 3)) { ret |= RelayAPS.RUAcc3; }
            if (BitOperations.GetBit(portByte, 7)) { ret |= RelayAPS.RUAcc4; }
            if (BitOperations.GetBit(portByte, 6)) { ret |= RelayAPS.RUAcc5; }
            if (BitOperations.GetBit(portByte, 5)) { ret |= RelayAPS.RUAcc6; }
            if (BitOperations.GetBit(portByte, 4)) { ret |= RelayAPS.RUAcc7; }
            return ret;
        }
        #endregion
    }
}
