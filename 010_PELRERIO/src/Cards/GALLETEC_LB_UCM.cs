/*
 * Combines two UCM boards that share one I2C module into a load box of five modules, numbered 0 to
 * 4, and routes per-module relay, ID and reference-voltage calls to them. The constructor probes
 * each board for INA226 chips. It keeps the board that answers as B and the other as A, builds the
 * INA path from B's path, and creates and configures the five module objects on that path. ID
 * reads hold the I2C module lock while they run, and relay calls go straight to the module object.
 * A 16-bit custom port packs a module's reference relays into the low byte and its load relays
 * into the high byte.
 */
using PELRERIO.Cards.ADQ_LB_UCM_Components;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Chips.INA226;

namespace PELRERIO.Cards
{
    public class ADQ_LB_UCM : LoadBox_I2CDevice
    {
        /// <summary>
        /// Sixteen single-bit channels. GetCustomPort and SetCustomPort use bits 0 to 7 for one
        /// module's reference relays and bits 8 to 15 for its load relays.
        /// </summary>
        public enum ChannelCustom
        {
            [Description("None")]
            None = 0x0000,
            [Description("C0")]
            C0 = 0x0001,
            [Description("C1")]
            C1 = 0x0002,
            [Description("C2")]
            C2 = 0x0004,
            [Description("C3")]
            C3 = 0x0008,
            [Description("C4")]
            C4 = 0x0010,
            [Description("C5")]
            C5 = 0x0020,
            [Description("C6")]
            C6 = 0x0040,
            [Description("C7")]
            C7 = 0x0080,
            [Description("C8")]
            C8 = 0x0100,
            [Description("C9")]
            C9 = 0x0200,
            [Description("C10")]
            C10 = 0x0400,
            [Description("C11")]
            C11 = 0x0800,
            [Description("C12")]
            C12 = 0x1000,
            [Description("C13")]
            C13 = 0x2000,
            [Description("C14")]
            C14 = 0x4000,
            [Description("C15")]
            C15 = 0x8000,
            [Description("All")]
            All = 0xFFFF
        }
        /// <summary>
        /// Eight single-bit channel flags that fit in one byte. Values can be combined, and All
        /// sets every bit.
        /// </summary>
        public enum ChannelLB : byte
        {
            [Description("None")]
            None = 0x00,
            [Description("C0")]
            C0 = 0x01,
            [Description("C1")]
            C1 = 0x02,
            [Description("C2")]
            C2 = 0x04,
            [Description("C3")]
            C3 = 0x08,
            [Description("C4")]
            C4 = 0x10,
            [Description("C5")]
            C5 = 0x20,
            [Description("C6")]
            C6 = 0x40,
            [Description("C7")]
            C7 = 0x80,
            [Description("All")]
            All = 0xFF
        }
        public enum LB_Type
        {
            UCM,
            EXT1,
        }

        /// <summary>
        /// Reference voltage passed to each module's GetID to scale ID readings; at the default of
        /// 12.0 the scale factor is 1.
        /// </summary>
        public double URef { get; set; } = 12.0;
        public LB_Type Type { get; set; }

        public uint FIXED_MODULE_SLOT = 4;
        public double ADQ_LB_EXT1_ID_VOLTAGE = 11.25;

        private ADQ_UCM_X galleTec_UCM_X_A;
        private ADQ_UCM_X galleTec_UCM_X_B_INA;
        /// <summary>
        /// Indexed by module number 0 to 4; GetModule rejects any number above 4.
        /// </summary>
        ADQ_LB_BM_Module[] galleTec_LB_BM_Modules = new ADQ_LB_BM_Module[5];

        public ADQ_UCM_X ADQ_UCM_X_A { get { return galleTec_UCM_X_A; } }

        public ADQ_UCM_X ADQ_UCM_X_B { get { return galleTec_UCM_X_B_INA; } }

