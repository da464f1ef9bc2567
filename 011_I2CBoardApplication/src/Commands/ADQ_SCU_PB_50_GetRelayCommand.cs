/*
 * Reads the relay state from the ADQ_SCU_PB_50 board and turns the bit for the relay held in the
 * relay/INA model into that model's On/Off mode. The command is enabled only while the main model
 * is Idle. Any exception is caught and sent to the main model's info log rather than propagated.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_PB_50_GetRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50 aDQ_SCU_PB_50;
        private readonly ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel;

        public ADQ_SCU_PB_50_GetRelayCommand(MainModel mainModel, ADQ_SCU_PB_50 aDQ_SCU_PB_50, ADQ_SCU_PB_50_RelayINAModel aDQ_SCU_PB_50_RelayINAModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50 = aDQ_SCU_PB_50;
            this.aDQ_SCU_PB_50_RelayINAModel = aDQ_SCU_PB_50_RelayINAModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {

            try
            {

                aDQ_SCU_PB_50.GetRelays(out ADQ_SCU_PB_50.RelayPB relays);

                // A set bit for this relay maps to Off and a clear bit maps to On. Mode is written
                // only after GetRelays returns, so a failed read leaves the previous mode in
                // place.
                if (relays.HasFlag(aDQ_SCU_PB_50_RelayINAModel.Relay))
                    aDQ_SCU_PB_50_RelayINAModel.Mode = GlobalEnums.Mode.Off;

                else
                    aDQ_SCU_PB_50_RelayINAModel.Mode = GlobalEnums.Mode.On;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

    }
}
