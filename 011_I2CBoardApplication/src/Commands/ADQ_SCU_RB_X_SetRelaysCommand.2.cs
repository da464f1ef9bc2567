/*
 * Drives the ADQ_31_RB_X relays into one of three fixed bit patterns picked by the command
 * parameter, then runs the view model's get-relay command to read the relays back. For 0x55 and
 * 0xAA, one mask is switched off and the other on, with the two masks trading roles. Any other
 * value switches the combined mask on. Exceptions from the board calls are reported through
 * mainModel.AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_SetRelaysCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_31_RB_X aDQ_31_RB_X;
        private readonly ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel;

        public ADQ_SCU_RB_X_SetRelaysCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
            this.aDQ_SCU_RB_X_ViewModel = aDQ_SCU_RB_X_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            uint buttonId;
            try
            {
                // Convert.ToUInt32 accepts numbers and numeric strings, so "85" gives 0x55 and
                // "170" gives 0xAA. A null parameter yields 0, and a string such as "0x55" throws
                // FormatException, which is caught below.
                buttonId = Convert.ToUInt32(parameter);
            }
            catch
            {
                // Zero matches neither case, so an unreadable parameter falls through to the
                // default branch.
                buttonId = 0;   //Invalid number
            }
            try
            {
                uint aux;
                switch (buttonId)
                {
                    case 0x55:
                        // 0x1111_5555 and 0x4444_AAAA share no set bits, and ORed together they
                        // give 0x5555_FFFF, the mask used by the default branch.
                        aux = 0x1111_5555;
                        aDQ_31_RB_X.SetRelays((PELRERIO.Cards.ADQ_31_RB_X.RelayRB)aux, GlobalEnums.Mode.Off);
                        aux = 0x4444_AAAA;
                        aDQ_31_RB_X.SetRelays((PELRERIO.Cards.ADQ_31_RB_X.RelayRB)aux, GlobalEnums.Mode.On);
                        aDQ_SCU_RB_X_ViewModel.ADQ_SCU_RB_X_GetRelayCommand.Execute(null);
                        break;

                    case 0xAA:
                        aux = 0x4444_AAAA;
                        aDQ_31_RB_X.SetRelays((PELRERIO.Cards.ADQ_31_RB_X.RelayRB)aux, GlobalEnums.Mode.Off);
                        aux = 0x1111_5555;
                        aDQ_31_RB_X.SetRelays((PELRERIO.Cards.ADQ_31_RB_X.RelayRB)aux, GlobalEnums.Mode.On);
                        aDQ_SCU_RB_X_ViewModel.ADQ_SCU_RB_X_GetRelayCommand.Execute(null);
                        break;

                    default:
                        aux = 0x5555_FFFF;
                        aDQ_31_RB_X.SetRelays((PELRERIO.Cards.ADQ_31_RB_X.RelayRB)aux, GlobalEnums.Mode.On);
                        aDQ_SCU_RB_X_ViewModel.ADQ_SCU_RB_X_GetRelayCommand.Execute(null);
                        break;
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
