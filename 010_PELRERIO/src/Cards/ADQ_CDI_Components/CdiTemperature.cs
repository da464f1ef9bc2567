/*
 * Reads temperature data for one of four DUTs from four MCP960X converters, one per DUT at a fixed
 * I2C address. GetMeasurement enters the I2C path, picks the chip through Chip, has that chip
 * enter, and reads the hot and cold raw temperatures, the status flags and each alert's setting.
 * It then converts the raw values with the static ConvertDigitalToAnalog and leaves the path.
 * Configuration and reset do no chip work.
 */
using static PELRERIO.Cards.ADQ_CDI_BB;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.MCP960X;

namespace PELRERIO.Cards.ADQ_CDI_Components
{
    internal class CdiTemperature : CdiModule
    {
        II2CModule i2cModule;
        I2CPath i2cPath;
        public CdiTemperature(II2CModule i2cModule, I2CPath i2cPath): base(i2cModule,i2cPath)
        {
            this.i2cModule = i2cModule;
            this.i2cPath = I2CPath;
            // Dut0 to Dut3 map in order to addresses 0x67, 0x62, 0x65 and 0x60, which is the order
            // Chip selects them in.
            MCP960X_0 = new MCP960X(i2cModule, 0x67);
            MCP960X_1 = new MCP960X(i2cModule, 0x62);
            MCP960X_2 = new MCP960X(i2cModule, 0x65);
            MCP960X_3 = new MCP960X(i2cModule, 0x60);
        }

        public void GetMeasurement(DUT dut, out double tempHot, out double tempCold, out bool openCircuit,
                                    out bool shortCircuit, out bool alert0, out bool alert1, out bool alert2, out bool alert3,
                                    out bool alertSet0, out bool alertSet1, out bool alertSet2, out bool alertSet3)
        {
            // Every output gets a default first; on a normal return, each one is overwritten by
            // the chip reads below.
            tempHot = 0.0;
            tempCold = 0.0;
            openCircuit = true;
            shortCircuit = true;
            alert0 = true;
            alert1 = true;
            alert2 = true;
            alert3 = true;
            alertSet0 = true;
            alertSet1 = true;
            alertSet2 = true;
            alertSet3 = true;

            i2cPath.Enter();

            MCP960X DutMCP = Chip(dut);
            DutMCP.Enter();
            DutMCP.GetTemperature(out short rawHot, MCP960X.TemperatureType.Hot);
            DutMCP.GetTemperature(out short rawCold, MCP960X.TemperatureType.Cold);
            DutMCP.GetStatus(out openCircuit, out shortCircuit, out alert0, out alert1, out alert2, out alert3);
            alertSet0 = DutMCP.IsAlertSharp(MCP960X.Alerts.Alert0);
            alertSet1 = DutMCP.IsAlertSharp(MCP960X.Alerts.Alert1);
            alertSet2 = DutMCP.IsAlertSharp(MCP960X.Alerts.Alert2);
            alertSet3 = DutMCP.IsAlertSharp(MCP960X.Alerts.Alert3);
            // The conversion is static and works on raw values already read, so it needs no bus
            // access.
            MCP960X.ConvertDigitalToAnalog(rawHot, out tempHot, MCP960X.TemperatureType.Hot);
            MCP960X.ConvertDigitalToAnalog(rawCold, out tempCold, MCP960X.TemperatureType.Cold);

            i2cPath.Leave();
        }
        #region CdiCard-IMeasurement-Member  
        public MCP960X Chip(DUT dut)
        {
            // Returns null for any DUT value other than Dut0 to Dut3.
            switch (dut)
            {
                case DUT.Dut0:
                    return MCP960X_0;
                case DUT.Dut1:
                    return MCP960X_1;
                case DUT.Dut2:
                    return MCP960X_2;
                case DUT.Dut3:
                    return MCP960X_3;
                default:
                    return null;
            }
        }
        #endregion CdiCard-IMeasurement-Member
        public MCP960X MCP960X_0 { get; private set; }
        public MCP960X MCP960X_1 { get; private set; }
        public MCP960X MCP960X_2 { get; private set; }
        public MCP960X MCP960X_3 { get; private set; }

        #region CdiCard-Member
        internal override void ResetCdiModule()
        {
        }

        internal override void SetConfiguration()
        {
            // Only enters and leaves the CDI; no chip is configured.
            EnterCDI();
            LeaveCDI();
        }
        #endregion CdiCard-Member
    }
}
