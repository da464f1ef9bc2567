namespace PELRERIO.Cards
{
    using PELRERIO.Cards.ADQ_CDI_Components;
    using PELRERIO.Cards.Components;
    using PELRERIO.Cards.Constants;
    using PELRERIO.Cards.Constants.Structures;
    using PELRERIO.Cards.Modules;
    using PELRERIO.Cards.Modules.Interfaces;
    using PELRERIO.Cards.Path;
    using PELRERIO.Circuits.Chips.INA226;
    using PELRERIO.Circuits.Chips.LM75A;
    using PELRERIO.Circuits.Chips.MCP960X;
    using PELRERIO.Circuits.Chips.PCA9698;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Provides a software interface to a list of "Capteur de temperature" boards.
    /// </summary>
    public class ADQ_CDI_BB : I2CDevice
    {
        /// <summary>
        /// List with all distinct modules from the ADQ_CDI_BB board.
        /// </summary>
        private readonly List<CdiModule> cdiModules = new List<CdiModule>();

        private Eeprom eeprom;

        /// <summary>
        /// Base board I2C path.
        /// </summary>
        public I2CPath PathBaseBoard;

        /// <summary>
        /// Relays module object.
        /// </summary>
        private CdiRelays cdiRelays;

        /// <summary>
        /// Digital ports module object.
        /// </summary>
        private CdiDigitalPorts cdiDigitalPorts;

        /// <summary>
        /// Temperature module object.
        /// </summary>
        private CdiTemperature cdiTemperature;

        /// <summary>
        /// INA module object.
        /// </summary>
        private CdiINA cdiINA;

        /// <summary>
        /// Watchdog module object.
        /// </summary>
        private CdiWatchdog cdiWatchdog;

        /// <summary>
        /// Chip used in base board to read temperature.
        /// </summary>
        private LM75A boardTemperatureChip;

        /// <summary>
        /// Chip used to control the relays.
        /// </summary>
        public PCA9698 PCA9698_Relays;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_CDI_BB"/> class.
        /// </summary>
        /// <param name="i2CModule">I2C module used to communicate with the sensors.</param>
        /// <param name="i2CAddressMuxer">I2C muxer address used to access the "Capteur de températue" base board.</param>
        /// <param name="data">The item headers needed to identify this instance.</param>
        /// <param name="i2CPath">I2C path used to communicate with this device.</param>
        public ADQ_CDI_BB(II2CModule i2CModule, byte i2CAddressMuxer, List<ItemHeader> data, I2CPath i2CPath = null)
        {
            this.data = data;

            foreach (var item in this.data)
            {
                if (item.Header.type == ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((FactorySignature)item).Signature;
                    break;
                }
            }

            this.i2CModule = i2CModule;

            this.boardTemperatureChip = new LM75A(i2CModule, 0x28);

            if (i2CPath == null)
                i2CPath = new I2CPath(i2CModule);

            this.PathBaseBoard = i2CPath;

            this.I2CPath = i2CPath;

            try
            {
                i2CPath.Enter();
                this.InitCdiModules();
                this.SetConfiguration();
            }
            catch (Exception ex)
            {
                i2CPath.Leave();
                throw ex;
            }
        }

        /// <summary>
        /// Gets the base board over temperature shutdown hysteresis temperature.
        /// </summary>
        /// <param name="hysteresisTemperature">Hysteresis temperature read.</param>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.GetHysteresisTemperature(out hysteresisTemperature);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Gets the base board over temperature shutdown.
        /// </summary>
        /// <param name="overTemperatureShutdown">Over temperature shutdown value read (inside given resolution).</param>
        public void GetOverTemperatureShutdown(out double overTemperatureShutdown)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.GetOverTemperatureShutdown(out overTemperatureShutdown);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Gets the polarity of the base board over temperature shutdown.
        /// </summary>
        /// <param name="polarity">Polarity of the over temperature shutdown got.</param>
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.GetPolarityOverTemperatureShutdown(out polarity);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Gets the temperature inside the base board.
        /// </summary>
        /// <param name="temperature">Temperature inside base board.</param>
        public void GetTemperature(out double temperature)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.GetTemperature(out temperature);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Sets TOS digital output polarity.
        /// </summary>
        /// <param name="polarity">Desired output polarity.</param>
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.SetPolarityOverTemperatureShutdown(polarity);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Sets the over temperature shutdown digital output hysteresis temperature.
        /// </summary>
        /// <param name="desiredHysteresisTemperature">Hysteresis temperature required.</param>
        /// <param name="realHysteresisTemperature">Real hysteresis temperature set.</param>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Sets the over temperature shutdown digital output level.
        /// </summary>
        /// <param name="desiredOverTemperature">Temperature required.</param>
        /// <param name="realOverTemperature">Temperature set.</param>
        public void SetOverTemperatureShutdown(double desiredOverTemperature, out double realOverTemperature)
        {
            this.PathBaseBoard.Enter();

            this.boardTemperatureChip.SetOverTemperatureShutdown(desiredOverTemperature, out realOverTemperature);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Given an ADQ_CDI_BB.Relay or a vector of ADQ_CDI_BB.Relay, enables or disables the same relays
        /// </summary>
        /// <param name="relays">The relay or vector of relays to be set</param>
        /// <param name="on">Bool to set relay or relays to on or to off</param>
        public void SetRelays(Relay relays, bool on)
        {
            if (on)
                this.cdiRelays.SetRelays(relays, GlobalEnums.Mode.On);
            else
                this.cdiRelays.SetRelays(relays, GlobalEnums.Mode.Off);
        }

        /// <summary>
        /// Communicate with selected device and reads its relays state.
        /// </summary>
        /// <param name="relays">outData represents the desired relays to read.</param>
        public void GetRelays(out Relay relays)
        {
            this.cdiRelays.GetRelays(out relays);
        }

        /// <summary>
        /// Sets digital ports' configuration as inputs, outputs or without any configuration. Also sets DIR and OE values.
        /// </summary>
        /// <param name="dut">Selected device.</param>
        /// <param name="outConfig">Configuration inputs or outputs defined for the selected port.</param>
        /// <param name="outStructureConfig">Direction and enable values for the selected port.</param>
        public void SetConfigDigitalPort(DUT dut, PCA9698.OutConfig outConfig, PCA9698.OutStructureConfig outStructureConfig)
        {
            this.cdiDigitalPorts.SetConfig((uint)dut, outConfig, outStructureConfig);
        }

        /// <summary>
        /// Gets digital port's configuration.
        /// </summary>
        /// <param name="dut">Selected device.</param>
        /// <param name="outConfig">Digital port config.</param>
        /// <param name="outStructureConfig">Digital port structure config.</param>
        public void GetConfigDigitalPort(DUT dut, out PCA9698.OutConfig outConfig, out PCA9698.OutStructureConfig outStructureConfig)
        {
            uint index = (uint)dut;

            outConfig = PCA9698.OutConfig.DoNothing;
            outStructureConfig = PCA9698.OutStructureConfig.DoNothing;

            this.cdiDigitalPorts.GetDigitalPortConfiguations(out PCA9698.OutConfig IOxConfig0, out PCA9698.OutConfig IOxConfig1,
                                                             out PCA9698.OutConfig IOxConfig2, out PCA9698.OutConfig IOxConfig3,
                                                             out PCA9698.OutStructureConfig IOxStructureConfig0, out PCA9698.OutStructureConfig IOxStructureConfig1,
                                                             out PCA9698.OutStructureConfig IOxStructureConfig2, out PCA9698.OutStructureConfig IOxStructureConfig3);

            switch (index)
            {
                case 0:
                    outConfig = IOxConfig0;
                    outStructureConfig = IOxStructureConfig0;
                    break;

                case 1:
                    outConfig = IOxConfig1;
                    outStructureConfig = IOxStructureConfig1;
                    break;

                case 2:
                    outConfig = IOxConfig2;
                    outStructureConfig = IOxStructureConfig2;
                    break;

                case 3:
                    outConfig = IOxConfig3;
                    outStructureConfig = IOxStructureConfig3;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Writes digital port that has been chosen (DO or DIO) for the chosen dut (Dut x).
        /// </summary>
        /// <param name="portType">Digital port used to write (DO or DIO).</param>
        /// <param name="dut">Selected device.</param>
        /// <param name="value">Value to write in the digital port.</param>
        public void SetDigitalPort(GlobalEnums.DigitalPortType portType, DUT dut, byte value)
        {
            if (portType == GlobalEnums.DigitalPortType.DO)
                this.cdiDigitalPorts.WriteDO(dut, value);
            else if (portType == GlobalEnums.DigitalPortType.DIO)
                this.cdiDigitalPorts.WriteDIO(dut, value);
        }

        /// <summary>
        /// Communicate with selected device and reads its DIO registers.
        /// </summary>
        /// <param name="portType">Digital port used to read (DO, DI or DIO).</param>
        /// <param name="data0">Digital port data from the 1st Dut.</param>
        /// <param name="data1">Digital port data from the 2nd Dut.</param>
        /// <param name="data2">Digital port data from the 3rd Dut.</param>
        /// <param name="data3">Digital port data from the 4th Dut.</param>
        public void GetDigitalPorts(GlobalEnums.DigitalPortType portType, out byte data0, out byte data1, out byte data2, out byte data3)
        {
            data0 = 0;
            data1 = 0;
            data2 = 0;
            data3 = 0;

            if (portType == GlobalEnums.DigitalPortType.DI)
                this.cdiDigitalPorts.ReadDI(out data0, out data1, out data2, out data3);

            else if (portType == GlobalEnums.DigitalPortType.DIO)
                this.cdiDigitalPorts.ReadDIO(out data0, out data1, out data2, out data3);

            else if (portType == GlobalEnums.DigitalPortType.DO)
                this.cdiDigitalPorts.ReadDO(out data0, out data1, out data2, out data3);
        }

        /// <summary>
        /// Enables or disables audio path
        /// </summary>
        /// <param name="enable">Enable or disable DUT(s) audio port</param>
        /// <param name="dut">The DUT selected</param>
        public void SelectAudioPort(bool enable, uint dut = 0)
        {
            this.cdiDigitalPorts.SelectAudioPort(enable, dut);
        }

        /// <summary>
        /// Reads the state of audio port
        /// </summary>
        /// <param name="enable">Stete of DUT(s) audio port</param>
        /// <param name="dut">The DUT selected</param>
        public void ReadAudioPort(out bool enable, out uint dut)
        {
            this.cdiDigitalPorts.ReadAudioPort(out enable, out dut);
        }

        /// <summary>
        /// Measures the temperature pin T+- detector.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3).</param>
        /// <param name="tempHot">Hot-juction temperature measurement in C degree).</param>
        /// <param name="tempCold">Cold junction temperature measurement in C degree).</param>
        /// <param name="openCircuit">True if Pin T+/T- is Hi-Z otherwise false (OC fault detect).</param>
        /// <param name="shortCircuit">True if Pin T+/T- is shorted to VDD or VSS=GND otherwise false (SC fault detect).</param>
        /// <param name="alert0">Alert 0 state true if active.</param>
        /// <param name="alert1">Alert 1 state true if active.</param>
        /// <param name="alert2">Alert 2 state true if active.</param>
        /// <param name="alert3">Alert 3 state true if active.</param>
        /// <param name="alertSet0">Alert 0 set state true if Alert set.</param>
        /// <param name="alertSet1">Alert 1 set state true if Alert set.</param>
        /// <param name="alertSet2">Alert 2 set state true if Alert set.</param>
        /// <param name="alertSet3">Alert 3 set state true if Alert set.</param>
        public void GetTempAndAlertValues(DUT dut, out double tempHot, out double tempCold, out bool openCircuit, out bool shortCircuit, out bool alert0, out bool alert1, out bool alert2, out bool alert3,
                                          out bool alertSet0, out bool alertSet1, out bool alertSet2, out bool alertSet3)
        {
            this.cdiTemperature.GetMeasurement(dut, out tempHot, out tempCold, out openCircuit, out shortCircuit, out alert0, out alert1, out alert2, out alert3,
                                                      out alertSet0, out alertSet1, out alertSet2, out alertSet3);
        }

        /// <summary>
        /// Sets the temperature alert.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3).</param>
        /// <param name="alertChannel">Alert channel used.</param>
        /// <param name="enableAlert">If to enable or disable the alert.</param>
        /// <param name="temperature">Temperature to compare normal operation temperature.</param>
        /// <param name="hysteresis">Temperature hysteresis to compare normal operation temperature.</param>
        /// <param name="tempDir">Rising/falling edge direction mode.</param>
        public void SetTemperatureAlert(DUT dut, MCP960X.Alerts alertChannel, bool enableAlert, double temperature, double hysteresis, MCP960X.TemperatureDirection tempDir)
        {
            MCP960X chip = this.cdiTemperature.Chip(dut);

            if (enableAlert == true)
            {
                MCP960X.ConvertAnalogToDigital(temperature, 0.0625, out short temp);
                MCP960X.ConvertAnalogToDigital(hysteresis, 1, out short hyst);
                chip.SetAlertConfig(alertChannel, temp, hyst, tempDir, false, true);
            }
            else
            {
                chip.GetAlertConfig(alertChannel, out short temp, out short hyst, out tempDir, out bool _, out bool _);
                MCP960X.ConvertDigitalToAnalog(temp, out double tempAnalog, MCP960X.TemperatureType.Hot);
                MCP960X.ConvertDigitalToAnalog(hyst, out double hystAnalog, MCP960X.TemperatureType.Hot);
                chip.SetAlertConfig(alertChannel, (short)tempAnalog, (short)hystAnalog, tempDir, false, false);
                chip.SetAlertConfig(alertChannel, -200, 0, MCP960X.TemperatureDirection.Falling, false, false);
            }
        }

        /// <summary>
        /// Sets the temperature configuration like: thermocouple type, filter coefficient and ADC measurement resolution.
        /// </summary>
        /// <param name="dut">Chip director (0(selected dut), 1, 2, 3).</param>
        /// <param name="thermoCoupleType">Thermocouple type used to make the temperature measurement.</param>
        /// <param name="filterCoefficient">Filter coefficient used to smooth the temperature measurement.</param>
        /// <param name="aDCMeasurementResolution">ADC resolution in bits.</param>
        public void SetTemperatureConfig(DUT dut, MCP960X.ThermoCoupleType thermoCoupleType, MCP960X.FilterCoefficient filterCoefficient, MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            var chip = this.cdiTemperature.Chip(dut);
            chip.SetConfig(thermoCoupleType, filterCoefficient, aDCMeasurementResolution);
        }

        /// <summary>
        /// Gets the temperature configuration like: thermocouple type, filter coefficient and ADC measurement resolution.
        /// </summary>
        /// <param name="dut">Chip director (0(selected dut), 1, 2, 3).</param>
        /// <param name="thermoCoupleType">Thermocouple type used to make the temperature measurement.</param>
        /// <param name="filterCoefficient">Filter coefficient used to smooth the temperature measurement.</param>
        /// <param name="aDCMeasurementResolution">ADC resolution in bits.</param>
        public void GetTemperatureConfig(DUT dut, out MCP960X.ThermoCoupleType thermoCoupleType, out MCP960X.FilterCoefficient filterCoefficient, out MCP960X.ADCMeasurementResolution aDCMeasurementResolution)
        {
            var chip = this.cdiTemperature.Chip(dut);
            chip.GetConfig(out thermoCoupleType, out filterCoefficient, out aDCMeasurementResolution);
        }

        /// <summary>
        /// Switches the power relay of the selected director on or off.
        /// </summary>
        /// <param name="dut">Selecting the director (DUT 0, DUT 1, DUT 2, DUT 3).</param>
        /// <param name="on">Switches between on or off</param>
        public void SetPowerRelay(DUT dut, bool on)
        {
            this.cdiINA.SetPowerRelay(dut, on);
        }

        /// <summary>
        /// Get instant power measurement in mA and mV.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3).</param>
        /// <param name="currentValue">Current measurement shunt channel mA.</param>
        /// <param name="currentRange">Current range used for the measurement.</param>
        /// <param name="voltageValue">Voltage measurement bus channel mV</param>
        public void GetPowerValues(DUT dut, out double currentValue, ref CurrentRange currentRange, out double voltageValue)
        {
            this.cdiINA.GetPowerCurrentAndVoltage(dut, out currentValue, ref currentRange, out voltageValue);
        }

        /// <summary>
        /// Sets the current measurement range between 8 or 16mA (full scale).
        /// </summary>
        /// <param name="dut">Selecting the director (DUT 0, DUT 1, DUT 2, DUT 3)</param>
        /// <param name="currentRange">Desire current range (8mA, 16mA)</param>
        public void SetCurrentRange(DUT dut, CurrentRange currentRange)
        {
            this.cdiINA.SetPowerCurrentRange(dut, currentRange);
        }

        /// <summary>
        /// Gets the current measurement range (full scale).
        /// </summary>
        /// <param name="dut">Selecting the director (DUT 0, DUT 1, DUT 2, DUT 3)</param>
        /// <param name="currentRange">The current range measure by the Shunt current measurement (8mA, 16mA)</param>
        public void GetCurrentRange(DUT dut, out CurrentRange currentRange)
        {
            this.cdiINA.GetPowerCurrentRange(dut, out currentRange);
        }

        /// <summary>
        /// Gets the measurement configuration.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3).</param>
        /// <param name="num">Chip number on the same director.</param>
        /// <param name="averagingMode">Averaging mode used to smooth the measurements.</param>
        /// <param name="shuntConversionTime">Conversion time used in the shunt channel measurement.</param>
        /// <param name="busConversionTime">Conversion time used in the bus channel measurement.</param>
        public void GetINAConfiguration(DUT dut, uint num, out INA226.AveragingMode averagingMode, out INA226.ConversionTime shuntConversionTime, out INA226.ConversionTime busConversionTime)
        {
            this.cdiINA.GetINAConfiguration(dut, num, out averagingMode, out shuntConversionTime, out busConversionTime);
        }

        /// <summary>
        /// Sets the measurement configuration.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3).</param>
        /// <param name="num">Chip number on the same director.</param>
        /// <param name="averagingMode">Averaging mode used to smooth the measurements.</param>
        /// <param name="shuntConversionTime">Conversion time used in the shunt channel measurement.</param>
        /// <param name="busConversionTime">Conversion time used in the bus channel measurement.</param>
        public void SetINAConfiguration(DUT dut, uint num, INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime)
        {
            this.cdiINA.SetINAConfiguration(dut, num, averagingMode, shuntConversionTime, busConversionTime);
        }

        /// <summary>
        /// Gets the bus voltage in mV.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3).</param>
        /// <param name="num">Chip number on the same director.</param>
        /// <param name="voltageValue">Voltage measurement in mV</param>
        public void GetBusVoltage(DUT dut, uint num, out double voltageValue)
        {
            this.cdiINA.GetBusVoltage(dut, num, out voltageValue);
        }

        /// <summary>
        /// Gets the differential voltage in uV.
        /// </summary>
        /// <param name="dut">Chip director (0, 1, 2, 3)</param>
        /// <param name="num">Chip number on the same director</param>
        /// <param name="voltageValue">Voltage measurement in uV</param>
        public void GetDiffVoltage(DUT dut, uint num, out double voltageValue)
        {
            this.cdiINA.GetDiffVoltage(dut, num, out voltageValue);
        }

        /// <summary>
        /// Enables the watchdog.
        /// </summary>
        public void WatchdogStart()
        {
            this.PathBaseBoard.Enter();

            this.cdiWatchdog.Start();

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Disables the watchdog.
        /// </summary>
        public void WatchdogStop()
        {
            this.PathBaseBoard.Enter();

            this.cdiWatchdog.Stop();

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Sets the watchdog chip counter.
        /// </summary>
        /// <param name="counts">Counter value.</param>
        public void WatchdogSetCounts(uint counts)
        {
            this.PathBaseBoard.Enter();

            this.cdiWatchdog.SetCounts(counts);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Sets the watchdog chip counter in seconds.
        /// </summary>
        /// <param name="seconds">Time in seconds.</param>
        public void WatchdogSetSeconds(double seconds)
        {
            this.PathBaseBoard.Enter();

            this.cdiWatchdog.SetCounts((uint)(seconds * 0x1000));

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Gets the watchdog chip counter value in number of counts.
        /// </summary>
        /// <param name="counts">Counter value.</param>
        public void WatchdogGetCounts(out uint counts)
        {
            this.PathBaseBoard.Enter();

            this.cdiWatchdog.GetCounts(out counts);

            this.PathBaseBoard.Leave();
        }

        /// <summary>
        /// Gets the watchdog chip counter value in seconds.
        /// </summary>
        /// <param name="seconds">Time in seconds.</param>
        public void WatchdogGetSeconds(out double seconds)
        {
            this.PathBaseBoard.Enter();

            this.cdiWatchdog.GetCounts(out uint counts);

            this.PathBaseBoard.Leave();

            seconds = (double)counts / 0x1000;
        }

        /// <summary>
        /// Initializes the CDI Modules.
        /// </summary>
        private void InitCdiModules()
        {
            this.PCA9698_Relays = new PCA9698(this.i2CModule, 0x58);
            this.cdiRelays = new CdiRelays(this.i2CModule, this.PathBaseBoard, this.PCA9698_Relays);
            this.cdiModules.Add(this.cdiRelays);
            this.cdiDigitalPorts = new CdiDigitalPorts(this.i2CModule, this.PathBaseBoard);
            this.cdiModules.Add(this.cdiDigitalPorts);
            this.cdiTemperature = new CdiTemperature(this.i2CModule, this.PathBaseBoard);
            this.cdiModules.Add(this.cdiTemperature);
            this.cdiINA = new CdiINA(this.i2CModule, this.PathBaseBoard, this.PCA9698_Relays);
            this.cdiModules.Add(this.cdiINA);
            this.cdiWatchdog = new CdiWatchdog(this.i2CModule, this.PathBaseBoard);
            this.cdiModules.Add(this.cdiWatchdog);
        }

        /// <summary>
        /// Sets all module's configuration.
        /// </summary>
        private void SetConfiguration()
        {
            foreach (var cdiModule in this.cdiModules)
            {
                cdiModule.SetConfiguration();
            }
        }

        /// <summary>
        /// List of possible relays to activate in each DUT and position.
        /// </summary>
        public enum Relay : uint
        {
            [Description("None")]
            None = 0,
            [Description("DUT 0 Relay 0")]
            Dut0Relay0 = 0x00010000,
            [Description("DUT 0 Relay 1")]
            Dut0Relay1 = 0x00020000,
            [Description("DUT 0 Relay 2")]
            Dut0Relay2 = 0x00040000,
            [Description("DUT 0 Relay 3")]
            Dut0Relay3 = 0x00080000,
            [Description("DUT 1 Relay 0")]
            Dut1Relay0 = 0x00100000,
            [Description("DUT 1 Relay 1")]
            Dut1Relay1 = 0x00200000,
            [Description("DUT 1 Relay 2")]
            Dut1Relay2 = 0x00400000,
            [Description("DUT 1 Relay 3")]
            Dut1Relay3 = 0x00800000,
            [Description("DUT 2 Relay 0")]
            Dut2Relay0 = 0x01000000,
            [Description("DUT 2 Relay 1")]
            Dut2Relay1 = 0x02000000,
            [Description("DUT 2 Relay 2")]
            Dut2Relay2 = 0x04000000,
            [Description("DUT 2 Relay 3")]
            Dut2Relay3 = 0x08000000,
            [Description("DUT 3 Relay 0")]
            Dut3Relay0 = 0x10000000,
            [Description("DUT 3 Relay 1")]
            Dut3Relay1 = 0x20000000,
            [Description("DUT 3 Relay 2")]
            Dut3Relay2 = 0x40000000,
            [Description("DUT 3 Relay 3")]
            Dut3Relay3 = 0x80000000,
            [Description("All relays")]
            All = 0xFFFF0000
        }

        /// <summary>
        /// List of possible directors to select.
        /// </summary>
        public enum DUT : uint
        {
            [Description("Dut 0")]
            Dut0 = 0,
            [Description("Dut 1")]
            Dut1 = 1,
            [Description("Dut 2")]
            Dut2 = 2,
            [Description("Dut 3")]
            Dut3 = 3,
            [Description("Single dut solution.")]
            SingleDut = 100,
        }

        /// <summary>
        /// List of current ranges to set.
        /// </summary>
        public enum CurrentRange : uint
        {
            /// <summary>
            /// Full scale range: 8mA.
            /// </summary>
            _8mA = 0,

            /// <summary>
            /// Full scale range: 16mA.
            /// </summary>
            _16A = 1
        }
    }
}