        private Path.I2CPath pathINAChips;
        public ADQ_LB_UCM(ADQ_UCM_X galleTec_UCM_X_1, ADQ_UCM_X galleTec_UCM_X_2)
        {
            DebugManager.Debug.InfoWriteLine("GALLETEC LB UCM constructor.", "Function call");
            // Both boards must share one I2C module, and that module becomes this device's module.
            if (!galleTec_UCM_X_1.i2CModule.Equals(galleTec_UCM_X_2.i2CModule))
            {
                throw new ArgumentException($"The UCM boards {nameof(galleTec_UCM_X_1)} and {nameof(galleTec_UCM_X_2)} have not the same I2C module.");
            }
            i2CModule = galleTec_UCM_X_1.i2CModule;
            var i2CPath1 = galleTec_UCM_X_1.I2CPath;
            var i2CPath2 = galleTec_UCM_X_2.I2CPath;
            // The paths must have equal, non-zero length because the last element of each is
            // stripped later and the remaining elements are compared.
            if (i2CPath1.Count() != i2CPath2.Count() || i2CPath1.Count() < 1)
            {
                throw new ArgumentException("At least one of the path from the GALLETEC UCM boards is invalid.");
            }
            // Each probe selects muxer channel 2 at the end of a board's path and reads the INA226
            // at 0x43. Any exception counts as no chip found, and the path is left either way.
            bool isINA1 = false;
            bool isINA2 = false;
            i2CPath1.Enter();
            try
            {
                var muxer = new PCA9546A(I2CModule, i2CPath1.pathElements.Last().address);
                muxer.Set(2);
                INA226 inaGetter = new INA226(I2CModule, 0x43);
                inaGetter.GetBusVoltageRegister(out short _);
                isINA1 = true;
            }
            catch { }
            finally
            {
                i2CPath1.Leave();
            }

            i2CPath2.Enter();
            try
            {
                var muxer = new PCA9546A(I2CModule, i2CPath2.pathElements.Last().address);
                muxer.Set(2);
                INA226 inaGetter = new INA226(I2CModule, 0x43);
                inaGetter.GetBusVoltageRegister(out short _);
                isINA2 = true;
            }
            catch { }
            finally
            {
                i2CPath2.Leave();
            }
            if (isINA1 is false && isINA2 is false)
            {
                DebugManager.Debug.ErrorWriteLine("No INA chips could be found on the GALLETEC UCM boards.", "Exception");
                throw new ArgumentException("Can't find INA226 chips.");
            }
            // The board whose probe succeeded becomes B, the INA side. If both probes succeed,
            // board 1 becomes B. If only board 2 succeeds, board 2 becomes B.
            if (isINA1)
            {
                (galleTec_UCM_X_A, galleTec_UCM_X_B_INA) = (galleTec_UCM_X_2, galleTec_UCM_X_1);
            }
            else
            {
                (galleTec_UCM_X_A, galleTec_UCM_X_B_INA) = (galleTec_UCM_X_1, galleTec_UCM_X_2);
            }
            // With their last elements removed, both paths must match, otherwise construction
            // fails.
            i2CPath1.RemoveLast();
            i2CPath2.RemoveLast();
            if (i2CPath1.Equals(i2CPath2) is false)
            {
                throw new ArgumentException("The I2C paths of the GALLETEC UCM boards in the GALLETEC LB UCM constructor are invalid.");
            }
            // Replaces the last element of B's path with one at the same muxer address and value
            // 0x02, the value the probe passed to Set. Entering this path therefore selects the
            // channel where the INA226 answered.
            pathINAChips = galleTec_UCM_X_B_INA.I2CPath;
            var currentMuxAddress2 = pathINAChips.pathElements.Last().address;
            pathINAChips.RemoveLast();
            pathINAChips.InsertLast(currentMuxAddress2, 0x02, 0x00);
            // All five modules are created and configured while the INA path is entered, because
            // their configuration goes over it.
            pathINAChips.Enter();
            for (uint i = 0; i <= 0x4; i++)
            {
                galleTec_LB_BM_Modules[i] = new ADQ_LB_BM_Module(galleTec_UCM_X_A, galleTec_UCM_X_B_INA, pathINAChips, i);
                galleTec_LB_BM_Modules[i].SetConfiguration();
            }
            pathINAChips.Leave();
            DebugManager.Debug.InfoWriteLine("GALLETEC LB UCM constructor.", "Function exit");
        }

