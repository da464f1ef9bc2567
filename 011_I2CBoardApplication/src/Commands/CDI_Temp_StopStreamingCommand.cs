/*
 * Puts the MCP960X temperature view into its stopped state: button text "run" and both temperature
 * readouts "0". CDI_Temp_StreamCommand keeps polling only while this same text is "stop". So a
 * polling loop on this model ends at its next check, after its current delay.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    class CDI_Temp_StopStreamingCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly MCP960XModel mCP960XModel;

        public CDI_Temp_StopStreamingCommand(MainModel mainModel, MCP960XModel mCP960XModel)
        {
            this.mainModel = mainModel;
            this.mCP960XModel = mCP960XModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            mCP960XModel.StringButtonContent = "run";
            mCP960XModel.TempHot = "0";
            mCP960XModel.TempCold = "0";
        }
    }
}
