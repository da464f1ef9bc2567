using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Class ADQ_SCU_BB_SetLM75ACommand.
    /// </summary>
    /// <seealso cref="T:I2CBoardApplication.Commands.SetLM75ACommand" />
    public class ADQ_SCU_BB_SetLM75ACommand : SetLM75ACommand
	{
        /// <summary>
        /// The main model
        /// </summary>
        private readonly MainModel mainModel;
        /// <summary>
        /// The adq scu bb
        /// </summary>
        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADQ_SCU_BB_SetLM75ACommand"/> class.
        /// </summary>
        /// <param name="mainModel">The main model.</param>
        /// <param name="aDQ_SCU_BB">a dq scu bb.</param>
        /// <param name="lM75AModel">The l m75 a model.</param>
        public ADQ_SCU_BB_SetLM75ACommand(
            MainModel mainModel,
            ADQ_SCU_BB aDQ_SCU_BB,
            LM75AModel lM75AModel)
            : base(lM75AModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
        }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        public override bool CanExecute(object parameter) =>
            mainModel.CurrentState == MainModel.State.Idle;

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetPolarityOverTemperatureShutdown(lM75AModel.Polarity);

                double setHysteresisTemperature, setOverTemperature;
                aDQ_SCU_BB.GetHysteresisTemperature(
                    out var hysteresisTemperature);
                if (hysteresisTemperature > lM75AModel.OverTemperature)
                {
                    aDQ_SCU_BB.SetHysteresisTemperature(
                        lM75AModel.HysteresisTemperature,
                        out setHysteresisTemperature);
                    aDQ_SCU_BB.SetOverTemperatureShutdown(
                        lM75AModel.OverTemperature,
                        out setOverTemperature);
                }
                else
                {
                    aDQ_SCU_BB.SetOverTemperatureShutdown(
                        lM75AModel.OverTemperature,
                        out setOverTemperature);
                    aDQ_SCU_BB.SetHysteresisTemperature(
                        lM75AModel.HysteresisTemperature,
                        out setHysteresisTemperature);
                }

                lM75AModel.HysteresisTemperature = setHysteresisTemperature;
                lM75AModel.OverTemperature = setOverTemperature;
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(
                    ExceptionToString.Message(ex));
            }
        }
    }
}
