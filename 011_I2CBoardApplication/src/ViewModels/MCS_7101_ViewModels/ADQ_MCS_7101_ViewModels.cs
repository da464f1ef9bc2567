/*
 * Exposes a two-channel switch board to the view, with one channel view model each for channels A
 * and B plus board-wide signature and link-out commands. Each channel owns its own model, and its
 * enable and position commands are built against that model and the shared board. Sync on the
 * board view model refreshes both channels before the link-out state.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.MCS_7101_Models;
using I2CBoardApplication.Commands.MCS_7101_Commands;
using I2CBoardApplication.Commands;

namespace I2CBoardApplication.ViewModels.MCS_7101_ViewModels
{
    internal class ADQ_MCS_7101_ChannelViewModel : ISync
    {
        public string ChannelString { get; private set; }
        public ADQ_MCS_7101_ChannelModel Model { get; set; }

        public ADQ_MCS_7101_SetEnabledCommand SetEnabledCommand { get; set; }
        public GALLETEC_MCS_7101_SetPositionCommand SetPositionCommand { get; set; }

        public ADQ_MCS_7101_ChannelViewModel(ADQ_MCS_7101_Link.Channel channel, ADQ_MCS_7101_Link board, MainModel mainModel)
        {
            // Taken from the enum member name, so channel A shows as "A".
            ChannelString = channel.ToString();
            Model = new ADQ_MCS_7101_ChannelModel();
            SetEnabledCommand = new ADQ_MCS_7101_SetEnabledCommand(mainModel, channel, Model, board);
            SetPositionCommand = new GALLETEC_MCS_7101_SetPositionCommand(mainModel, channel, Model, board);
        }

        public void Sync()
        {
            SetEnabledCommand.Sync();
            SetPositionCommand.Sync();
        }
    }

    internal class ADQ_MCS_7101_ViewModel : NotifyPropertyChanged, ISync
    {
        public ADQ_MCS_7101_ChannelViewModel ChannelA { get; set; }
        public ADQ_MCS_7101_ChannelViewModel ChannelB { get; set; }
        public OpenSignatureCommand OpenSignatureCommand { get; set; }

        private bool _linkEnabled;
        public bool LinkEnabled
        {
            get
            {
                return _linkEnabled;
            }
            set
            {
                _linkEnabled = value;
                OnPropertyChanged(nameof(LinkEnabled));
            }
        }

        public GALLETEC_MCS_7101_EnableLinkOutCommand EnableLinkOutCommand { get; set; }

        public ADQ_MCS_7101_ViewModel(MainModel mainModel, ADQ_MCS_7101_Link board)
        {
            OpenSignatureCommand = new OpenSignatureCommand(mainModel, board, board.FactorySignature.StringProductFamily);

            // The link-out command receives this view model itself rather than a separate model.
            // LinkEnabled raises its change notice on every set, even when the value is unchanged.
            EnableLinkOutCommand = new GALLETEC_MCS_7101_EnableLinkOutCommand(mainModel, this, board);

            ChannelA = new ADQ_MCS_7101_ChannelViewModel(ADQ_MCS_7101_Link.Channel.A, board, mainModel);
            ChannelB = new ADQ_MCS_7101_ChannelViewModel(ADQ_MCS_7101_Link.Channel.B, board, mainModel);
        }

        public void Sync()
        {
            // The null-conditional calls skip any channel that has been set to null through its
            // public setter.
            ChannelA?.Sync();
            ChannelB?.Sync();
            EnableLinkOutCommand.Sync();
        }
    }
}
