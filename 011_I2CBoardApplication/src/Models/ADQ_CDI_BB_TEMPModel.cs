/*
 * Wires up the temperature panels for a CDI base board with four DuT slots. Four alert commands,
 * one per DuT, are created first. All four MCP960X models and all four view models share them, and
 * every model gets the same base-board I2C path. Each model then gets its own set-configuration,
 * get-configuration, delete-alerts, stream and stop-stream commands, and each view model bundles
 * one model with its commands. The steps must run in this order, because models need the alert
 * commands, commands need the models, and view models need both.
 */
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    /// <summary>
    /// Holds the board and the four temperature view models, indexed 0 to 3.
    /// </summary>
    public class ADQ_CDI_BB_TEMPModel
    {
        public ADQ_CDI_BB_TEMPModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_BB aDQ_CDI_BB)
        {
            // Stored first, although the rest of the constructor uses the argument directly rather
            // than this property.
            ADQ_CDI_BB = aDQ_CDI_BB;

            #region models
            // One alert command per DuT, bound to the board. These four instances are reused by
            // every model and every view model below, so an alert set from any panel for a given
            // DuT runs the same command object.
            var model_SetAlert_DuT_0 = new CDI_Temp_SetAlertCommand(mainModel,PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_0,aDQ_CDI_BB: aDQ_CDI_BB);
            var model_SetAlert_DuT_1 = new CDI_Temp_SetAlertCommand(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_1, aDQ_CDI_BB: aDQ_CDI_BB);
            var model_SetAlert_DuT_2 = new CDI_Temp_SetAlertCommand(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_2, aDQ_CDI_BB: aDQ_CDI_BB);
            var model_SetAlert_DuT_3 = new CDI_Temp_SetAlertCommand(mainModel, PELRERIO.Cards.ADQ_CDI_BB.DUT.DUT_3, aDQ_CDI_BB: aDQ_CDI_BB);

            // The four MCP960X models are built with identical arguments and differ only as
            // separate instances. The index in the variable name is what ties each one to its
            // commands and view model below.
            var mcp960xModel_0 = new MCP960XModel (
                mainModel: mainModel,
                setAlertCommand_0 : model_SetAlert_DuT_0,
                setAlertCommand_1 : model_SetAlert_DuT_1,
                setAlertCommand_2 : model_SetAlert_DuT_2,
                setAlertCommand_3 : model_SetAlert_DuT_3,
                pathPin : aDQ_CDI_BB.PathBaseBoard
                );
            // Same arguments as mcp960xModel_0, including the same shared path, so this model
            // reaches the sensor through the same base-board path.
            var mcp960xModel_1 = new MCP960XModel(
                mainModel: mainModel,
                setAlertCommand_0: model_SetAlert_DuT_0,
                setAlertCommand_1: model_SetAlert_DuT_1,
                setAlertCommand_2: model_SetAlert_DuT_2,
                setAlertCommand_3: model_SetAlert_DuT_3,
                pathPin: aDQ_CDI_BB.PathBaseBoard
                );
            var mcp960xModel_2 = new MCP960XModel(
                mainModel: mainModel,
                setAlertCommand_0: model_SetAlert_DuT_0,
                setAlertCommand_1: model_SetAlert_DuT_1,
                setAlertCommand_2: model_SetAlert_DuT_2,
                setAlertCommand_3: model_SetAlert_DuT_3,
                pathPin: aDQ_CDI_BB.PathBaseBoard
                );
            var mcp960xModel_3 = new MCP960XModel(
                mainModel: mainModel,
                setAlertCommand_0: model_SetAlert_DuT_0,
                setAlertCommand_1: model_SetAlert_DuT_1,
                setAlertCommand_2: model_SetAlert_DuT_2,
                setAlertCommand_3: model_SetAlert_DuT_3,
                pathPin: aDQ_CDI_BB.PathBaseBoard
                );
            #endregion

            #region commands
            //SetConfiguration
            var model_SetConfig_0 = new CDI_Temp_SetConfigCommand(mainModel,mcp960xModel_0,aDQ_CDI_BB);
            var model_SetConfig_1 = new CDI_Temp_SetConfigCommand(mainModel, mcp960xModel_1, aDQ_CDI_BB);
            var model_SetConfig_2 = new CDI_Temp_SetConfigCommand(mainModel, mcp960xModel_2, aDQ_CDI_BB);
            var model_SetConfig_3 = new CDI_Temp_SetConfigCommand(mainModel, mcp960xModel_3, aDQ_CDI_BB);

            //GetConfiguration
            var model_GetConfig_0 = new CDI_Temp_GetConfigCommand(mainModel, mcp960xModel_0, aDQ_CDI_BB);
            var model_GetConfig_1 = new CDI_Temp_GetConfigCommand(mainModel, mcp960xModel_1, aDQ_CDI_BB);
            var model_GetConfig_2 = new CDI_Temp_GetConfigCommand(mainModel, mcp960xModel_2, aDQ_CDI_BB);
            var model_GetConfig_3 = new CDI_Temp_GetConfigCommand(mainModel, mcp960xModel_3, aDQ_CDI_BB);

            //Delete alertsCommand
            var model_DeleteAlerts_0 = new CDI_Temp_DeleteAllAlertsCommand(mainModel,mcp960xModel_0,aDQ_CDI_BB);
            var model_DeleteAlerts_1 = new CDI_Temp_DeleteAllAlertsCommand(mainModel, mcp960xModel_1, aDQ_CDI_BB);
            var model_DeleteAlerts_2 = new CDI_Temp_DeleteAllAlertsCommand(mainModel, mcp960xModel_2, aDQ_CDI_BB);
            var model_DeleteAlerts_3 = new CDI_Temp_DeleteAllAlertsCommand(mainModel, mcp960xModel_3, aDQ_CDI_BB);

            //Stream
            var model_Stream_0 = new CDI_Temp_StreamCommand(mainModel, mcp960xModel_0, aDQ_CDI_BB);
            var model_Stream_1 = new CDI_Temp_StreamCommand(mainModel, mcp960xModel_1, aDQ_CDI_BB);
            var model_Stream_2 = new CDI_Temp_StreamCommand(mainModel, mcp960xModel_2, aDQ_CDI_BB);
            var model_Stream_3 = new CDI_Temp_StreamCommand(mainModel, mcp960xModel_3, aDQ_CDI_BB);

            //Stop Stream
            var model_StopStream_0 = new CDI_Temp_StopStreamingCommand(mainModel, mcp960xModel_0);
            var model_StopStream_1 = new CDI_Temp_StopStreamingCommand(mainModel, mcp960xModel_1);
            var model_StopStream_2 = new CDI_Temp_StopStreamingCommand(mainModel, mcp960xModel_2);
            var model_StopStream_3 = new CDI_Temp_StopStreamingCommand(mainModel, mcp960xModel_3);
            #endregion

            #region ViewModels
            // Every view model gets all four shared alert commands but only its own set, get,
            // delete, stream and stop commands. configInfoCommand is passed as null for all four.
            this.MCP960X_0_ViewModel = new MCP960XViewModel(
              mainModel: mainModel,
              MCP960X_Model: mcp960xModel_0,
              setConfigCommand: model_SetConfig_0,
              getConfigCommand: model_GetConfig_0,
              setAlertCommand_0: model_SetAlert_DuT_0,
              setAlertCommand_1: model_SetAlert_DuT_1,
              setAlertCommand_2: model_SetAlert_DuT_2,
              setAlertCommand_3: model_SetAlert_DuT_3,
              deleteAllAlertsCommand: model_DeleteAlerts_0,
              configInfoCommand: null,
              streamCommand: model_Stream_0,
              stopStreamCommand: model_StopStream_0
              );
            // Same pattern as the first view model, with index 1 everywhere except the shared
            // alert commands.
            this.MCP960X_1_ViewModel = new MCP960XViewModel(
             mainModel: mainModel,
             MCP960X_Model: mcp960xModel_1,
             setConfigCommand: model_SetConfig_1,
             getConfigCommand: model_GetConfig_1,
             setAlertCommand_0: model_SetAlert_DuT_0,
             setAlertCommand_1: model_SetAlert_DuT_1,
             setAlertCommand_2: model_SetAlert_DuT_2,
             setAlertCommand_3: model_SetAlert_DuT_3,
             deleteAllAlertsCommand: model_DeleteAlerts_1,
             configInfoCommand: null,
             streamCommand: model_Stream_1,
             stopStreamCommand: model_StopStream_1
             );
            this.MCP960X_2_ViewModel = new MCP960XViewModel(
             mainModel: mainModel,
             MCP960X_Model: mcp960xModel_2,
             setConfigCommand: model_SetConfig_2,
             getConfigCommand: model_GetConfig_2,
             setAlertCommand_0: model_SetAlert_DuT_0,
             setAlertCommand_1: model_SetAlert_DuT_1,
             setAlertCommand_2: model_SetAlert_DuT_2,
             setAlertCommand_3: model_SetAlert_DuT_3,
             deleteAllAlertsCommand: model_DeleteAlerts_2,
             configInfoCommand: null,
             streamCommand: model_Stream_2,
             stopStreamCommand: model_StopStream_2
             );
            this.MCP960X_3_ViewModel = new MCP960XViewModel(
             mainModel: mainModel,
             MCP960X_Model: mcp960xModel_3,
             setConfigCommand: model_SetConfig_3,
             getConfigCommand: model_GetConfig_3,
             setAlertCommand_0: model_SetAlert_DuT_0,
             setAlertCommand_1: model_SetAlert_DuT_1,
             setAlertCommand_2: model_SetAlert_DuT_2,
             setAlertCommand_3: model_SetAlert_DuT_3,
             deleteAllAlertsCommand: model_DeleteAlerts_3,
             configInfoCommand: null,
             streamCommand: model_Stream_3,
             stopStreamCommand: model_StopStream_3
             );
            #endregion
        }

        /// <summary>
        /// Board passed to the constructor; only the constructor assigns it.
        /// </summary>
        public PELRERIO.Cards.ADQ_CDI_BB ADQ_CDI_BB { get; private set; }
        /// <summary>
        /// View models for the four temperature panels, each built around the matching
        /// mcp960xModel_n.
        /// </summary>
        public MCP960XViewModel MCP960X_0_ViewModel { get; }
        public MCP960XViewModel MCP960X_1_ViewModel { get; }
        public MCP960XViewModel MCP960X_2_ViewModel { get; }
        public MCP960XViewModel MCP960X_3_ViewModel { get; }
    }
}
