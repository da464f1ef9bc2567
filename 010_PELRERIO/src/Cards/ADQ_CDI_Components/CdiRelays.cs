/*
 * Switches the sixteen DUT relay flags of a CDI card through ports three and four of a PCA9698
 * expander, with four relays per DUT. Each public operation reads all five ports, edits only ports
 * three and four, and writes those two back. Bus access is bracketed between EnterCDI and LeaveCDI
 * from the CdiModule base. Two private helpers translate between the Relay flags and the two port
 * bytes using one fixed bit layout in both directions, so a value read by GetRelays can be handed
 * back to SetRelays unchanged. SetConfiguration sets up ports three and four and passes DoNothing
 * for ports zero to two.
 */
using System.Linq;
using static PELRERIO.Cards.ADQ_CDI_BB;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal class CdiRelays : CdiModule
    {
        private PCA9698 pCA9698_Relays;

        public CdiRelays(II2CModule i2CModule, I2CPath i2CPath, PCA9698 pCA9698_Relays) : base(i2CModule, i2CPath)
        {
            this.pCA9698_Relays = pCA9698_Relays;
        }

        public void GetRelays(out Relay relays)
        {
            EnterCDI();
            // All five ports come back in one call; only ports three and four hold relay state.
            pCA9698_Relays.GetPorts(out byte portZero, out byte portOne, out byte portTwo, out byte portThree, out byte portFour);
            PortsThreeAndFourToUintRelayValue(portThree, portFour, out relays);
            LeaveCDI();
        }

        public void SetRelays(Relay relays, GlobalEnums.Mode mode)
        {
            EnterCDI();
            // Reads the current state first so that the On and Off modes change only the requested
            // relays and keep every other bit as it was.
            pCA9698_Relays.GetPorts(out byte portZero, out byte portOne, out byte portTwo, out byte portThree, out byte portFour);
            switch (mode)
            {
                case GlobalEnums.Mode.On:
                    UintRelayValueToPortBytesThreeAndFour(relays, ref portThree, ref portFour, true);
                    break;

                case GlobalEnums.Mode.Off:
                    UintRelayValueToPortBytesThreeAndFour(relays, ref portThree, ref portFour, false);
                    break;

                // Clears both ports before setting, so afterwards only the relays named in relays
                // are on. For example, Dut0Relay1 alone leaves port three at 0x02 and port four at
                // 0x00.
                case GlobalEnums.Mode.OnExclusiv:
                    portThree = 0x00;
                    portFour = 0x00;
                    UintRelayValueToPortBytesThreeAndFour(relays, ref portThree, ref portFour, true);

                    break;

                // An unrecognised mode writes both ports back exactly as they were read.
                default:
                    break;
            }
            pCA9698_Relays.SetPort(PCA9698.Port.Three, portThree);
            pCA9698_Relays.SetPort(PCA9698.Port.Four, portFour);
            LeaveCDI();
        }

        public void Reset()
        {
            EnterCDI();
            // SetRelays performs its own EnterCDI and LeaveCDI, so this call runs inside a second
            // pair of the same calls.
            SetRelays(Relay.All, GlobalEnums.Mode.Off);
            LeaveCDI();
        }

        /// <summary>
        /// Port three bits 0–3 are Dut0 relays 0–3 and bits 4–7 are Dut1 relays 0–3; port four
        /// holds Dut2 and Dut3 in the same order. bitOn chooses whether flagged bits are set or
        /// cleared, and unflagged bits are never touched. For example, Dut1Relay2 with bitOn true
        /// turns port three 0x01 into 0x41.
        /// </summary>
        private void UintRelayValueToPortBytesThreeAndFour(Relay relay, ref byte portThree, ref byte portFour, bool bitOn)
        {
            // Skips port three entirely when relay has no bit in 0x00FF0000.
            if (((int)relay & 0xFF0000) > 0)
            {
                if (relay.HasFlag(Relay.Dut0Relay0))
                {
                    portThree = BitOperations.SetBit(portThree, 0, bitOn);
                }
                if (relay.HasFlag(Relay.Dut0Relay1))
                {
                    portThree = BitOperations.SetBit(portThree, 1, bitOn);
                }
                if (relay.HasFlag(Relay.Dut0Relay2))
                {
                    portThree = BitOperations.SetBit(portThree, 2, bitOn);
                }
                if (relay.HasFlag(Relay.Dut0Relay3))
                {
                    portThree = BitOperations.SetBit(portThree, 3, bitOn);
                }
                if (relay.HasFlag(Relay.Dut1Relay0))
                {
                    portThree = BitOperations.SetBit(portThree, 4, bitOn);
                }
                if (relay.HasFlag(Relay.Dut1Relay1))
                {
                    portThree = BitOperations.SetBit(portThree, 5, bitOn);
                }
                if (relay.HasFlag(Relay.Dut1Relay2))
                {
                    portThree = BitOperations.SetBit(portThree, 6, bitOn);
                }
                if (relay.HasFlag(Relay.Dut1Relay3))
                {
                    portThree = BitOperations.SetBit(portThree, 7, bitOn);
                }
            }

            // 0xFF000000 is a uint literal, so the int is widened to long before masking. The
            // result therefore stays non-negative even when bit 31 of relay is set, and the > 0
            // test still works for the top byte.
            if (((int)relay & 0xFF000000) > 0)
            {
                if (relay.HasFlag(Relay.Dut2Relay0))
                {
                    portFour = BitOperations.SetBit(portFour, 0, bitOn);
                }
                if (relay.HasFlag(Relay.Dut2Relay1))
                {
                    portFour = BitOperations.SetBit(portFour, 1, bitOn);
                }
                if (relay.HasFlag(Relay.Dut2Relay2))
                {
                    portFour = BitOperations.SetBit(portFour, 2, bitOn);
                }
                if (relay.HasFlag(Relay.Dut2Relay3))
                {
                    portFour = BitOperations.SetBit(portFour, 3, bitOn);
                }
                if (relay.HasFlag(Relay.Dut3Relay0))
                {
                    portFour = BitOperations.SetBit(portFour, 4, bitOn);
                }
                if (relay.HasFlag(Relay.Dut3Relay1))
                {
                    portFour = BitOperations.SetBit(portFour, 5, bitOn);
                }
                if (relay.HasFlag(Relay.Dut3Relay2))
                {
                    portFour = BitOperations.SetBit(portFour, 6, bitOn);
                }
                if (relay.HasFlag(Relay.Dut3Relay3))
                {
                    portFour = BitOperations.SetBit(portFour, 7, bitOn);
                }
            }
        }

        /// <summary>
        /// Builds the flags from None, so the result reflects only ports three and four, bit for
        /// bit the reverse of the mapping above.
        /// </summary>
        private void PortsThreeAndFourToUintRelayValue(byte portThree, byte portFour, out Relay relay)
        {
            relay = Relay.None;
            if (BitOperations.GetBit(portThree, 0))
            {
                relay |= Relay.Dut0Relay0;
            }
            if (BitOperations.GetBit(portThree, 1))
            {
                relay |= Relay.Dut0Relay1;
            }
            if (BitOperations.GetBit(portThree, 2))
            {
                relay |= Relay.Dut0Relay2;
            }
            if (BitOperations.GetBit(portThree, 3))
            {
                relay |= Relay.Dut0Relay3;
            }
            if (BitOperations.GetBit(portThree, 4))
            {
                relay |= Relay.Dut1Relay0;
            }
            if (BitOperations.GetBit(portThree, 5))
            {
                relay |= Relay.Dut1Relay1;
            }
            if (BitOperations.GetBit(portThree, 6))
            {
                relay |= Relay.Dut1Relay2;
            }
            if (BitOperations.GetBit(portThree, 7))
            {
                relay |= Relay.Dut1Relay3;
            }

            if (BitOperations.GetBit(portFour, 0))
            {
                relay |= Relay.Dut2Relay0;
            }
            if (BitOperations.GetBit(portFour, 1))
            {
                relay |= Relay.Dut2Relay1;
            }
            if (BitOperations.GetBit(portFour, 2))
            {
                relay |= Relay.Dut2Relay2;
            }
            if (BitOperations.GetBit(portFour, 3))
            {
                relay |= Relay.Dut2Relay3;
            }
            if (BitOperations.GetBit(portFour, 4))
            {
                relay |= Relay.Dut3Relay0;
            }
            if (BitOperations.GetBit(portFour, 5))
            {
                relay |= Relay.Dut3Relay1;
            }
            if (BitOperations.GetBit(portFour, 6))
            {
                relay |= Relay.Dut3Relay2;
            }
            if (BitOperations.GetBit(portFour, 7))
            {
                relay |= Relay.Dut3Relay3;
            }
        }

        #region CdiCard-Member
        internal override void ResetCdiModule()
        {
        }

        internal override void SetConfiguration()
        {
            EnterCDI();
            // Ports three and four, which carry the relays, get the Source output structure first
            // and then the Output direction.
            pCA9698_Relays.SetOutStructureConfig(PCA9698.OutStructureConfig.DoNothing
                                                ,PCA9698.OutStructureConfig.DoNothing
                                                ,PCA9698.OutStructureConfig.DoNothing
                                                ,PCA9698.OutStructureConfig.Source
                                                ,PCA9698.OutStructureConfig.Source);
            pCA9698_Relays.SetOutConfig(PCA9698.OutConfig.DoNothing
                                                ,PCA9698.OutConfig.DoNothing
                                                ,PCA9698.OutConfig.DoNothing
                                                ,PCA9698.OutConfig.Output
                                                ,PCA9698.OutConfig.Output);
            LeaveCDI();

        }
        #endregion CdiCard-Member
    }
}
