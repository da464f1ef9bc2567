/*
 * Drives three PCA9698 port expanders that share one I2C module. One expander holds digital
 * outputs, one holds digital inputs, and a mixed one has its fifth port used as an audio selector.
 * Every public method wraps its expander calls in EnterCDI and LeaveCDI from CdiModule, so the I2C
 * path is entered before any register access and left afterwards. SetConfiguration fixes the
 * directions of the output and input expanders; the mixed expander's direction is set per port
 * through SetConfig instead. Ports 0–3 map to the four DUTs, and port 4 is handled apart.
 */
using static PELRERIO.Cards.ADQ_CDI_BB;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal class CdiDigitalPorts : CdiModule
    {
        private PCA9698 pCA9698_DI;

        private PCA9698 pCA9698_DO;

        private PCA9698 pCA9698_DIO;

        public CdiDigitalPorts(II2CModule i2CModule, I2CPath i2CPath) : base(i2CModule, i2CPath)
        {
            // The three expanders share i2CModule and differ only in the number passed here, which
            // tells them apart on that module.
            pCA9698_DO = new PCA9698(i2CModule, 89);
            pCA9698_DI = new PCA9698(i2CModule, 90);
            pCA9698_DIO = new PCA9698(i2CModule, 91);
        }

        public void GetDigitalPortConfiguations(out PCA9698.OutConfig outConfigDuT0,
                                                out PCA9698.OutConfig outConfigDuT1,
                                                out PCA9698.OutConfig outConfigDuT2,
                                                out PCA9698.OutConfig outConfigDuT3,
                                                out PCA9698.OutStructureConfig outStructureDuT0,
                                                out PCA9698.OutStructureConfig outStructureDuT1,
                                                out PCA9698.OutStructureConfig outStructureDuT2,
                                                out PCA9698.OutStructureConfig outStructureDuT3)
        {
            EnterCDI();
            // Port 4's settings are read along with ports 0–3 and then dropped, because only the
            // four DUT ports are reported.
            pCA9698_DIO.GetOutConfig(out outConfigDuT0, out outConfigDuT1, out outConfigDuT2, out outConfigDuT3,
                                    out PCA9698.OutConfig outConfig4);
            pCA9698_DIO.GetOutStructureConfig(out outStructureDuT0, out outStructureDuT1, out outStructureDuT2, out outStructureDuT3,
                                            out PCA9698.OutStructureConfig outConfig4_1);
            LeaveCDI();
        }

        /// <summary>
        /// Both settings are written inside one Enter/Leave pair. port goes straight to the DIO
        /// expander, so a value of 4 reaches the audio selector port.
        /// </summary>
        public void SetConfig(uint port, PCA9698.OutConfig outConfig, PCA9698.OutStructureConfig outStructureConfig)
        {
            EnterCDI();
            pCA9698_DIO.SetOutConfig(port, outConfig);
            pCA9698_DIO.SetOutStructureConfig(port, outStructureConfig);
            LeaveCDI();
        }

        public void WriteDO(DUT dut, byte data)
        {
            EnterCDI();
            // The DUT value is cast straight to a port index, so each DUT owns one whole 8-bit
            // port and this write replaces all eight bits of it.
            pCA9698_DO.SetPort((uint)dut, data);
            LeaveCDI();
        }

        public void ReadDO(out byte data0, out byte data1, out byte data2, out byte data3)
        {
            EnterCDI();
            // GetPorts returns all five ports in one call; the fifth value is discarded here and
            // in the two readers below.
            pCA9698_DO.GetPorts(out data0, out data1, out data2, out data3, out byte output);
            LeaveCDI();
        }

        public void ReadDI(out byte data0, out byte data1, out byte data2, out byte data3)
        {
            EnterCDI();
            pCA9698_DI.GetPorts(out data0, out data1, out data2, out data3, out byte output);
            LeaveCDI();
        }

        public void WriteDIO(DUT dut, byte data)
        {
            EnterCDI();
            pCA9698_DIO.SetPort((uint)dut, data);
            LeaveCDI();
        }

        public void ReadDIO(out byte data0, out byte data1, out byte data2, out byte data3)
        {
            EnterCDI();
            pCA9698_DIO.GetPorts(out data0, out data1, out data2, out data3, out byte output);
            LeaveCDI();
        }

        public void SelectAudioPort(bool enable, uint dut = 0)
        {
            // Bit 0 is the enable flag and bits 1–2 hold the DUT. Shift binds tighter than OR, so
            // enable with dut 2 gives (2 << 1) | 1 = 5, while disabling writes 0 and ignores dut.
            byte data = (byte)(enable ? dut << 1 | 0x01 : 0x00);
            EnterCDI();
            pCA9698_DIO.SetPort(4, data);
            LeaveCDI();
        }

        public void ReadAudioPort(out bool enable, out uint dut)
        {
            EnterCDI();
            pCA9698_DIO.GetPort(4, out byte data);
            LeaveCDI();
            enable = (data & 0x01) == 0x01;
            // Only bits 1–2 are decoded, so a dut above 3 does not read back as written: dut 4
            // writes 9 and reads back as dut 0 with enable true.
            dut = (uint)((data & 0x06) >> 1);
        }

        internal override void ResetCdiModule()
        {
        }
        internal override void SetConfiguration()
        {
            EnterCDI();

            // Ports 0–3 of the DO expander become sourcing outputs and those of the DI expander
            // become inputs. Port 4 gets DoNothing on both, so it keeps whatever it had. Structure
            // is written before direction on each chip.
            pCA9698_DO.SetOutStructureConfig(
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.Source,
                PCA9698.OutStructureConfig.DoNothing);

            pCA9698_DO.SetOutConfig(PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.Output,
                                    PCA9698.OutConfig.DoNothing);

            pCA9698_DI.SetOutStructureConfig(
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.Source,
                        PCA9698.OutStructureConfig.DoNothing);
            pCA9698_DI.SetOutConfig(PCA9698.OutConfig.Input,
                                    PCA9698.OutConfig.Input,
                                    PCA9698.OutConfig.Input,
                                    PCA9698.OutConfig.Input,
                                    PCA9698.OutConfig.DoNothing);

            LeaveCDI();
        }
    }
}
