/*
 * Builds the temperature panel of an ADQ_CDI_BB_Rev2 card from an MCP960X section and an LM75A
 * section. Each section is made of a model, commands bound to the card and mainModel, and a view
 * model exposed as a property. The four alert models come first because both their set commands
 * and the MCP960X model need them. The MCP960X model must exist before the config, delete-all and
 * streaming commands that act on it are created. All three LM75A commands share one LM75AModel
 * with the LM75A view model.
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
using PELRERIO.Circuits.Chips.MCP960X;

namespace I2CBoardApplication.Models {
    public class ADQ_CDI_BB_Rev2_TempAndGeneralModel : I2CDevice_Model {
        #region General

        public ADQ_CDI_BB_Rev2 ADQ_CDI_BB_Rev2 { get; private set; }

        public MCP960XViewModel MCP960X_ViewModel { get; }

        public LM75AViewModel LM75AViewModel { get; }


        /// <summary>
        /// Main Contructor to create the views.
        /// </summary>
        /// <param name="mainModel">Reference to the mainModel</param>
        public ADQ_CDI_BB_Rev2_TempAndGeneralModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2) {
            
            ADQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;

            // Each alert model gets an alert from MCP960X.Alerts and a header text, and the card's
            // I2C path is passed to all of them.
            var alert1Model = new MCP960XAlertModel(MCP960X.Alerts.Alert0, "Alert 0", aDQ_CDI_BB_Rev2.I2CPath);
            var alert2Model = new MCP960XAlertModel(MCP960X.Alerts.Alert1, "", aDQ_CDI_BB_Rev2.I2CPath);
            var alert3Model = new MCP960XAlertModel(MCP960X.Alerts.Alert2, "Alert 1", aDQ_CDI_BB_Rev2.I2CPath);
            var alert4Model = new MCP960XAlertModel(MCP960X.Alerts.Alert3, "", aDQ_CDI_BB_Rev2.I2CPath);

            ICommand alert1 = new CDI_Rev2_Temp_SetAlertCommand(mainModel, alert1Model, aDQ_CDI_BB_Rev2);
            ICommand alert2 = new CDI_Rev2_Temp_SetAlertCommand(mainModel, alert2Model, aDQ_CDI_BB_Rev2);
            ICommand alert3 = new CDI_Rev2_Temp_SetAlertCommand(mainModel, alert3Model, aDQ_CDI_BB_Rev2);
            ICommand alert4 = new CDI_Rev2_Temp_SetAlertCommand(mainModel, alert4Model, aDQ_CDI_BB_Rev2);
            // Commands and alert models are passed in the same alert order, so the first command
            // pairs with the first model by position; keep both lists aligned when changing this
            // call.
            var mcP960XModel = new MCP960XModel(mainModel, alert1, alert2, alert3, alert4, alert1Model, alert2Model, alert3Model, alert4Model, aDQ_CDI_BB_Rev2.I2CPath);

            ICommand setConfigCommand = new CDI_Rev2_Temp_SetConfigCommand(mainModel, mcP960XModel, aDQ_CDI_BB_Rev2);
            ICommand getConfigCommand = new CDI_Rev2_Temp_GetConfigCommand(mainModel, mcP960XModel, aDQ_CDI_BB_Rev2);
            ICommand deleteAllAlerts = new CDI_Rev2_Temp_DeleteAllAlertsCommand(mainModel, mcP960XModel, aDQ_CDI_BB_Rev2);

            ICommand streamCommand = new CDI_Rev2_Temp_StreamCommand(mainModel, mcP960XModel, aDQ_CDI_BB_Rev2);
            // The stop command receives only the model and mainModel, not the card.
            ICommand stopStreamCommand = new CDI_Temp_StopStreamingCommand(mainModel, mcP960XModel);

            // The null fills the slot just before streamCommand, so no command is bound there.
            MCP960X_ViewModel = new MCP960XViewModel(mainModel, mcP960XModel, setConfigCommand, getConfigCommand, alert1, alert2, alert3, alert4, deleteAllAlerts, null, streamCommand, stopStreamCommand);


            // Created without arguments and then shared by the get, temperature and set commands
            // and the view model.
            var lm75aModel = new LM75AModel();
            ICommand lm75aGetCommand = new ADQ_CDI_BB_Rev2_GetLM75ACommand(mainModel, aDQ_CDI_BB_Rev2, lm75aModel);
            ICommand lm75aGetTempCommand = new ADQ_CDI_BB_Rev2_GetLM75ATemperatureCommand(mainModel, aDQ_CDI_BB_Rev2, lm75aModel);
            ICommand lm75aSetCommand = new ADQ_CDI_BB_Rev2_SetLM75ACommand(mainModel, aDQ_CDI_BB_Rev2, lm75aModel);
            LM75AViewModel = new LM75AViewModel(lm75aModel, lm75aGetCommand, lm75aGetTempCommand, lm75aSetCommand);

        }


        #endregion General
    }
}
