/*
 * Builds the view model for one ADQ_4X channel. A new ADQ_4X_ChannelModel holds the channel
 * number, and eight commands are created around it, so every command acts on the same channel
 * model instance. Most commands receive the ADQ_4X board object taken from the shared
 * ADQ_4X_Model, while the multi-read command receives the whole ADQ_4X_Model. The main relay and
 * bridge get commands are each run once before the constructor returns.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_4X_ChannelViewModel
    {
        private MainModel mainModel;
        private ADQ_4X_Model aDQ_4X_Model;

        public ADQ_4X_ChannelModel ADQ_4X_ChannelModel { get; }

        
        public ICommand ADQ_4X_SetMainRelayCommand { get; }
        public ICommand ADQ_4X_GetMainRelayCommand { get; }
        public ICommand ADQ_4X_SetBridgeCommand { get; }
        public ICommand ADQ_4X_GetBridgeCommand { get; }
        public ICommand ADQ_4X_SetDACCommand { get; }
        public ICommand ADQ_4X_SingleReadCommand { get; }
        public ICommand ADQ_4X_MultiReadCommand { get; }
        public ICommand ADQ_4X_OpenINAConfigurationCommand { get; }
        
        public ADQ_4X_ChannelViewModel(MainModel mainModel, ADQ_4X_Model aDQ_4X_Model, uint channel)
        {
            this.mainModel = mainModel;
            this.aDQ_4X_Model = aDQ_4X_Model;
            // Each view model gets exactly one channel model. The commands below capture this
            // instance, so it must exist before any of them is constructed.
            ADQ_4X_ChannelModel = new ADQ_4X_ChannelModel(channel);
            ADQ_4X_SetMainRelayCommand = new ADQ_4X_SetMainRelayCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);
            ADQ_4X_GetMainRelayCommand = new ADQ_4X_GetMainRelayCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);
            ADQ_4X_SetBridgeCommand = new ADQ_4X_SetBridgeCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);
            ADQ_4X_GetBridgeCommand = new ADQ_4X_GetBridgeCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);
            ADQ_4X_SetDACCommand = new ADQ_4X_SetDACCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);
            ADQ_4X_SingleReadCommand = new ADQ_4X_SingleReadCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);
            // Unlike the other commands, this one is given the whole ADQ_4X_Model rather than only
            // its ADQ_4X board object.
            ADQ_4X_MultiReadCommand = new ADQ_4X_MultiReadCommand(mainModel, aDQ_4X_Model, ADQ_4X_ChannelModel);
            ADQ_4X_OpenINAConfigurationCommand = new ADQ_4X_OpenINAConfigurationCommand(mainModel, aDQ_4X_Model.ADQ_4X, ADQ_4X_ChannelModel);

            // Each get command runs only when CanExecute(null) returns true, and is otherwise
            // skipped with no retry here. The relay getter always runs before the bridge getter.
            if (ADQ_4X_GetMainRelayCommand.CanExecute(null))
            {
                ADQ_4X_GetMainRelayCommand.Execute(null);
            }
            if (ADQ_4X_GetBridgeCommand.CanExecute(null))
            {
                ADQ_4X_GetBridgeCommand.Execute(null);
            }

        }
    }
}
