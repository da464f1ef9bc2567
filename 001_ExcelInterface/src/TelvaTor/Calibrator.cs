/*
 * Calibrates and verifies channels of an ADQ_4X card by driving each channel's DAC, taking a
 * reference value from a VISA multimeter, a dialog or an analog input module, and comparing it
 * with the card's INA226 current and voltage readings. The constructor stores the settings, sets
 * INA226 averaging on every listed channel and picks the multimeter command set from the current
 * search string. calibrate fits the DAC output, the INA current reading and the INA voltage
 * reading with two-point lines and returns their slopes and intercepts. measure sweeps set
 * currents and supply voltages and returns percentage errors. All instrument routines share one
 * Visa object, connecting and disconnecting it around their work, and report progress to a
 * ProgressBar through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using INSTRUMENTS;
using System.Threading.Tasks;
using PELRERIO.Utilities;
using PELRERIO.Circuits.Chips.INA226;

namespace TelvaTor
{
    /// <summary>
    /// Its routines block the calling thread with Thread.Sleep, modal dialogs and instrument reads,
    /// and they keep their instrument state in the fields below.
    /// </summary>
    class Calibrator
    {
        private const double ADQ4X_CURRENT_MIN_VALUE = 0;           // mA
        private const double ADQ4X_CURRENT_MAX_VALUE = 8000.0;      // mA

        // mandatory parameters for calibration
        private ADQ_4X _adq4X;
        /// <summary>
        /// Sampled only by measureCurrentWithADQ412, which is the fallback when no current
        /// multimeter search string is set and manual current entry is off.
        /// </summary>
        private AIModule _aiModuleCurrent;
        private uint _aiChannelCurrent;
        /// <summary>
        /// Both feed measureCurrentWithADQ412: _sampleRate is the requested acquisition rate, and
        /// _numFrames sizes its buffer at two words per frame.
        /// </summary>
        private uint _sampleRate;
        private uint _numFrames;
        /// <summary>
        /// Passed to adjustVoltageINA and read by measureVoltage when neither a voltage multimeter
        /// nor manual voltage entry is configured.
        /// </summary>
        private AIModule _aiModuleVoltage;
        private uint _loadCurrent_mA;
        private double _supplyVoltage_V;

        // optional resources
        private Visa _visa;                                         // measure current and voltage with multimeter
        private uint _maxChannel;
        private bool _enterCurrentValuesManually;                   // enter current values by hand
        private bool _enterVoltageValuesManually;                   // enter voltage values by hand
        private bool _controlPowerSupplyManually;                   // control power supply manually
        /// <summary>
        /// A non-empty value routes every current reading in measureCurrent to the multimeter. It
        /// is also the only string used to choose _multimeterVisaSessionType.
        /// </summary>
        private string _multimeterCurrentSearchString;
        /// <summary>
        /// A non-empty value makes measureVoltage read the multimeter, which opens and closes its
        /// own session for each reading.
        /// </summary>
        private string _multimeterVoltageSearchString;
        /// <summary>
        /// Used by setPowerSupplyVoltage, TestSetPowerSupplyVoltage and ConnectPowerSupply, each of
        /// which opens the shared Visa object with it.
        /// </summary>
        private string _powerSupplySearchString;
        /// <summary>
        /// Chooses the command set for current readings: SCPI CONF/READ? for usb,
        /// FUNC queries for gpib. It is derived only from the current search string.
        /// </summary>
        private VISA_SESSION_TYPE _multimeterVisaSessionType;

        public double[] corrFactor_CurrentSlope { get; private set; }
        public double[] corrFactor_CurrentIntercept { get; private set; }
        public double[] corrFactor_VoltageSlope { get; private set; }
        public double[] corrFactor_VoltegaIntercept { get; private set; }

        private const uint NUM_FRAMES = 1000;

        /// <summary>
        /// Passed with every SetDac and GetMeasurement call. SetCalibrationId can replace it
        /// between runs.
        /// </summary>
        private GlobalEnums.CalibrationId _calibrationId;

        /// <summary>
        /// lstChannels must hold at least one entry, because Max() on an empty list throws
        /// InvalidOperationException. The constructor already talks to the card, writing INA226
        /// settings for every listed channel.
        /// </summary>
        public Calibrator(
               ADQ_4X           adq4X,
               ADQ_31_RB_X      adq31RBX,
               AIModule         aiModuleCurrent,
               uint             aiChannelCurrent,
               uint             sampleRate,
               uint             numFrames,
               AIModule         aiModuleVoltage,
               uint             loadCurrent_mA,
               double           supplyVoltage_V,
               List<uint>       lstChannels,
               bool             enterCurrentValuesManually,
               bool             enterVoltageValuesManually,
               bool             controlPowerSupplyManually,
               string           multimeterCurrentSearchString = "",
               string           multimeterVoltageSearchString = "",
               string           powerSupplySearchString = "",
               GlobalEnums.CalibrationId calId = GlobalEnums.CalibrationId.ADQ4X_CALIBRATION_DATA)
        {
            _adq4X = adq4X;
            _aiModuleCurrent = aiModuleCurrent;
            _aiChannelCurrent = aiChannelCurrent;
            _sampleRate = sampleRate;
            _numFrames = numFrames;
            _aiModuleVoltage = aiModuleVoltage;
            _loadCurrent_mA = loadCurrent_mA;     // mA
            _supplyVoltage_V = supplyVoltage_V;   // Volts

            // Every instrument routine below connects and later disconnects this same object.
            _visa = new Visa();
            _maxChannel = lstChannels.Max();
            _enterCurrentValuesManually = enterCurrentValuesManually;
            _enterVoltageValuesManually = enterVoltageValuesManually;
            _controlPowerSupplyManually = controlPowerSupplyManually;
            _multimeterCurrentSearchString = multimeterCurrentSearchString;
            _multimeterVoltageSearchString = multimeterVoltageSearchString;
            _powerSupplySearchString = powerSupplySearchString;
            _calibrationId = calId;

            // Each channel's current INA226 configuration is read first and written back with only
            // the averaging mode changed, so conversion time and alert settings keep their values.
            // Both the voltage and the current monitor are set.
            foreach (uint channel in lstChannels)
            {
                // set averagin to 256 samples
                INA226.AveragingMode avgMode;
                INA226.ConversionTime convTime;
                INA226.AlertFunction alertFunction;
                double alertLimit;
                adq4X.GetVoltageMeasurementConfig(channel, out avgMode, out convTime, out alertFunction, out alertLimit);
                adq4X.SetVoltageMeasurementConfig(channel, INA226.AveragingMode.AVG_256, convTime, alertFunction, alertLimit);

                adq4X.GetCurrentMeasurementConfig(channel, out avgMode, out convTime, out alertFunction, out alertLimit);
                adq4X.SetCurrentMeasurementConfig(channel, INA226.AveragingMode.AVG_256, convTime, alertFunction, alertLimit);
            }

            // Derived from the current search string only. A string matching none of the checked
            // substrings gives none.
            _multimeterVisaSessionType = getMultimeterVisaSessionType(_multimeterCurrentSearchString);
        }

        /// <summary>
        /// Tags each MeasuredData entry. Current_SET compares the reference reading with the DAC
        /// setpoint, Current_INA compares the card's current reading with the reference, and
        /// Voltage compares the card's voltage reading with the reference.
        /// </summary>
        public enum MEASUREMENT_TYPE
        {
            Current_SET,
            Current_INA,
            Voltage
        }

        /// <summary>
        /// One row of a verification sweep filled by measure. calibrationValue is the reference,
        /// measuredValue is the value under test, and errorPercent is their difference as a
        /// percentage of the full range passed to measure.
        /// </summary>
        public struct MeasuredData
        {
            public MEASUREMENT_TYPE measurementType;
            public string name;
            public double calibrationValue;
            public double measuredValue;
            public double errorPercent;
        }

        public enum MultimeterConnectionType
        {
            USB,
            GPIB,
            NONE
        }

        /// <summary>
        /// Affects only later SetDac and GetMeasurement calls. Factors already returned by
        /// calibrate are not recomputed.
        /// </summary>
        public void SetCalibrationId(GlobalEnums.CalibrationId calId) 
        {
            _calibrationId = calId;
        }

        //*************************************** for testing only !

        public void test(uint channel, out double corrFactor_Slope, out double corrFactor_Intercept)
        {
            // Runs the same voltage-fit sequence as the second half of calibrate, alone, for one
            // channel. Unlike calibrate, it closes the main relay first.
            corrFactor_Slope =  1.0;
            corrFactor_Intercept = 0.0;

            // main relay closed
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.CLOSE);
            // 500 ms pause after closing the relay, before the DAC is written.
            System.Threading.Thread.Sleep(500);

            // set DAC
            _adq4X.SetDac(channel, 250, _calibrationId);

            // measure
            adjustVoltageINA(_aiModuleVoltage, channel, out corrFactor_Slope, out corrFactor_Intercept);

            // The DAC and relay are reset only after a further 1 s pause, and only if
            // adjustVoltageINA returned without throwing.
            System.Threading.Thread.Sleep(1000);

            // set DAC
            _adq4X.SetDac(channel, 0, _calibrationId);

            // open relay
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.OPEN);
        }

        /// <summary>
        /// Contains no await, so the whole body runs synchronously on the caller's thread before
        /// the returned task completes. The bar gains 25 × 400 = 10000, so its Maximum must be at
        /// least 10000 or setting Value throws ArgumentOutOfRangeException.
        /// </summary>
        public async Task<int> doSomething(ProgressBar bar, RichTextBox rtb)
        {
            bar.Value = 0;
            for (int i = 0; i < 25; i++)
            {
                System.Threading.Thread.Sleep(100);
                bar.Value += 400;
            }

            rtb.Text += "inside async task ...\n";
            rtb.Refresh();

            return 1;
        }

        //*************************************** 

        // calibrate
        public void calibrate(uint channel, 
                              int numChannels,
                              uint setCurrentLo, 
                              uint setCurrentHi, 
                              double setVoltage, 
                              out double corrFactor_Slope_DAC, 
                              out double corrFactor_Intercept_DAC,
                              out double corrFactor_Slope_INA, 
                              out double corrFactor_Intercept_INA,
                              out double corrFactor_Slope_INA_V, 
                              out double corrFactor_Intercept_INA_V,
                              ProgressBar bar              // for  progress bar
            )
        {
            // All six outputs start as the identity pair (slope 1, intercept 0), so the early
            // return after a refused multimeter connection hands back neutral factors.
            corrFactor_Slope_DAC = 1.0;
            corrFactor_Intercept_DAC = 0.0;
            corrFactor_Slope_INA = 1.0;
            corrFactor_Intercept_INA = 0.0;
            corrFactor_Slope_INA_V = 1.0;
            corrFactor_Intercept_INA_V = 0.0;

            try
            {
            // connect multimeter
            if (!string.IsNullOrEmpty(_multimeterCurrentSearchString))
            {
                // connect to instrument
                if (visaConnectInstrument(_visa, _multimeterCurrentSearchString) == false)
                    return;

                // DC current measurement range max 2 Ampere
                switch (_multimeterVisaSessionType)
                {
                    case VISA_SESSION_TYPE.usb:
                        {
                            // USB meters get the current range command, followed by a 2 s settling
                            // pause before the first reading.
                            _visa.Write("CONF:CURR:DC 2");
                            System.Threading.Thread.Sleep(2000);
                            break;
                        }
                    // GPIB meters receive no configuration here; measureCurrentWithMultimeter
                    // selects the function with its FUNC DCI? query.
                    case VISA_SESSION_TYPE.gpib:
                        {
                            break;
                        }
                    case VISA_SESSION_TYPE.none:
                        {
                            // Reached when a current search string is set but contains none of the
                            // substrings getMultimeterVisaSessionType recognizes. No relay or DAC
                            // has been touched at this point.
                            throw new Exception("Multimeter connection type unknown !");
                        }
                }
            }

            // BeginInvoke posts each increment to the bar's UI thread without waiting. Per channel
            // there are six increments of 1000/numChannels and two of 2000/numChannels, truncated
            // by integer division. With numChannels = 3 that is 6 × 333 + 2 × 666 = 3330 per
            // channel, or 9990 after three channels.
            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            // main relay closed
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.CLOSE);
          

            // Pre-Correction
            // apply DAC correction 
            double actCorrFactor_Slope = 1.0;
            // The first DAC pass starts from the identity pair, so the DAC receives the target
            // currents unchanged.
            double actCorrFactor_Intercept = 0.0;
            double newCorrFactor_Slope;
            double newCorrFactor_Intercept;
            // Three passes follow. Each one sets the DAC through the factors returned by the
            // previous pass, measures the result and folds a new two-point fit into those factors.
            // The factors from the third pass are returned as the DAC pair.
            adjustCurrentDAC(channel, setCurrentLo, setCurrentHi, setVoltage, actCorrFactor_Slope, actCorrFactor_Intercept, out newCorrFactor_Slope, out newCorrFactor_Intercept);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            // adjust DAC again to ckeck target values

            adjustCurrentDAC(channel, setCurrentLo, setCurrentHi, setVoltage, newCorrFactor_Slope, newCorrFactor_Intercept, out newCorrFactor_Slope, out newCorrFactor_Intercept);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            // get final DAC cal values
            adjustCurrentDAC(channel, setCurrentLo, setCurrentHi, setVoltage, newCorrFactor_Slope, newCorrFactor_Intercept, out corrFactor_Slope_DAC, out corrFactor_Intercept_DAC);

            // The INA current fit drives the DAC through the final DAC factors, so its reference
            // points lie close to setCurrentLo and setCurrentHi.
            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            // measure INA
            adjustCurrentINA(channel, setCurrentLo, setCurrentHi, corrFactor_Slope_DAC, corrFactor_Intercept_DAC, setVoltage, out corrFactor_Slope_INA, out corrFactor_Intercept_INA);

            // The DAC returns to 0 before the relay opens. The multimeter session is then reset
            // with *RST and released, so the voltage fit below starts with the shared Visa object
            // free.
            bar.BeginInvoke(new Action(() => { bar.Value += 2000/numChannels; }));

            // reset DAC
            _adq4X.SetDac(channel, 0, _calibrationId);

            // hardware off
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.OPEN);

            // disconnect multimeter
            visaDisconnect(_visa);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            //******************* voltage

            // main relay open
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.OPEN);
            // The voltage fit runs with the main relay open; it is opened a second time here.
            // After a 500 ms pause, 250 is written to the DAC before adjustVoltageINA steps the
            // supply to 2000 mV and 10000 mV.
            System.Threading.Thread.Sleep(500);

            // set DAC
            _adq4X.SetDac(channel, 250, _calibrationId);

            // measure voltage
            adjustVoltageINA(_aiModuleVoltage, channel, out corrFactor_Slope_INA_V, out corrFactor_Intercept_INA_V);

            bar.BeginInvoke(new Action(() => { bar.Value += 2000 / numChannels; }));

            // 1 s pause after the voltage fit, before the DAC goes back to 0 and the relay is
            // opened again.
            System.Threading.Thread.Sleep(1000);

            // set DAC
            _adq4X.SetDac(channel, 0, _calibrationId);

            // open relay
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.OPEN);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));
            }
            finally
            {
                // return the card to a safe state and release the instrument on every exit
                _adq4X.SetDac(channel, 0, _calibrationId);
                _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.OPEN);
                visaDisconnect(_visa);
            }
        }

        /// <summary>
        /// Verification only; no factors are computed. currentStep must be greater than zero when
        /// currentLo ≤ currentHi, because a zero step keeps setCurrent unchanged and the sweep
        /// never ends. Percentage errors use currentRange as full scale for current and voltagRange
        /// for voltage.
        /// </summary>
        public void measure(uint channel, 
                            int numChannels,
                            out List<string> lstResults, 
                            out List<Calibrator.MeasuredData> lstMeasuredData,
                            string strCurrentRange, 
                            uint currentLo, 
                            uint currentHi, 
                            uint currentStep, 
                            List<double> lstVoltages_V, 
                            uint voltagRange,
                            uint currentRange, 
                            ADQ_4.CalibrationData calData, 
                            ProgressBar bar
                            )
        {
            // set averagin to 256 samples
            INA226.AveragingMode avgMode;
            // Same read-and-write-back as in the constructor, repeated for this channel so that
            // both monitors average 256 samples during the sweep.
            INA226.ConversionTime convTime;
            INA226.AlertFunction alertFunction;
            double alertLimit;
            _adq4X.GetVoltageMeasurementConfig(channel, out avgMode, out convTime, out alertFunction, out alertLimit);
            _adq4X.SetVoltageMeasurementConfig(channel, INA226.AveragingMode.AVG_256, convTime, alertFunction, alertLimit);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            _adq4X.GetCurrentMeasurementConfig(channel, out avgMode, out convTime, out alertFunction, out alertLimit);
            _adq4X.SetCurrentMeasurementConfig(channel, INA226.AveragingMode.AVG_256, convTime, alertFunction, alertLimit);

            // main relay closed
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.CLOSE);
            
            // Both output lists are created fresh on every call. The connect that follows ignores
            // its return value, and strCurrentRange is appended verbatim to the range command, so
            // "2" gives CONF:CURR:DC 2.
            lstResults = new List<string>();
            lstMeasuredData = new List<MeasuredData>();

            // connect to instrument
            visaConnectInstrument(_visa, _multimeterCurrentSearchString);

            // DC current measurement range max 2 Ampere
            _visa.Write("CONF:CURR:DC " + strCurrentRange);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            // 2 s for the meter to settle on the new range before the sweep starts.
            System.Threading.Thread.Sleep(2000);

            bar.BeginInvoke(new Action(() => { bar.Value += 2000 / numChannels; }));

            // Example: currentLo 0, currentHi 2000 and currentStep 500 give setpoints 0, 500,
            // 1000, 1500 and 2000; the upper bound is inclusive.
            for (int setCurrent = (int)currentLo; setCurrent <= currentHi; setCurrent += (int)currentStep)
            {
                // The setpoint goes to SetDac as it is; no slope or intercept from calibrate is
                // applied here.
                _adq4X.SetDac(channel, (uint)setCurrent, _calibrationId);

                int progressStep = (int)((double)currentStep / (currentHi - currentLo + currentStep) * (3000 / numChannels));
                bar.BeginInvoke(new Action(() => { bar.Value += progressStep; }));


                // measure MM
                double actCurrent;
                measureCurrent(out actCurrent);
                // The Current_SET error is relative to full scale, not to the setpoint: set 1000,
                // measured 1004 and currentRange 8000 give 100 × 4 / 8000 = 0.05 %.
                double actCurrentError = 100.0 * (actCurrent - setCurrent) / currentRange;
                lstMeasuredData.Add(new MeasuredData() { name = "Ch" + channel.ToString(), measurementType = MEASUREMENT_TYPE.Current_SET, calibrationValue = setCurrent, measuredValue = actCurrent, errorPercent = actCurrentError });

                // measure ADQ412
                double actCurrentADQ;
                double actVoltageADQ;
                // The card reading is taken right after the reference reading at the same
                // setpoint. Its voltage output is not used in the current sweep.
                _adq4X.GetMeasurement(channel, out actVoltageADQ, out actCurrentADQ, _calibrationId);

                // The Current_INA error compares the card with the reference reading rather than
                // with the setpoint, again scaled by currentRange.
                double actCurrentError2 = 100.0 * (actCurrentADQ - actCurrent) / currentRange;
                lstMeasuredData.Add(new MeasuredData() { name = "Ch" + channel.ToString() + " (INA)", measurementType = MEASUREMENT_TYPE.Current_INA, calibrationValue = actCurrent, measuredValue = actCurrentADQ, errorPercent = actCurrentError2 });

                // The text line reports only the Current_SET error. The INA error appears only in
                // lstMeasuredData.
                lstResults.Add("set: "+ setCurrent.ToString() + " mA | " 
                        + string.Format("measured: {0:0.00}", actCurrent) + " mA | "
                        + string.Format("ina: {0:0.00}", actCurrentADQ) + " mA | "
                        + string.Format("err: {0:0.00} %", actCurrentError) + "\n");
                }

            // hardware off
            _adq4X.SetDac(channel, 0, _calibrationId);
            // The DAC is zeroed and the relay opened, and after a 1 s pause the meter is released.
            // The supply is then driven through the voltage list with the relay open.
            _adq4X.SetMainRelay(channel, GlobalEnums.RelayValue.OPEN);

            bar.BeginInvoke(new Action(() => { bar.Value += 1000 / numChannels; }));

            System.Threading.Thread.Sleep(1000);

            visaDisconnect(_visa);

            // voltage
            foreach (double voltageLine_V in lstVoltages_V)
            {
                // measure MM
                double measVoltageLine_V;
                // measureVoltage sets the supply, or prompts for it when it is controlled by hand.
                // measureVoltage takes millivolts and returns volts.
                measureVoltage(voltageLine_V * 1000, out measVoltageLine_V);

                // measure ADQ412
                double actVoltageADQ;
                double actCurrentADQ;
                _adq4X.GetMeasurement(channel, out actVoltageADQ, out actCurrentADQ, _calibrationId);
                // Example: reference 12.000 V, card 12.030 V and voltagRange 36 give 100 × 0.03 /
                // 36 ≈ 0.08 %.
                double voltageError = 100.0 * (actVoltageADQ - measVoltageLine_V) / voltagRange;

                lstResults.Add(
                          string.Format("measured: {0:0.0000}", measVoltageLine_V) + " V | "
                        + string.Format("ina: {0:0.0000}", actVoltageADQ) + " V | "
                        + string.Format("err: {0:0.00} %", voltageError) + "\n");

                // For Voltage rows, calibrationValue holds the reference reading, not the
                // requested line voltage.
                lstMeasuredData.Add(new MeasuredData() { name = "Ch" + channel.ToString(), measurementType = MEASUREMENT_TYPE.Voltage, calibrationValue = measVoltageLine_V, measuredValue = actVoltageADQ, errorPercent = voltageError });
            }
        }

        /// <summary>
        /// Runs the same set-and-verify loop as setPowerSupplyVoltage, with its own connect and
        /// disconnect, so a supply can be exercised without a calibration run.
        /// </summary>
        public void TestSetPowerSupplyVoltage(double voltage)
        {
            // connect to instrument
            visaConnectInstrument(_visa, _powerSupplySearchString);

            // Try to set Voltage for 5 Times in case of not successful return
            bool voltageSet = false;
            // count starts at 0 and the loop continues while count ≤ 5, so the write-and-read
            // cycle runs at most six times.
            UInt32 count = 0;

            do
            {
                // set requested voltage
                _visa.Write("CH1:VOLTage " + voltage.ToString(CultureInfo.InvariantCulture));
                // Waits 500 ms after the set command and again after the query before reading the
                // reply.
                System.Threading.Thread.Sleep(500);

                // get set voltage
                _visa.Write("CH1:VOLTage?");
                System.Threading.Thread.Sleep(500);
                string result = _visa.Read();

                // check if the requested voltage is set correctly, correct 

                try
                {
                    // The readback is compared with the request in both directions. A
                    // reply that does not parse throws inside the try, leaving voltageSet false,
                    // so another attempt follows.
                    voltageSet = Math.Abs(Convert.ToDouble(result, CultureInfo.InvariantCulture) - voltage) <= 0.001;
                }
                catch
                {

                }

                count++;
            } while (!voltageSet && count <= 5);

            // disconnect to instrument
            visaDisconnect(_visa);
        }

        /// <summary>
        /// Leaves the shared Visa object connected to the power supply until DisconnectPowerSupply
        /// is called.
        /// </summary>
        public void ConnectPowerSupply()
        {
            visaConnectInstrument(_visa, _powerSupplySearchString);
        }

        /// <summary>
        /// Sends *RST to the connected instrument before disconnecting. Any error is swallowed.
        /// </summary>
        public void DisconnectPowerSupply()
        {
            visaDisconnect(_visa);
        }
        /// <summary>
        /// Sets the DAC through the current factors at both targets, reads the delivered current
        /// and fits a line from delivered to requested current, then multiplies the slopes and adds
        /// the slope-scaled fitted intercept. Example, starting from identity with targets 500 and 2000 reading 510
        /// and 2030: slope 1500 / 1520 ≈ 0.98684 and intercept 500 − 510 × 0.98684 ≈ −3.29. The
        /// next pass then writes (uint)(500 × 0.98684 − 3.29) = 490 for the low point.
        /// </summary>
        private void adjustCurrentDAC(uint channel, 
                                      uint setCurrentLo, 
                                      uint setCurrentHi, 
                                      double setVoltage,
                                      double actCorrFactor_Slope,
                                      double actCorrFactor_Intercept,
                                      out double newCorrFactor_Slope, 
                                      out double newCorrFactor_Intercept)
        {
            // The outputs are assigned again at the end unless a call in between throws.
            newCorrFactor_Slope = 1.0;
            newCorrFactor_Intercept = 0.0;

            uint setCurrent;

            // measure low MM
            setCurrent = (uint)(setCurrentLo * actCorrFactor_Slope + actCorrFactor_Intercept);

            // The cast to uint drops the fractional part, so 490.13 becomes 490.
            _adq4X.SetDac(channel, setCurrent, _calibrationId);

            double setCurrentLoMM;
            measureCurrent(out setCurrentLoMM);

            // measure high MM
            setCurrent = (uint)(setCurrentHi * actCorrFactor_Slope + actCorrFactor_Intercept);

            _adq4X.SetDac(channel, setCurrent, _calibrationId);

            double setCurrentHiMM;
            measureCurrent(out setCurrentHiMM);

            // calculate correction factors
            double tempCorrFactor_Slope;
            double tempCorrFactor_Intercept;
            // The arguments are ordered as (target, measured), so the fitted line maps a measured
            // current onto the target that should have been requested.
            calculateCorrectionFactors(setCurrentLo, setCurrentLoMM, setCurrentHi, setCurrentHiMM, out tempCorrFactor_Slope, out tempCorrFactor_Intercept);

            // new cal factors
            newCorrFactor_Slope = actCorrFactor_Slope * tempCorrFactor_Slope;
            newCorrFactor_Intercept = actCorrFactor_Intercept + actCorrFactor_Slope * tempCorrFactor_Intercept;
        }

        /// <summary>
        /// Fits the card's current reading against the reference at two DAC points driven through
        /// the final DAC factors. The result maps a card reading onto the reference: card 495 and
        /// 1985 against reference 500 and 2000 give slope 1500 / 1490 ≈ 1.00671 and intercept 500 −
        /// 495 × 1.00671 ≈ 1.68.
        /// </summary>
        private void adjustCurrentINA(uint channel, 
                                      uint setCurrentLo, 
                                      uint setCurrentHi, 
                                      double corrFactor_Slope_DAC,
                                      double corrFactor_Intercept_DAC,
                                      double setVoltage, 
                                      out double corrFactor_Slope, 
                                      out double corrFactor_Intercept)
        {
            corrFactor_Slope = 1.0;
            corrFactor_Intercept = 0.0;

            // set DAC and measure MM
            _adq4X.SetDac(channel, (uint)(setCurrentLo * corrFactor_Slope_DAC + corrFactor_Intercept_DAC), _calibrationId);

            double setCurrentLoMM;
            measureCurrent(out setCurrentLoMM);

            // measure INA
            double setCurrentLoADQ412;
            double setVoltageADQ412;
            // The card reading is taken right after the reference reading at the same DAC setting.
            // The voltage output is not used.
            _adq4X.GetMeasurement(channel, out setVoltageADQ412, out setCurrentLoADQ412, _calibrationId);

            // The range change is sent only when a multimeter is in use; getRangeSiglentMM gives
            // "2A" for any current.
            if (!string.IsNullOrEmpty(_multimeterCurrentSearchString))
            {
                // change range of multimeter
                _visa.Write("CONF:CURR:DC " + getRangeSiglentMM(setCurrentHi));
            }

            // set DAC and measure MM
            _adq4X.SetDac(channel, (uint)(setCurrentHi * corrFactor_Slope_DAC + corrFactor_Intercept_DAC), _calibrationId);

            // Reference reading at the high point, taken after the DAC has been set through the
            // final DAC factors.
            double setCurrentHiMM;
            measureCurrent(out setCurrentHiMM);

            // measure INA
            double setCurrentHiADQ412;
            double setVoltageADQ412_2;
            // Reference values go in the set positions and card readings in the act positions, so
            // the returned pair corrects card readings toward the reference.
            _adq4X.GetMeasurement(channel, out setVoltageADQ412_2, out setCurrentHiADQ412, _calibrationId);

            // calculate correction factors INA to MM (out current combination: INA,MM)
            calculateCorrectionFactors(setCurrentLoMM, setCurrentLoADQ412, setCurrentHiMM, setCurrentHiADQ412, out corrFactor_Slope, out corrFactor_Intercept);
        }

        /// <summary>
        /// Two-point fit of the card's voltage reading against the reference, taken at supply
        /// settings of 2000 mV and 10000 mV. measureVoltage returns volts, so the fit is in volts.
        /// The DAC and relay state are left to the caller.
        /// </summary>
        private void adjustVoltageINA(AIModule aiModule, uint channel, 
                                      out double corrFactor_Slope, 
                                      out double corrFactor_Intercept)
        {
            corrFactor_Slope = 1.0;
            corrFactor_Intercept = 0.0;

            // measure MM
            double setVoltageMM;
            // measureVoltage sets the supply, or prompts for it, before reading the reference, so
            // each point is set and read in one call.
            measureVoltage(2000, out setVoltageMM);

            // WaitAccurate(2000) runs between the reference reading and the card reading at each
            // point.
            PELRERIO.Utilities.Tools.WaitAccurate(2000);

            // measure INA
            double setCurrentINA;
            double setVoltageINA;
            _adq4X.GetMeasurement(channel, out setVoltageINA, out setCurrentINA, _calibrationId);

            // measure MM
            double setVoltageHiMM;
            measureVoltage(10000, out setVoltageHiMM);

            PELRERIO.Utilities.Tools.WaitAccurate(2000);

           
            // measure INA
            double setCurrentHiINA;
            double setVoltageHiINA;
            // As in adjustCurrentINA, reference values are the set arguments and card readings the
            // act arguments.
            _adq4X.GetMeasurement(channel, out setVoltageHiINA, out setCurrentHiINA, _calibrationId);

            // calculate correction factors MM to MM
            calculateCorrectionFactors(setVoltageMM, setVoltageINA, setVoltageHiMM, setVoltageHiINA, out corrFactor_Slope, out corrFactor_Intercept);
        }

        private void askUserForValue(double defaultValue, double minValue, double maxValue, string physicalUnit, string txtControl, out double value)
        {
            frmEnterValue frm = new frmEnterValue(defaultValue.ToString(), physicalUnit, txtControl);
            value = defaultValue;
            bool ok;
            do
            {
                ok = false;

                // call dialog form
                DialogResult result = frm.ShowDialog();

                // read from textbox
                string str = "";
                // Only an OK result reads the text box. Any other result leaves str at its initial
                // value.
                if (result == DialogResult.OK)
                {
                    str = frm.getText();
                }
                frm.Close();

                // check if valid value
                try
                {
                    value = Convert.ToDouble(str);
                    // Both bounds are inclusive: with minValue 1000 and maxValue 4000, both 1000
                    // and 4000 are accepted.
                    if (value < minValue || value > maxValue)
                    {
                        MessageBox.Show("Please enter a valid value between " + minValue.ToString() + " " + physicalUnit + " and " + maxValue.ToString() + " " + physicalUnit + " or use the default value !");
                    }
                    else ok = true;
                }
                catch
                {
                    // Every parse failure lands here, and the dialog is shown again on the next
                    // iteration.
                    MessageBox.Show("Invalid format !");
                }
            } while (ok == false);
        }

        /// <summary>
        /// Linear map of digitalValue from [digitalMin, digitalMax] onto [physicalMin,
        /// physicalMax]. For example, 0..100 mapped onto −50000..50000 turns 75 into −50000 +
        /// 100000 × 0.75 = 25000.
        /// </summary>
        private void calculatePhysicalValue(uint digitalValue, out double physicalValue,
                                            uint digitalMin, uint digitalMax,
                                            double physicalMin, double physicalMax)
        {
            physicalValue = physicalMin + (physicalMax - physicalMin) * ((double)(digitalValue - digitalMin) / (double)(digitalMax - digitalMin));
        }

        /// <summary>
        /// Line through (actLo, setLo) and (actHi, setHi), so set ≈ act × corrSlope +
        /// corrIntercept. For example, set 500/2000 and act 510/2030 give slope 1500/1520 ≈ 0.98684
        /// and intercept ≈ −3.29. Equal act values divide by zero in double arithmetic, which gives
        /// an infinite or NaN slope rather than an exception.
        /// </summary>
        private void calculateCorrectionFactors(double setLoValue, double actLoValue,
                                                double setHiValue, double actHiValue,
                                                out double corrSlope, out double corrIntercept)
        {
            corrSlope = (setHiValue - setLoValue) / (actHiValue - actLoValue);
            corrIntercept = setLoValue - actLoValue * corrSlope;
        }

        private void correctMeasuredValue(uint channel, double measuredValue, out double correctedValue)
        {
            correctedValue = measuredValue * corrFactor_CurrentSlope[channel] + corrFactor_CurrentIntercept[channel];
        }

        /// <summary>
        /// The reference current comes from the first available source, in this order: the
        /// multimeter when its search string is non-empty, a dialog limited to 0..8000 mA when
        /// manual entry is on, otherwise the analog input module.
        /// </summary>
        private void measureCurrent(out double current)
        {
            // check if multimeter is available
            if (!string.IsNullOrEmpty(_multimeterCurrentSearchString))
            {
                measureCurrentWithMultimeter(out current);
            }
            else
            {
                if (_enterCurrentValuesManually)
                {
                    // values are entered by hand
                    askUserForValue(0, 0, 8000, "mA", "enter current", out current);
                }
                else
                {
                    // The card fallback always uses the 15-bit bipolar range.
                    measureCurrentWithADQ412(out current, GlobalEnums.ANALOG_RANGE.ADQ_4X_15_BIT_BIPOLAR);
                }
            }
        }

        /// <summary>
        /// Pauses 500 ms before each reading. USB meters take one sample per READ? trigger, while
        /// GPIB meters answer FUNC DCI? directly. Any other session type leaves current at 0. It
        /// uses the session already opened by the caller.
        /// </summary>
        private void measureCurrentWithMultimeter(out double current)
        {
            System.Threading.Thread.Sleep(500);
            current = 0;
            switch (_multimeterVisaSessionType)
            {
                case VISA_SESSION_TYPE.usb:
                    {
                        // send number of measurements to slave controlnode
                        _visa.Write("SAMP:COUN 1");

                        // trigger a new measurement and read it
                        string result = _visa.WriteQuery("READ?");
                        INSTRUMENTS.Tools.GetDoubleValueFromFormattedResult(result, out current);
                        break;
                    }
                case VISA_SESSION_TYPE.gpib:
                    {
                        string result = _visa.WriteQuery("FUNC DCI?");
                        INSTRUMENTS.Tools.GetDoubleValueFromFormattedResult(result, out current);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Acquires two channels (mask 0x3) at the same range, waits 600 ms, then averages the
        /// entries at odd buffer indices, the second value of each pair. With retFrames 4, indices
        /// 1 and 3 are summed, and sum × 2 / 4 is their mean. The integer mean is mapped from
        /// 0..DigitalMax onto −50000..50000. A retFrames of 0 throws DivideByZeroException in the
        /// integer division.
        /// </summary>
        private void measureCurrentWithADQ412(out double actCurrent, GlobalEnums.ANALOG_RANGE range)
        {
            // measure actual current on channel
            uint[] data = new uint[2 * _numFrames];
            double actFrequency;
            uint[] listRanges = new uint[] { (uint)range, (uint)range };
            _aiModuleCurrent.AISetChannelListAndFrequency((double)_sampleRate, out actFrequency, 2u, 0x3, listRanges);

            System.Threading.Thread.Sleep(600);

            // read acquisition buffer
            uint retFrames;
            _aiModuleCurrent.AIReadBuffer(data, 2u, out retFrames);

            // calculate mean current on channel
            UInt64 digitalCurrentSum = 0;
            for (int i = 1; i <= retFrames; i += 2)
            {
                digitalCurrentSum += data[i];
            }
            // Integer division truncates the mean before conversion.
            digitalCurrentSum = 2 * digitalCurrentSum / retFrames; // mean value

            // convert digital value to current; use range -50000 .. 50000 (+-50A)
            calculatePhysicalValue((uint)digitalCurrentSum, out actCurrent, 0, _aiModuleCurrent.DigitalMax, -50000, 50000);
        }

        /// <summary>
        /// Takes the set point in millivolts and returns the reference in volts. The supply is set
        /// by setPowerSupplyVoltage, or the user is prompted when control is manual. The reading
        /// then comes from the voltage multimeter, a dialog or the card, in that order.
        /// </summary>
        private void measureVoltage(double defaultVoltage_mV, out double voltage)
        {
            // enter power supply voltage by hand
            if (_controlPowerSupplyManually)
            {
                MessageBox.Show("Set Voltage to " + defaultVoltage_mV.ToString() + " mV and press ok !");
            }
            else
            {
                setPowerSupplyVoltage(defaultVoltage_mV / 1000.0);
            }

            // measure with multimeter
            if (!string.IsNullOrEmpty(_multimeterVoltageSearchString))
            {
                measureVoltageWithMultimeter(out voltage);
                // The multimeter reading is divided by 1000 before it is returned.
                voltage = voltage / 1000.0;
            }
            else
            {
                // enter voltage manually
                if (_enterVoltageValuesManually)
                {
                    // The dialog accepts half to double the default, so 2000 mV allows 1000..4000
                    // mV. The result is then converted to volts.
                    askUserForValue(defaultVoltage_mV, defaultVoltage_mV/2, defaultVoltage_mV*2, "mV", "enter voltage", out voltage);
                    voltage = voltage / 1000.0;
                }
                else
                {
                    // The card result is returned without further scaling here.
                    measureVoltageWithCard(_aiModuleVoltage, out voltage);
                }
            }
        }

        /// <summary>
        /// Sets up a single channel (mask 0x001) at rate 10000 with a null range list. After
        /// WaitAccurate(2000) it reads the buffer and divides the sum of all 10000 entries by
        /// 10000. The integer mean is converted with the 15-bit bipolar range and scaled by 4.
        /// </summary>
        private void measureVoltageWithCard(AIModule aiModule, out double voltage)
        {
            // measure actual voltage using 10000 samples
            UInt32[] data = new UInt32[10000];
            double actFrequency;
            aiModule.AISetChannelListAndFrequency(10000, out actFrequency, 1u, 0x001, null);

            PELRERIO.Utilities.Tools.WaitAccurate(2000);

            // read acquisition buffer
            uint retFrames;
            aiModule.AIReadBuffer(data, 1u, out retFrames);

            // calculate mean value on channel
            long digitalVoltageSum = 0;
            digitalVoltageSum = data.ToList().Sum(val => val);
            digitalVoltageSum = digitalVoltageSum / 10000;

            // convert digital value to voltage
            voltage = 4 * PELRERIO.Utilities.Tools.ConvertDigitalValueToVoltage((uint)digitalVoltageSum, GlobalEnums.ANALOG_RANGE.ADQ_4X_15_BIT_BIPOLAR, aiModule.DigitalMax);
        }


        /// <summary>
        /// Opens and closes its own session on the shared Visa object for each reading. calibrate
        /// and measure release the current meter before their voltage steps, so this connect starts
        /// on a released object. The command set follows the voltage meter's session type. USB
        /// waits 1.5 s after the range command, and other types return 0.
        /// </summary>
        private void measureVoltageWithMultimeter(out double voltage)
        {
            // connect to instrument
            visaConnectInstrument(_visa, _multimeterVoltageSearchString);

            switch (getMultimeterVisaSessionType(_multimeterVoltageSearchString))
            {
                case VISA_SESSION_TYPE.usb:
                    {
                        // measuring range: 20 Volt DC
                        _visa.Write("CONF:VOLT:DC 20");
                        System.Threading.Thread.Sleep(1500);

                        // send number of measurements to slave controlnode
                        _visa.Write("SAMP:COUN 1");

                        // trigger a new measurement and read it
                        string result = _visa.WriteQuery("READ?");

                        INSTRUMENTS.Tools.GetDoubleValueFromFormattedResult(result, out voltage);
                        break;
                    }
                case VISA_SESSION_TYPE.gpib:
                    {
                        string sessionResults = _visa.WriteQuery("FUNC DCV?");
                        INSTRUMENTS.Tools.GetDoubleValueFromFormattedResult(sessionResults, out voltage);
                        break;
                    }
                default:
                    {
                        voltage = 0;
                        break;
                    }
            }

            // disconnect to instrument
            visaDisconnect(_visa);
        }

        /// <summary>
        /// Connects with the power supply search string, writes the channel 1 voltage, reads it
        /// back and retries until the check passes. It then resets and disconnects the supply via
        /// visaDisconnect. The voltage is formatted with the invariant culture.
        /// </summary>
        private void setPowerSupplyVoltage(double voltage)
        {
            // connect to instrument
            visaConnectInstrument(_visa, _powerSupplySearchString);
            
            // Try to set Voltage for 5 Times in case of not successful return
            bool voltageSet = false;
            // Same bound as in TestSetPowerSupplyVoltage: at most six attempts.
            UInt32 count = 0;

            do
            {
                // set requested voltage
                _visa.Write("CH1:VOLTage " + voltage.ToString(CultureInfo.InvariantCulture));
                System.Threading.Thread.Sleep(500);

                // get set voltage
                _visa.Write("CH1:VOLTage?");
                System.Threading.Thread.Sleep(500);
                string result = _visa.Read();

                // check if the requested voltage is set correctly, correct 

                try
                {
                    // The readback is compared with the request in both directions. Replies that do not
                    // parse are ignored and the attempt is retried.
                    voltageSet = Math.Abs(Convert.ToDouble(result, CultureInfo.InvariantCulture) - voltage) <= 0.001;
                }
                catch
                {

                }
                
                count++;
            } while (!voltageSet &&  count <= 5);

            // disconnect to instrument
            visaDisconnect(_visa);

            if (!voltageSet)
                throw new Exception("Power supply voltage could not be set !");
        }

        /// <summary>
        /// Retries only on open_session_failed, and only while the user answers OK, waiting 1 s
        /// between attempts. Any other VisaException or exception shows its message and gives up.
        /// Returns true only after ConnectTo completes without throwing. Only calibrate acts on the
        /// result.
        /// </summary>
        private bool visaConnectInstrument(Visa visa, string searchString)
        {
            bool success = false;
            bool end = false;
            do
            {
                try
                {
                    // connect to instrument
                    visa.ConnectTo(searchString);
                    success = true;
                }
                catch (VisaException visaEx)
                {
                    if (visaEx.ExceptionType == EXCEPTION_TYPE.open_session_failed)
                    {
                        // try again ?
                        if (MessageBox.Show("Open session failed !\nCheck the instrument on being connected and powered up.\nClick ok to try again.", visaEx.Message, MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            end = true;
                        }
                    }
                    else
                    {
                        MessageBox.Show(visaEx.Message);
                        end = true;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    end = true;
                }
            } while (!success && !end);

            if (!success && !end)
            {
                // disconnect if not successfull, just in case...
                visa.Disconnect();
            }
            return success;
        }

        /// <summary>
        /// Resets the instrument with *RST before disconnecting. Exceptions from either call are
        /// swallowed, so it can be called after a failed connect.
        /// </summary>
        private void visaDisconnect(Visa visa)
        {
            try
            {
                _visa.Write("*RST");
                _visa.Disconnect();
            }
            catch
            { }
        }

        /// <summary>
        /// Returns "2A" for every current.
        /// </summary>
        private string getRangeSiglentMM(uint current_mA)
        {
            return "2A";
        }

        /// <summary>
        /// GPIB is tested first, so a string containing both GPIB and USB yields gpib. Contains is
        /// case-sensitive, so lower-case "usb" does not match. Three substrings give usb, and
        /// anything else gives none.
        /// </summary>
        private VISA_SESSION_TYPE getMultimeterVisaSessionType(string connString)
        {
            if (connString.Contains("GPIB"))
                return VISA_SESSION_TYPE.gpib;

            if (connString.Contains("SDM36GB") || connString.Contains("SPD3") || connString.Contains("USB"))
                return VISA_SESSION_TYPE.usb;

            else
                return VISA_SESSION_TYPE.none;
        }
    }
}
