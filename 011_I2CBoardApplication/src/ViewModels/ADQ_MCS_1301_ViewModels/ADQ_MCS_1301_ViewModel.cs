/*
 * Screen state for an ADQ_MCS_1301_Link board: an output byte, an input byte, the DI filter time
 * and link-out. One ADQ_MCS_1301_Model is shared by all commands, and each byte command also gets
 * its ByteModel, so reads and writes land in the objects the view binds to.
 */
using  PELRERIO.Cards;
using  PELRERIO.WPF_Components.Models;
using  I2CBoardApplication.Commands;
using  PELRERIO.WPF_Components.ViewModels;
using  I2CBoardApplication.Commands.ADQ_MCS_1301_Commands;
using  I2CBoardApplication.Commands.MCS_1301_Commands;
using  I2CBoardApplication.Interfaces;
using  I2CBoardApplication.Models.ADQ_MCS_1301_Models;
using  System.Windows;

using  System.Windows.Input;
using  System.Windows.Threading;

namespace I2CBoardApplication.ViewModels.ADQ_MCS_1301_ViewModels
{
    internal class ADQ_MCS_1301_ViewModel : NotifyPropertyChanged, ISync
    {
        private ByteModel DIModel { get; set; }
        private ByteModel DOModel { get; set; }

        public ByteViewModel DIBitViewModel { get; private set; }
        public ByteViewModel DOBitViewModel { get; private set; }

        public ADQ_MCS_1301_Model Model { get; set; }

        public ICommand OpenSignatureCommand { get; private set; }
        public ICommand SetDIFilterTimes { get; private set; }
        public ICommand GetDIFilterTimes { get; private set; }
        public ADQ_MCS_1301_EnableLinkOutCommand EnableLinkOutCommand { get; private set; }

        public ADQ_MCS_1301_Link.DIFilterTime SelectedFilterTime
        {
            get
            {
                return this.Model.FilterTime;
            }
            // The new filter time is stored only when the set command can run, yet Execute is
            // called either way; when CanExecute is false the model keeps its old value.
            set
            {
                if (SetDIFilterTimes.CanExecute(null))
                {
                    this.Model.FilterTime = value;
                }

                SetDIFilterTimes.Execute(null);
            }
        }

        public ADQ_MCS_1301_ViewModel(MainModel mainModel, ADQ_MCS_1301_Link board)
        {
            this.Model = new ADQ_MCS_1301_Model();

            DOModel = new ByteModel("DO", null, null)
            {
                ShowGetButton = true,
                EnableSelectVisibility = Visibility.Visible
            };

            // Inputs are read-only on screen: the enable selectors are hidden and all eight bits
            // start collapsed.
            DIModel = new ByteModel("DI", null, new bool[8])
            {
                EnableSelectVisibility = Visibility.Hidden,
                ShowGetButton = true,
                BitVisibility = new Visibility[]
                {
                    Visibility.Collapsed,
                    Visibility.Collapsed,
                    Visibility.Collapsed,
                    Visibility.Collapsed,
                    Visibility.Collapsed,
                    Visibility.Collapsed,
                    Visibility.Collapsed,
                    Visibility.Collapsed
                }
            };

            this.DOBitViewModel = new ByteViewModel(this.DOModel, new ADQ_MCS_1301_SetDOCommand(board, Model, this.DOModel, mainModel), new ADQ_MCS_1301_GetDOCommand(board, Model, this.DOModel, mainModel));
            // No set command is given, only a get command.
            this.DIBitViewModel = new ByteViewModel(DIModel, null, new ADQ_MCS_1301_GetDICommand(board, Model, this.DIModel, mainModel));

            SetDIFilterTimes = new ADQ_MCS_1301_SetDIFilterTimesCommand(board, Model, mainModel);
            GetDIFilterTimes = new ADQ_MCS_1301_GetDIFilterTimesCommand(board, Model, mainModel);
            EnableLinkOutCommand = new ADQ_MCS_1301_EnableLinkOutCommand(mainModel, Model, board);
            // The product family is read from the board's factory signature here, so that
            // signature has to be present when this view model is built.
            OpenSignatureCommand = new OpenSignatureCommand(mainModel, board, board.FactorySignature.StringProductFamily);
        }

        public void Sync()
        {
            // The null-conditional calls skip a byte view model that has no get command.
            DOBitViewModel.GetByteCommand?.Execute(null);
            DIBitViewModel.GetByteCommand?.Execute(null);
            GetDIFilterTimes.Execute(null);
            // Link-out refreshes through its command's own Sync, which is why that property has
            // the concrete command type instead of ICommand.
            this.EnableLinkOutCommand.Sync();
        }
    }
}
