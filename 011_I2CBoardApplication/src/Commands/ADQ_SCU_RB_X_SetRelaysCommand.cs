/*
 * Sets the relays of an ADQ 31 RB X board to one of three patterns, chosen by the command
 * parameter. After each pattern it runs the view model's GetRelay command, so the shown relay
 * states are read again. The command runs only while MainModel is OFFLINE, and a failure in either
 * the switching or the refresh is logged through AddInfo.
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
        readonly MainModel mainModel;
        readonly ADQ_31_RB_X aDQ_31_RB_X;
        readonly ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel;

        public ADQ_SCU_RB_X_SetRelaysCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
            this.aDQ_SCU_RB_X_ViewModel = aDQ_SCU_RB_X_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // Convert.ToUInt32 gives 0 for null. A value it cannot convert, such as a non-numeric
            // string or a negative number, also ends up as 0, and 0 falls to the default branch.
            uint value = 0;
            try
            {
                value = Convert.ToUInt32(parameter);
            }
            catch
            {
                value = 0;
            }

            try
            {
                switch (value)
                {
                    // Parameter 0x55 (85) first switches the odd group off and then the even group
                    // on.
                    case 0x55:
                        ADQ_31_RB_X.RelayRB r1 = (ADQ_31_RB_X.RelayRB)0x1111_5555;
                        aDQ_31_RB_X.SetRelays(r1, GlobalEnums.Mode.Off);
                        r1 = (ADQ_31_RB_X.RelayRB)0x4444_AAAA;
                        aDQ_31_RB_X.SetRelays(r1, GlobalEnums.Mode.On);
                        aDQ_SCU_RB_X_ViewModel.ADQ_SCU_RB_X_GetRelayCommand.Execute(null);

                        break;
                    // Parameter 0xAA (170) does the reverse: even off first, then odd on. For
                    // example, the string "170" converts to 0xAA and lands here.
                    case 0xAA:
                        ADQ_31_RB_X.RelayRB re1 = (ADQ_31_RB_X.RelayRB)0x4444_AAAA;
                        aDQ_31_RB_X.SetRelays(re1, GlobalEnums.Mode.Off);
                        re1 = (ADQ_31_RB_X.RelayRB)0x1111_5555;
                        aDQ_31_RB_X.SetRelays(re1, GlobalEnums.Mode.On);
                        aDQ_SCU_RB_X_ViewModel.ADQ_SCU_RB_X_GetRelayCommand.Execute(null);
                        break;
                    // Any other value, including the 0 from a failed conversion, switches all
                    // relays on through the all-relays mask.
                    default:
                        ADQ_31_RB_X.RelayRB re = (ADQ_31_RB_X.RelayRB)0x5555_FFFF;
                        aDQ_31_RB_X.SetRelays(re, GlobalEnums.Mode.On);
                        aDQ_SCU_RB_X_ViewModel.ADQ_SCU_RB_X_GetRelayCommand.Execute(null);
                        break;
                }
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
