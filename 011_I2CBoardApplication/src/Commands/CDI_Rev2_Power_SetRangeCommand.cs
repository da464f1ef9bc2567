/*
 * Applies the current range chosen in the power model to the Rev2 board. It is enabled only while
 * the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class CDI_Rev2_Power_SetRangeCommand : Command
    {
        private readonly PELRERIO.WPF_Components.Models.MainModel mainModel;
        private readonly PowerModel powerModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Power_SetRangeCommand(PELRERIO.WPF_Components.Models.MainModel mainModel, PowerModel PowerModel,
            ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.powerModel = PowerModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO.WPF_Components.Models.MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            this.aDQ_CDI_BB_Rev2.SetCurrentRange(powerModel.Range);
            // Choosing 8 mA clears the Overflow flag. The power stream command sets that flag when
            // the model asks for 8 mA but the board reports 2 mA, so a new choice of 8 mA starts
            // with no overflow shown.
            if(powerModel.Range == ADQ_CDI_BB_Rev2.CurrentRange._8mA)
            {
                if (powerModel.Overflow == true) powerModel.Overflow = false;
            }
        }
    }
}
