/*
 * Assembles the whole view state for one power board: four power-channel view models, a DI and a
 * DO byte view, and commands for the AUX relay, DI filter times and the signature. Every command
 * is built around the same board, main model and shared Model instance, so a change made through
 * one of them is visible to the others. Each digital port gets its own set and get command, and
 * both commands receive both byte models, differing only in the port type. Choosing a filter time
 * is applied at once by running the filter command.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands.ADQ_CDI_PB_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    class ADQ_CDI_PB_ViewModel : ISync
    {
        #region Submodels

        public ADQ_CDI_PB_PowerChannel_ViewModel[] PowerChannel_ViewModels { get; private set; }

        private ByteModel DIModel { get; set; }

        private ByteModel DOModel { get; set; }

        public ByteViewModel DIBitViewModel { get; private set; }

        public ByteViewModel DOBitViewModel { get; private set; }

        public ADQ_CDI_PB_Model Model { get; private set; }

        #endregion

        #region Commands

        public ICommand ADQ_CDI_PB_SetAUXRelaisCommand { get; private set; }

        public ICommand ADQ_CDI_PB_SetDIFilterTimes { get; private set; }

        public ICommand ADQ_CDI_PB_OpenSignatureCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// The value is written into the shared Model before Execute is called, because the
        /// filter-time command was constructed with that same Model. If CanExecute returns false,
        /// the new time stays in the model but is not sent.
        /// </summary>
        public ADQ_CDI_PB.DIFilterTime SelectedFilterTime
        {
            get { return Model.FilterTime; }
            set 
            { 
                Model.FilterTime = value;
                if (ADQ_CDI_PB_SetDIFilterTimes.CanExecute(null))
                    ADQ_CDI_PB_SetDIFilterTimes.Execute(null);
            }
        }

        #endregion

        public ADQ_CDI_PB_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_PB board)
        {
            Model = new ADQ_CDI_PB_Model();

            // Each element's constructor queries the board for its range value, so building this
            // array performs four board reads, in this fixed order; a failing read is reported and
            // the remaining channels are still created.
            PowerChannel_ViewModels = new ADQ_CDI_PB_PowerChannel_ViewModel[]
            {
                new ADQ_CDI_PB_PowerChannel_ViewModel(ADQ_CDI_PB.PowerChannel.CH02, mainModel, board),
                new ADQ_CDI_PB_PowerChannel_ViewModel(ADQ_CDI_PB.PowerChannel.CH01, mainModel, board),
                new ADQ_CDI_PB_PowerChannel_ViewModel(ADQ_CDI_PB.PowerChannel.CH04, mainModel, board),
                new ADQ_CDI_PB_PowerChannel_ViewModel(ADQ_CDI_PB.PowerChannel.CH03, mainModel, board),
            };
            // The DO byte offers both a read button and the enable-selection controls.
            DOModel = new ByteModel("DO", null, null);
            DOModel.ShowGetButton = true;
            DOModel.EnableSelectVisibility = System.Windows.Visibility.Visible;

            // The DI byte gets an explicit eight-element bool array and has its enable selection
            // hidden while keeping the read button.
            DIModel = new ByteModel("DI", null, new bool[8]);
            DIModel.EnableSelectVisibility = System.Windows.Visibility.Hidden;
            DIModel.ShowGetButton = true;
            // One visibility entry per bit of the eight-bit port; every entry here is Collapsed.
            DIModel.BitVisibility = new System.Windows.Visibility[] { 
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed,
                                        System.Windows.Visibility.Collapsed
            };

            // Both DO commands receive the DO and the DI byte models and the shared Model, so one
            // command can update either byte.
            DOBitViewModel = new ByteViewModel(  DOModel, 
                                                    new ADQ_CDI_PB_SetDIDOCommand(  PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DO,
                                                                                    board,
                                                                                    Model,
                                                                                    DOModel,
                                                                                    DIModel,
                                                                                    mainModel),
                                                    new ADQ_CDI_PB_GetDIDOCommand(  PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DO,
                                                                                    board,
                                                                                    Model,
                                                                                    DOModel,
                                                                                    DIModel,
                                                                                    mainModel));

            // Same construction as for DO, with the port type switched to DI as the only
            // difference.
            DIBitViewModel = new ByteViewModel(  DIModel,
                                                    new ADQ_CDI_PB_SetDIDOCommand(  PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DI,
                                                                                    board,
                                                                                    Model,
                                                                                    DOModel,
                                                                                    DIModel,
                                                                                    mainModel),
                                                    new ADQ_CDI_PB_GetDIDOCommand(  PELRERIO.Cards.Constants.GlobalEnums.DigitalPortType.DI,
                                                                                    board,
                                                                                    Model,
                                                                                    DOModel,
                                                                                    DIModel,
                                                                                    mainModel));


            ADQ_CDI_PB_SetAUXRelaisCommand = new ADQ_CDI_PB_SetAUXRelaisCommand(board, Model, mainModel);
            ADQ_CDI_PB_SetDIFilterTimes = new ADQ_CDI_PB_SetDIFilterTimesCommand(board, Model, mainModel);
            ADQ_CDI_PB_OpenSignatureCommand = new ADQ_CDI_PB_OpenSignatureCommand(board, mainModel);
        }

        public void Sync()
        {}
    }
}
