/*
 * Switches eight relays, writes a digital output byte and reads a digital input byte through a
 * PCA9698 expander passed in by the caller. Relays sit on port four, with Relay0 on bit 7 down to
 * Relay7 on bit 0, and the two private helpers convert between that byte and the Relay flags.
 * Every public method brackets its expander access with EnterCDI/LeaveCDI, and Reset wraps a
 * SetRelays call that does the same.
 */
using GALLETEC_CDI_BB_Rev2;
using PELRERIO.Cards.GALLETEC_CDI_Components;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.GALLETEC_CDI_Rev2_Components
{
    internal class CdiRelaysAndDigitalPorts : CdiModule
    {
        PCA9698 pCA9698;
        public CdiRelaysAndDigitalPorts(Interface_I2CModule i2CModule, I2CPath i2CPath, PCA9698 pCA9698) : base(i2CModule, i2CPath)
        {
            this.pCA9698 = pCA9698;
        }
        /// <summary>
        /// Switches every relay off; the CDI access is entered here and again inside SetRelays.
        /// </summary>
        public void Reset()
        {
            EnterCDI();
            SetRelays(Relay.All, GlobalEnums.Mode.Off);
            LeaveCDI();
        }
        internal override void ResetCdiModule()
        {
        }

        /// <summary>
        /// Sets the first position as an input and the second and fifth as outputs, matching
        /// ReadDI, WriteDO/ReadDO and the relay byte; DoNothing leaves the third and fourth, which
        /// CdiINA sets up.
        /// </summary>
        internal override void SetConfiguration()
        {
            EnterCDI();
            pCA9698.SetOutStructureConfig(PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.Source);//push-pull vs. opendrain 
            pCA9698.SetOutConfig(PCA9698.OutConfig.Input, PCA9698.OutConfig.Output, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.Output);//out vs in 
            LeaveCDI();
        }

        public void GetRelays(out Relay relays)
        {
            EnterCDI();
            byte pA, pB, pC, pD, pE;
            // The fifth value from GetPorts is the relay byte; it lands in the local named pA, and
            // that local is the one decoded.
            pCA9698.GetPorts(out pB, out pC, out pD, out pE, out pA);//without pre-select  
            PortFourToUintRelayValue(pA, out relays);
            LeaveCDI();
        }

        public void SetRelays(Relay relays, GlobalEnums.Mode mode)
        {
            EnterCDI();
            byte pA, pB, pC, pD, pE;
            // Here the fifth value lands in pD, which is changed and written back to port four;
            // the other locals are never written.
            pCA9698.GetPorts(out pA, out pB, out pE, out pC, out pD);
            switch (mode)
            {
                case GlobalEnums.Mode.On:
                    UintRelayValueToPortFourBytes(relays, ref pD, true);
                    break;
                case GlobalEnums.Mode.Off:
                    UintRelayValueToPortFourBytes(relays, ref pD, false);
                    break;
                // OnExclusiv clears the whole relay byte first, so only the given relays end up
                // on: port four at 0x81 with Relay1 becomes 0x40. A mode not listed writes the
                // byte back unchanged.
                case GlobalEnums.Mode.OnExclusiv:
                    pC = 0;
                    pD = 0;
                    UintRelayValueToPortFourBytes(relays, ref pD, true);
                    break;
            }
            pCA9698.SetPort(PCA9698.Port.Four, pD);
            LeaveCDI();
        }
        private void UintRelayValueToPortFourBytes(Relay relay, ref byte portFour, bool bitOn)
        {
            // Nothing changes unless relay has a bit within 0xFF000000; each flag present then
            // sets or clears its own bit, so Relay0 with bitOn false clears bit 7 (0x80) and
            // leaves the rest.
            if (((long)relay & (long)0XFF000000) > 0)
            {
                if (relay.HasFlag(Relay.Relay0))
                {
                    portFour = portFour.SetBit(7, bitOn);
                }
                if (relay.HasFlag(Relay.Relay1))
                {
                    portFour = portFour.SetBit(6, bitOn);
                }
                if (relay.HasFlag(Relay.Relay2))
                {
                    portFour = portFour.SetBit(5, bitOn);
                }
                if (relay.HasFlag(Relay.Relay3))
                {
                    portFour = portFour.SetBit(4, bitOn);
                }
                if (relay.HasFlag(Relay.Relay4))
                {
                    portFour = portFour.SetBit(3, bitOn);
                }
                if (relay.HasFlag(Relay.Relay5))
                {
                    portFour = portFour.SetBit(2, bitOn);
                }
                if (relay.HasFlag(Relay.Relay6))
                {
                    portFour = portFour.SetBit(1, bitOn);
                }
                if (relay.HasFlag(Relay.Relay7))
                {
                    portFour = portFour.SetBit(0, bitOn);
                }
            }
        }
        /// <summary>
        /// Inverse of the mapping above: 0x81 decodes to Relay0 | Relay7, and 0x00 stays
        /// Relay.None.
        /// </summary>
        private void PortFourToUintRelayValue(byte portFour, out Relay relay)
        {
            relay = Relay.None;
            if (((byte)portFour).GetBit(7))
            {
                relay = relay | Relay.Relay0;
            }
            if (((byte)portFour).GetBit(6))
            {
                relay = relay | Relay.Relay1;
            }
            if (((byte)portFour).GetBit(5))
            {
                relay = relay | Relay.Relay2;
            }
            if (((byte)portFour).GetBit(4))
            {
                relay = relay | Relay.Relay3;
            }
            if (((byte)portFour).GetBit(3))
            {
                relay = relay | Relay.Relay4;
            }
            if (((byte)portFour).GetBit(2))
            {
                relay = relay | Relay.Relay5;
            }
            if (((byte)portFour).GetBit(1))
            {
                relay = relay | Relay.Relay6;
            }
            if (((byte)portFour).GetBit(0))
            {
                relay = relay | Relay.Relay7;
            }
        }

        /// <summary>
        /// All eight output bits are replaced at once; to change a single bit, read the byte with
        /// ReadDO first.
        /// </summary>
        public void WriteDO(byte data)
        {
            EnterCDI();
            pCA9698.SetPort(PCA9698.Port.One, (byte)data);
            LeaveCDI();
        }
        public void ReadDO(out byte data)
        {
            EnterCDI();
            byte pA, pB, pC, pD;
            // The output byte is the second value from GetPorts, and the others are discarded.
            pCA9698.GetPorts(out pA, out data, out pB, out pC, out pD);//without pre-select
            LeaveCDI();
        }
        public void ReadDI(out byte data)
        {
            EnterCDI();
            byte pA, pB, pC, pD;
            pCA9698.GetPorts(out data, out pA, out pB, out pC, out pD);//without pre-select
            LeaveCDI();
        }
    }
}
