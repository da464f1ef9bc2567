using System;
using static PELRERIO.Devices.AdqDriverInternal;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Die Klasse stellt das virtuelles Modul des Typs I2SO dar.
    /// </summary>
    public sealed class I2SOModule : Module
    {
        #region Constructors
        internal I2SOModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex) { }
        #endregion

        #region Continuous

        public void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            try
            {
                base.WriteContinuousStatus(out numValuesAcceptable, out moduleRunning);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion

        #region Data Conversion

        /// <summary>
        /// Die Funktion adqI2SOSineConfig berechnet die Parameter für die Ausgabe eines oder zweier Sinussignale 
        /// über ein I2S – I-Quadrat-S-Interface (serielles Datenprotokoll zur Übertragung von Audiosignalen) unter 
        /// Berücksichtigung der Hard­warebeschränkungen des Hardwaregeräts.
        /// </summary>
        public void I2SOSineConfig(double nominalOutFreqency, uint leftPrecisionBits, bool leftTwosComplement, double leftSignalFrequency, double leftAmplitude,
                                                              uint rightPrecisionBits, bool rightTwosComplement, double rightSignalFrequency, double rightAmplitude,
                                                              out double actualOutputFrequency)
        {
            try
            {
                base.I2SOSineConfig(nominalOutFreqency, leftPrecisionBits, leftTwosComplement, leftSignalFrequency, leftAmplitude,
                                                        rightPrecisionBits, rightTwosComplement, rightSignalFrequency, rightAmplitude,
                                                        out actualOutputFrequency);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Die functionadqI2SOSineStart startet das Senden des Sinus-Signals entsprechend der mit adqI2SOSineConfig erfolgten Konfiguration.
        /// </summary>
        public void I2SOSineStart()
        {
            try
            {
                base.I2SOSineStart();
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Die function adqI2SOSineModify ändert die Signalfrequenz und Amplitude bei einem Modul, welches
        /// für die Ausgabe von Sinussignalen über ein I2S – I-Quadrat-S-Interface konfiguriert ist.
        /// </summary>
        public void I2SPSineModify(double leftSignalFrequency, double leftAmplitude,
                                                       double rightSignalFrequency, double rightAmplitude)
        {
            try
            {
                base.I2SPSineModify(leftSignalFrequency, leftAmplitude,
                                    rightSignalFrequency, rightAmplitude);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Die function adqI2SOSineStop beendet das Senden des Sinus-Signals.
        /// </summary>
        public void I2SOSineStop()
        {
            try
            {
                base.I2SOSineStop();
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion
    }
}