        public void Reset()
        {
            galleTec_UCM_X_A.Reset();
            galleTec_UCM_X_B_INA.Reset();
        }

        /// <summary>
        /// Acquire and Release bracket the module access. Module numbers above 4 throw
        /// ArgumentException before any read.
        /// </summary>
        public void GetPhysicalID(uint module, out double[] voltage, out double tolerance)
        {
            try
            {
                I2CModule.Acquire();
                var galleTec_LB_BM_Module = GetModule(module);
                galleTec_LB_BM_Module.GetPhysicalID(out voltage, out tolerance);
            }
            finally
            {
                I2CModule.Release();
            }
        }
        /// <summary>
        /// Uses the same locking as GetPhysicalID. The current URef is passed so readings are
        /// scaled to 12 V before the table lookup.
        /// </summary>
        public void GetID(uint module, out double[] resistor, out double[] power)
        {
            try
            {
                I2CModule.Acquire();
                var galleTec_LB_BM_Module = GetModule(module);
                galleTec_LB_BM_Module.GetID(URef, out resistor, out power);
            }
            finally
            {
                I2CModule.Release();
            }
        }
        public override void GetRefRelay(uint module, out ChannelLB channel)
        {
            var galleTec_LB_BM_Module = GetModule(module);
            galleTec_LB_BM_Module.GetRefRelay(out channel);
        }

        public override void SetRefRelay(uint module, ChannelLB channel, Constants.GlobalEnums.RelayValue relayValue)
        {
            var galleTec_LB_BM_Module = GetModule(module);
            galleTec_LB_BM_Module.SetRefRelay(channel, relayValue);
        }

        public override void GetLoadRelay(uint module, out ChannelLB channel)
        {
            var galleTec_LB_BM_Module = GetModule(module);
            galleTec_LB_BM_Module.GetLoadRelay(out channel);
        }

        public override void SetLoadRelay(uint module, ChannelLB channel, Constants.GlobalEnums.RelayValue relayValue)
        {
            var galleTec_LB_BM_Module = GetModule(module);
            galleTec_LB_BM_Module.SetLoadRelay(channel, relayValue);
        }

        /// <summary>
        /// Packs the load relays into the high byte and the reference relays into the low byte. For
        /// example, load C0 (0x01) and reference C2 (0x04) give 0x0104, which is C8 | C2.
        /// </summary>
        public void GetCustomPort(uint module, out ChannelCustom bits)
        {
            ChannelLB bitsPortRef = 0x00;
            ChannelLB bitsPortLoad = 0x00;
            var galleTec_LB_BM_Module = GetModule(module);
            galleTec_LB_BM_Module.GetPorts(out bitsPortRef, out bitsPortLoad);
            bits = (ChannelCustom)(((byte)bitsPortLoad << 8) | (byte)bitsPortRef);
        }

        /// <summary>
        /// Does the inverse of GetCustomPort: bits 8 to 15 go to the load relays and bits 0 to 7 to
        /// the reference relays. For example, C9 | C1 (0x0202) sets load C1 and reference C1, both
        /// with the same relay value.
        /// </summary>
        public void SetCustomPort(uint module, ChannelCustom bits, PELRERIO.Cards.Constants.GlobalEnums.RelayValue relayValue)
        {
            ChannelLB bitsPortLoad = (ChannelLB)(byte)((int)bits >> 8);
            ChannelLB bitsPortRef = (ChannelLB)(byte)((int)bits & 0xFF);
            var galleTec_LB_BM_Module = GetModule(module);
            galleTec_LB_BM_Module.SetPorts(bitsPortRef, bitsPortLoad, relayValue);
        }

        /// <summary>
        /// Reads through the base-class overload, using device address 0x4C on the INA path built
        /// in the constructor.
        /// </summary>
        public void GetReferenceVoltage(out double voltage)
        {
            this.GetReferenceVoltage(out voltage, 0x4C, pathINAChips);
        }

        private ADQ_LB_BM_Module GetModule(uint module)
        {
            if (module > 4)
            {
                throw new ArgumentException(nameof(module));
            }
            return galleTec_LB_BM_Modules[module];
        }
    }
}
