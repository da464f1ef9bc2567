/*
 * Reads four variable-load resistor values from the ADQ_LB_BB board and assigns two of them to two
 * channel models. Both the module number and the FirstVLM flag come from the first channel model.
 * The flag chooses which pair of values is used. Failures become messages in the main model.
 * Enabled only in the Idle state.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_GetResistorValuesCommand : Command
    {
        #region Members
        private readonly MainModel mainModel;
        /// <summary>
        /// Expects at least two entries. Only indices 0 and 1 are used.
        /// </summary>
        private readonly I2CBoardApplication.Models.ADQ_LB_VariableLoad_ChannelModel[] VariableLoad_ChannelModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        #endregion

        #region Constructors
        public ADQ_LB_BB_GetResistorValuesCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_VariableLoad_ChannelModel[] aDQ_LB_VariableLoad_ChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            VariableLoad_ChannelModel = aDQ_LB_VariableLoad_ChannelModel;
        }
        #endregion

        #region Inherited Members
        public override bool CanExecute(object parameter) => this.mainModel.CurrentState == MainModel.State.Idle;

        public override void Execute(object parameter)
        {
            ADQ_LB_BB.ResistorValue value0 = default(ADQ_LB_BB.ResistorValue);
            ADQ_LB_BB.ResistorValue value1 = default(ADQ_LB_BB.ResistorValue);
            ADQ_LB_BB.ResistorValue value2 = default(ADQ_LB_BB.ResistorValue);
            ADQ_LB_BB.ResistorValue value3 = default(ADQ_LB_BB.ResistorValue);

            try
            {
                // With FirstVLM true, channel 0 gets value1 and channel 1 gets value0. With it
                // false, they get value3 and value2. Only the first model's FirstVLM is checked,
                // and it decides for both channels. If the array has fewer than two entries, the
                // exception is reported and channel 0 may already hold its new value.
                this.aDQ_LB_BB.GetVLMResistorValues(VariableLoad_ChannelModel[0].Module, out value0, out value1, out value2, out value3);
                this.VariableLoad_ChannelModel[0].ResistorValue = this.VariableLoad_ChannelModel[0].FirstVLM ? value1 : value3;
                this.VariableLoad_ChannelModel[1].ResistorValue = this.VariableLoad_ChannelModel[0].FirstVLM ? value0 : value2;
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
        #endregion
    }
}
