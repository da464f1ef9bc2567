/*
 * Connects one board's controls to a single shared model. The constructor creates that model and
 * hands it to every read, set and write command, so values a command reads from the board land in
 * the same model the view binds to. Sync refreshes the model by running the seven read commands
 * one after another and does not run the set or write commands.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands;
using I2CBoardApplication.Interfaces;
using System.Windows.Input;
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;

namespace I2CBoardApplication.ViewModels.ADQ_LB_BB_UCM_TA_ViewModels
{
    internal class ADQ_LB_BB_UCM_TA_ViewModel : ISync
    {
        /// <summary>
        /// The property is get-only and assigned once in the constructor, so it cannot be swapped
        /// afterwards, and the commands always hold the same instance the view sees.
        /// </summary>
        public ADQ_LB_BB_UCM_TA_Model Model { get; }
        public ICommand ADQ_LB_BB_UCM_TA_OpenSignatureCommand { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadINA221_1 { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadINA221_2 { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadRefRelaisCommand { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadPort1 { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadPort2 { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadPort3 { get; }
        public ICommand ADQ_LB_BB_UCM_TA_ReadPort4 { get; }
        public ICommand ADQ_LB_BB_UCM_TA_SetPort4Output { get; }
        public ICommand ADQ_LB_BB_UCM_TA_WritePort4Values { get; }

        private readonly ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA;
        public ADQ_LB_BB_UCM_TA_ViewModel(MainModel mainModel, ADQ_LB_BB_UCM_TA aDQ_LB_BB_UCM_TA)
        {
            this.aDQ_LB_BB_UCM_TA = aDQ_LB_BB_UCM_TA;
            this.Model = new ADQ_LB_BB_UCM_TA_Model();
            this.ADQ_LB_BB_UCM_TA_OpenSignatureCommand = new ADQ_LB_BB_UCM_TA_OpenSignatureCommand(mainModel, aDQ_LB_BB_UCM_TA);
            this.ADQ_LB_BB_UCM_TA_ReadINA221_1 = new ADQ_LB_BB_UCM_TA_ReadINA221_Command(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadINA221_Command.TargetINA.One);
            this.ADQ_LB_BB_UCM_TA_ReadINA221_2 = new ADQ_LB_BB_UCM_TA_ReadINA221_Command(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadINA221_Command.TargetINA.Two);
            // The reference-relay read reuses the port read command aimed at Port.ZERO. Ports ONE
            // to FOUR follow with one command each.
            this.ADQ_LB_BB_UCM_TA_ReadRefRelaisCommand = new ADQ_LB_BB_UCM_TA_ReadPortsCommand(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadPortsCommand.Port.ZERO);
            this.ADQ_LB_BB_UCM_TA_ReadPort1 = new ADQ_LB_BB_UCM_TA_ReadPortsCommand(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadPortsCommand.Port.ONE);
            this.ADQ_LB_BB_UCM_TA_ReadPort2 = new ADQ_LB_BB_UCM_TA_ReadPortsCommand(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadPortsCommand.Port.TWO);
            this.ADQ_LB_BB_UCM_TA_ReadPort3 = new ADQ_LB_BB_UCM_TA_ReadPortsCommand(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadPortsCommand.Port.THREE);
            this.ADQ_LB_BB_UCM_TA_ReadPort4 = new ADQ_LB_BB_UCM_TA_ReadPortsCommand(mainModel, aDQ_LB_BB_UCM_TA, Model, ADQ_LB_BB_UCM_TA_ReadPortsCommand.Port.FOUR);
            this.ADQ_LB_BB_UCM_TA_SetPort4Output = new ADQ_LB_BB_UCM_TA_SetPort4OutputCommand(mainModel, aDQ_LB_BB_UCM_TA, Model);
            this.ADQ_LB_BB_UCM_TA_WritePort4Values = new ADQ_LB_BB_UCM_TA_WritePort4ValuesCommand(mainModel, aDQ_LB_BB_UCM_TA, Model);
        }

        /// <summary>
        /// Runs both INA221 reads first, then ports ZERO through FOUR, each through the
        /// parameterless Execute. Each property must hold a Command subtype, as every one does
        /// here; any other ICommand would make the cast throw InvalidCastException. An exception
        /// from one read ends Sync before the later reads run.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_LB_BB_UCM_TA_ReadINA221_1).Execute();
            ((Command)ADQ_LB_BB_UCM_TA_ReadINA221_2).Execute();
            ((Command)ADQ_LB_BB_UCM_TA_ReadRefRelaisCommand).Execute();
            ((Command)ADQ_LB_BB_UCM_TA_ReadPort1).Execute();
            ((Command)ADQ_LB_BB_UCM_TA_ReadPort2).Execute();
            ((Command)ADQ_LB_BB_UCM_TA_ReadPort3).Execute();
            ((Command)ADQ_LB_BB_UCM_TA_ReadPort4).Execute();
        }
    }
}
