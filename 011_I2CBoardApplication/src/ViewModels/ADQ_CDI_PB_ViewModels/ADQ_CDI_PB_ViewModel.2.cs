/*
 * Builds the board-level view model and wires every control to one shared board, one main model
 * and one board model. It creates four power-channel view models, DO and DI byte models with their
 * bit views, and commands for the auxiliary relay, the DI filter times and the signature. Choosing
 * a filter time stores it and applies it to the board at once. Sync does nothing, so callers of
 * the sync interface see no effect here.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands.ADQ_CDI_PB_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System.Windows;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    internal class ADQ_CDI_PB_ViewModel : ISync
    {
        public ADQ_CDI_PB_PowerChannel_ViewModel[] PowerChannel_ViewModels
        {
            get; private set;
        }
        private ByteModel DIModel { get; set; }
        private ByteModel DOModel { get; set; }
        public ByteViewModel DIBitViewModel { get; private set; }
        public ByteViewModel DOBitViewModel { get; private set; }

        public ADQ_CDI_PB_Model Model { get; private set; }

        public ICommand ADQ_CDI_PB_SetAUXRelaisCommand { get; private set; }
        public ICommand ADQ_CDI_PB_SetDIFilterTimes { get; private set; }

        public ICommand ADQ_CDI_PB_OpenSignatureCommand { get; private set; }

        public ADQ_CDI_PB.DIFilterTime SelectedFilterTime
        {
            get => Model.FilterTime;
            set
            {
                Model.FilterTime = value;
                // The command was built with the same Model, so the new filter time is stored
                // before it runs; when CanExecute is false the choice stays only in the model.
                if (ADQ_CDI_PB_SetDIFilterTimes.CanExecute(null)) { ADQ_CDI_PB_SetDIFilterTimes.Execute(null); }
            }
        }

        public ADQ_CDI_PB_ViewModel(MainModel mainModel, ADQ_CDI_PB board)
        {
            Model = new ADQ_CDI_PB_Model();

            // The four channels are fixed in this order, each with its own model and commands but
            // the same board and main model.
            PowerChannel_ViewModels = new ADQ_CDI_PB_PowerChannel_ViewModel[]
            {
            new(ADQ_CDI_PB.PowerChannel.V10205, mainModel, board),
            new(ADQ_CDI_PB.PowerChannel.V10145, mainModel, board),
            new(ADQ_CDI_PB.PowerChannel.V10039, mainModel, board),
            new(ADQ_CDI_PB.PowerChannel.V10037, mainModel, board)
            };

            // DO shows both the per-bit enable selector and a Get button.
            DOModel = new ByteModel("DO") { ShowGetButton = true, EnableSelectVisibility = Visibility.Visible };
            // DI starts with eight false bits, hides the enable selector and collapses all eight
            // bit controls, leaving the Get button visible.
            DIModel = new ByteModel("DI", null, new bool[8])
            {
                EnableSelectVisibility = Visibility.Hidden,
                ShowGetButton = true,
                BitVisibility = new Visibility[8] { Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed }
            };

            // Set and Get commands differ only in port type; each receives both byte models plus
            // the board model, whichever port it serves.
            DOBitViewModel = new ByteViewModel(DOModel,
                new ADQ_CDI_PB_SetDIDOCommand(GlobalEnums.DigitalPortType.Output, board, Model, DOModel, DIModel, mainModel),
                new ADQ_CDI_PB_GetDIDOCommand(GlobalEnums.DigitalPortType.Output, board, Model, DOModel, DIModel, mainModel));
            DIBitViewModel = new ByteViewModel(DIModel,
                new ADQ_CDI_PB_SetDIDOCommand(GlobalEnums.DigitalPortType.Input, board, Model, DOModel, DIModel, mainModel),
                new ADQ_CDI_PB_GetDIDOCommand(GlobalEnums.DigitalPortType.Input, board, Model, DOModel, DIModel, mainModel));

            ADQ_CDI_PB_SetAUXRelaisCommand = new ADQ_CDI_PB_SetAUXRelaisCommand(board, Model, mainModel);
            ADQ_CDI_PB_SetDIFilterTimes = new ADQ_CDI_PB_SetDIFilterTimesCommand(board, Model, mainModel);

            ADQ_CDI_PB_OpenSignatureCommand = new ADQ_CDI_PB_OpenSignatureCommand(board, mainModel);
        }

        /// <summary>
        /// Intentionally empty: this view model keeps no state that needs syncing.
        /// </summary>
        public void Sync()
        {
        }
    }
}
