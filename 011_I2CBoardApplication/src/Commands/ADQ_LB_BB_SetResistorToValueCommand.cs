/*
 * Sets the resistor of one variable-load channel on the ADQ_LB_BB board to the value passed as the
 * command parameter, then records that value in the channel model. The channel model supplies the
 * module and channel address and also holds the value shown in the UI. Execute runs only while
 * MainModel is Idle, and errors are logged.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_BB_SetResistorToValueCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB aDQ_LB_BB;
        private readonly ADQ_LB_VariableLoad_ChannelModel VariableLoad_ChannelModel;

        public ADQ_LB_BB_SetResistorToValueCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_VariableLoad_ChannelModel aDQ_LB_VariableLoad_ChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            VariableLoad_ChannelModel = aDQ_LB_VariableLoad_ChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A null parameter converts to 0, while a negative number or a non-numeric string
                // throws and is caught below. The enum cast does not check that the number is a
                // defined ResistorValue.
                ADQ_LB_BB.ResistorValue resistorValue = (ADQ_LB_BB.ResistorValue)Convert.ToUInt32(parameter);

                aDQ_LB_BB.SetVLMResistorValue(VariableLoad_ChannelModel.Module, VariableLoad_ChannelModel.Channel, resistorValue);

                // The model is updated only after the hardware write returns, so a failed write
                // leaves the stored value unchanged.
                VariableLoad_ChannelModel.UintResistorValue = (uint)resistorValue;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
