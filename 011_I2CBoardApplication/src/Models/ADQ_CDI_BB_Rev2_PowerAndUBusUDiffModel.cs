/*
 * Builds the power and three UBus/UDiff measurement panels of an ADQ_CDI_BB_Rev2 card. The
 * constructor creates one channel model for each of channels 0, 1 and 2 on the card's I2C path. It
 * pairs each model with a single-value read command and a config-popup command, then passes them
 * to a view model exposed as a property. The power panel follows the same pattern, with one
 * PowerModel shared by six commands. Every command gets the shared mainModel, so the view models
 * only forward user actions, and this object keeps nothing but the card and the built view models.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.TI_INA226;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Views;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.Commands;
using static PELRERIO.Cards.ADQ_CDI_BB;
using System.Windows.Input;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Input.Commands;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Models {
    public class ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel {
        
        public ADQ_CDI_BB_Rev2 ADQ_CDI_BB_Rev2 { get; private set; }

        public CDI_UBusUDiffViewModel U0_ViewModel { get; }

        public CDI_UBusUDiffViewModel U1_ViewModel { get; }

        public CDI_UBusUDiffViewModel U2_ViewModel { get; }

        public PowerViewModel Power_ViewModel { get; }

        /// <summary>
        /// Not assigned in the constructor, so it keeps the enum's default value until something
        /// else sets it.
        /// </summary>
        public GlobalEnums.INASoftwareAveragingMode INASoftwareAveragingMode { get; private set; }


        /// <summary>
        /// Main constructor to create the views.
        /// </summary>
        /// <param name="mainModel">reference to the mainModel</param>
        public ADQ_CDI_BB_Rev2_PowerAndUBusUDiffModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2) {

            ADQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;

            // The second argument is the channel index, which the config-popup commands below read
            // back through Num.
            var uBusUDiff0Model = new CDI_UBusUDiffModel(DUT.CDI, 0, aDQ_CDI_BB_Rev2.I2CPath, "");
            var uBusUDiff1Model = new CDI_UBusUDiffModel(DUT.CDI, 1, aDQ_CDI_BB_Rev2.I2CPath, "");
            var uBusUDiff2Model = new CDI_UBusUDiffModel(DUT.CDI, 2, aDQ_CDI_BB_Rev2.I2CPath, "");

            //UBusUDiff
            ICommand uBusUDiffGetSingleValueINACommand0 = new CDI_Rev2_UBusUDiff_GetSingleValueINACommand(mainModel,uBusUDiff0Model, aDQ_CDI_BB_Rev2);
            ICommand uBusUDiffGetSingleValueINACommand1 = new CDI_Rev2_UBusUDiff_GetSingleValueINACommand(mainModel, uBusUDiff1Model, aDQ_CDI_BB_Rev2);
            ICommand uBusUDiffGetSingleValueINACommand2 = new CDI_Rev2_UBusUDiff_GetSingleValueINACommand(mainModel, uBusUDiff2Model, aDQ_CDI_BB_Rev2);

            // The popup commands get only the channel number rather than the channel model, so
            // they identify the channel through that number and the card.
            ICommand uBusUDiffOpenConfigPopupINACommand0 = new CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(mainModel, uBusUDiff0Model.Num, aDQ_CDI_BB_Rev2);
            ICommand uBusUDiffOpenConfigPopupINACommand1 = new CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(mainModel, uBusUDiff1Model.Num, aDQ_CDI_BB_Rev2);
            ICommand uBusUDiffOpenConfigPopupINACommand2 = new CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(mainModel, uBusUDiff2Model.Num, aDQ_CDI_BB_Rev2);

            U0_ViewModel = new CDI_UBusUDiffViewModel(mainModel, uBusUDiff0Model, uBusUDiffGetSingleValueINACommand0, uBusUDiffOpenConfigPopupINACommand0);
            U1_ViewModel = new CDI_UBusUDiffViewModel(mainModel, uBusUDiff1Model, uBusUDiffGetSingleValueINACommand1, uBusUDiffOpenConfigPopupINACommand1);
            U2_ViewModel = new CDI_UBusUDiffViewModel(mainModel, uBusUDiff2Model, uBusUDiffGetSingleValueINACommand2, uBusUDiffOpenConfigPopupINACommand2);

            // One PowerModel is shared by all the power commands below and by Power_ViewModel, so
            // a value one command writes to it is seen by the others.
            var powerModel = new PowerModel(aDQ_CDI_BB_Rev2, ADQ_CDI_BB.DUT.CDI, "Power", aDQ_CDI_BB_Rev2.I2CPath);

            //Power
            ICommand CDI_Rev2_Power_StreamCommand = new CDI_Rev2_Power_StreamCommand(mainModel, powerModel, aDQ_CDI_BB_Rev2);
            // The stop command receives this whole object instead of powerModel.
            ICommand CDI_Rev2_Power_StopStreamingCommand = new CDI_Rev2_Power_StopStreamingCommand(mainModel, this);
            ICommand CDI_Rev2_Power_SetRangeCommand = new CDI_Rev2_Power_SetRangeCommand(mainModel, powerModel, aDQ_CDI_BB_Rev2); ;
            ICommand CDI_Rev2_Power_SetPowerRelayCommand = new CDI_Rev2_Power_SetPowerRelayCommand(mainModel, powerModel, aDQ_CDI_BB_Rev2);
            ICommand CDI_Rev2_Power_OpenConfigPopupINACommand = new CDI_Rev2_Power_OpenConfigPopupINACommand(mainModel, aDQ_CDI_BB_Rev2);
            // Only the single-value read command gets a calibration id, CDI_Rev2_Power_INA.
            ICommand CDI_Rev2_Power_GetSingleValueINACommand = new CDI_Rev2_Power_GetSingleValueINACommand(mainModel, powerModel, aDQ_CDI_BB_Rev2, GlobalEnums.CalibrationId.CDI_Rev2_Power_INA);

            // All six commands are typed as ICommand, so the compiler won't catch swapped
            // arguments; keep this order in line with the PowerViewModel constructor's parameters.
            Power_ViewModel = new PowerViewModel(mainModel, powerModel, CDI_Rev2_Power_StreamCommand, CDI_Rev2_Power_StopStreamingCommand, CDI_Rev2_Power_SetRangeCommand, CDI_Rev2_Power_SetPowerRelayCommand, CDI_Rev2_Power_OpenConfigPopupINACommand, CDI_Rev2_Power_GetSingleValueINACommand);

        }


    }
}
