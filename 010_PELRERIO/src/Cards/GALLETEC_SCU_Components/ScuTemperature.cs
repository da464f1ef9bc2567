/*
 * Gives access to an LM75A temperature sensor on the card: reading the temperature, and reading or
 * writing its over-temperature shutdown limit, hysteresis and interrupt polarity. Each public
 * method enters the card path, forwards a single call to the sensor object and leaves the path
 * again. No method adds any conversion or caching of its own.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.LM75A;

namespace PELRERIO.Cards.ADQ_SCU_Components
{
    /// <summary>
    /// Class to encapsulate the <see cref="ScuTemperature"/>.
    /// </summary>
    internal class ScuTemperature : ScuModule
    {
        /// <summary>
        /// The <see cref="LM75A"/> for <see cref="ADQ_SCU_BB.ADQ_SCU"/> temperature sensor.
        /// </summary>
        private LM75A tempSensor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScuTemperature"/> class.
        /// </summary>
        /// <param name="i2CModule">The <see cref="II2CModule"/>.</param>
        /// <param name="path">The <see cref="I2CPath"/> path to enter the <see cref="ADQ_SCU_BB.ADQ_SCU"/> card.</param>
        public ScuTemperature(II2CModule i2CModule, I2CPath path) : base(i2CModule, path)
        {
            // The sensor object shares the i2CModule given to the base constructor.
            tempSensor = new LM75A(i2CModule, 79);
        }

        /// <summary>
        /// Gets the current temperature.
        /// </summary>
        /// <param name="temperature">The temperature in degree Celsius.</param>
        public void GetTemperature(out double temperature)
        {
            EnterSCU();
            // The reading in degrees Celsius is passed straight through, and nothing is stored
            // here between calls.
            tempSensor.GetTemperature(out temperature);
            LeaveSCU();
        }

        /// <summary>
        /// Writes  <paramref name="desiredOverTemperature"/> as the over-temperature shutdown value to the temperature sensor.
        /// </summary>
        /// <param name="desiredOverTemperature">The desired over-temperature shutdown value in degree Celsius.</param>
        /// <param name="realOverTemperature">The over-temperature shutdown value bounded and rounded to the nearest integer in degree Celsius.</param>
        public void SetOverTemperatureShutdown(double desiredOverTemperature, out double realOverTemperature)
        {
            EnterSCU();
            // The value the sensor object actually used comes back through realOverTemperature and
            // can differ from the request, so that value is the one to keep or display.
            tempSensor.SetOverTemperatureShutdown(desiredOverTemperature, out realOverTemperature);
            LeaveSCU();
        }

        /// <summary>
        /// Writes  <paramref name="desiredHysteresisTemperature"/> as the hysteresis value to the temperature sensor.
        /// </summary>
        /// <param name="desiredHysteresisTemperature">The desired hysteresis value in degree Celsius.</param>
        /// <param name="realHysteresisTemperature">The hysteresis value bounded and rounded to the nearest integer in degree Celsius.</param>
        public void SetHysteresisTemperature(double desiredHysteresisTemperature, out double realHysteresisTemperature)
        {
            EnterSCU();
            // As with the shutdown limit, realHysteresisTemperature returns the value the sensor
            // object settled on.
            tempSensor.SetHysteresisTemperature(desiredHysteresisTemperature, out realHysteresisTemperature);
            LeaveSCU();
        }

        /// <summary>
        /// Writes the polarity of the interrupt pin in case of over-temperature shutdown.
        /// </summary>
        /// <param name="polarity">The desired polarity.</param>
        public void SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown polarity)
        {
            EnterSCU();
            // The polarity enum is forwarded as is, and GetPolarityOverTemperatureShutdown reads
            // it back.
            tempSensor.SetPolarityOverTemperatureShutdown(polarity);
            LeaveSCU();
        }

        /// <summary>
        /// Reads the over-temperature shutdown value from the temperature sensor.
        /// </summary>
        /// <param name="overTemperature">The over-temperature shutdown value in degree Celsius.</param>
        public void GetOverTemperatureShutdown(out double overTemperature)
        {
            EnterSCU();
            // The getters are the read side of the setters above. Each opens its own path session,
            // so reading limit, hysteresis and polarity enters and leaves the path three times.
            tempSensor.GetOverTemperatureShutdown(out overTemperature);
            LeaveSCU();
        }

        /// <summary>
        /// Reads the hysteresis value from the temperature sensor.
        /// </summary>
        /// <param name="hysteresisTemperature">The hysteresis value in degree Celsius.</param>
        public void GetHysteresisTemperature(out double hysteresisTemperature)
        {
            EnterSCU();
            tempSensor.GetHysteresisTemperature(out hysteresisTemperature);
            LeaveSCU();
        }

        /// <summary>
        /// Reads the polarity of the interrupt pin in case of over-temperature shutdown.
        /// </summary>
        /// <param name="polarity">The polarity of the interrupt pin in case of over-temperature shutdown.</param>
        public void GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown polarity)
        {
            EnterSCU();
            tempSensor.GetPolarityOverTemperatureShutdown(out polarity);
            LeaveSCU();
        }

        /// <summary>
        /// Resets the temperature sensor.
        /// </summary>
        internal override void ResetScuModule()
        {
        }

        /// <summary>
        /// All needed instructions to set up the temperature sensor.
        /// </summary>
        internal override void SetConfiguration()
        {
            // ADQ_SCU has no temperature config
        }
    }
}
