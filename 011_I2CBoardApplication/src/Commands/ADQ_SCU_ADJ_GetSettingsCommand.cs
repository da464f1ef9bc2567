/*
 * Reads the voltage, sink state and polarity settings from an ADQ_SCU_ADJ board and copies them
 * into its model. Execute is enabled only while MainModel is Idle. All three reads finish before
 * any model property is set. Execute has no try block, so an exception from a read leaves the
 * model unchanged and propagates to the caller instead of being logged to MainModel.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using I2CBoardApplication.ViewModels;
namespace I2CBoardApplication.Commands
{
    internal class ADQ_SCU_ADJ_GetSettingsCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_ADJ aDQ_SCU_ADJ;
        private readonly ADQ_SCU_ADJ_Model aDQ_SCU_ADJ_Model;

        /// <summary>
        /// The model comes before the board in this constructor's parameter list.
        /// </summary>
        public ADQ_SCU_ADJ_GetSettingsCommand(MainModel mainModel, ADQ_SCU_ADJ_Model aDQ_SCU_ADJ_Model, ADQ_SCU_ADJ aDQ_SCU_ADJ)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_ADJ = aDQ_SCU_ADJ;
            this.aDQ_SCU_ADJ_Model = aDQ_SCU_ADJ_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            aDQ_SCU_ADJ.GetVoltage(out ADQ_SCU_ADJ.VOLTAGE voltage);
            aDQ_SCU_ADJ.GetSink(out ADQ_SCU_ADJ.SINKSTATE sinkState);
            aDQ_SCU_ADJ.GetPolarity(out ADQ_SCU_ADJ.POLARITY polarity);

            // The model is updated only after all three reads have succeeded, so it never mixes
            // old and new settings.
            aDQ_SCU_ADJ_Model.Voltage = voltage;
            aDQ_SCU_ADJ_Model.Sink = sinkState;
            aDQ_SCU_ADJ_Model.Polarity = polarity;
        }
    }
}
