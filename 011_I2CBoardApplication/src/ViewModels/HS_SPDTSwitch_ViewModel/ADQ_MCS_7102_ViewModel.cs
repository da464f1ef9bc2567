/*
 * Drives one two-way switch board of either the hmtd or the usb link kind. Each public constructor
 * first chains to the private one, which stores the board, creates the model and builds the
 * link-out and signature commands. The public constructor then adds the channel command that
 * matches the board type. The label properties pick their text from the board's runtime type, and
 * Sync refreshes the link-out command followed by whichever channel command was built.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.HS_DiffSwitch_Commands;
using I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.HS_SPDTSwitch_Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.HS_SPDTSwitch_Commands;
using System.Windows;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.HS_SPDTSwitch_ViewModel
{
    public class ADQ_MCS_7102_ViewModel: ISync
    {
        public delegate void Notify();
        public event Notify Switched;

        public ADQ_MCS_7102_Model Model { get; set; }
        public string ChannelSourceLabel
        {
            get
            {
                // Type patterns also match subclasses of each link type, so a derived board gets
                // the same labels as its base.
                switch (mux)
                {
                    case ADQ_MCS_7102hmtd_Link m:
                        return "Source";
                    case ADQ_MCS_7102usb_Link m:
                        return "HOST";
                    default:
                        return "Ch0";
                }
            }
        }
        public string Channel0Label
        {
            get
            {
                switch (mux)
                {
                    case ADQ_MCS_7102hmtd_Link m:
                        return "SINK0";
                    case ADQ_MCS_7102usb_Link m:
                        return "USB0";
                    default:
                        return "Ch0";
                }
            }
            set { }
        }
        public string Channel1Label
        {
            get
            {
                switch (mux)
                {
                    case ADQ_MCS_7102hmtd_Link m:
                        return "SINK1";
                    case ADQ_MCS_7102usb_Link m:
                        return "USB1";
                    default:
                        return "Ch1";
                }
            }
            set { }
        }

        public Visibility OffVisibility { get; set; }

        public ICommand SetChannelCommand { get; set; }
        public GALLETEC_MCS_7102_EnableLinkOutCommand EnableLinkOutCommand { get; set; }
        public OpenSignatureCommand OpenSignatureCommand { get; set; }

        /// <summary>
        /// The chained constructor runs first, so Model already exists when the channel command
        /// receives it. The usb variant also gets the companion usb view model.
        /// </summary>
        public ADQ_MCS_7102_ViewModel(MainModel mainModel, ADQ_MCS_7102usb_Link usbMux, ADQ_MCS_7102usb_ViewModel usbMuxVM) : this(mainModel, usbMux as ADQ_MCS_7102Base)
        {
            SetChannelCommand = new ADQ_MCS_7102usb_SetChannelCommand(mainModel, Model, usbMux, this, usbMuxVM);
        }

        public ADQ_MCS_7102_ViewModel(MainModel mainModel, ADQ_MCS_7102hmtd_Link hmtdMux) : this(mainModel, hmtdMux as ADQ_MCS_7102Base)
        {
            SetChannelCommand = new GALLETEC_MCS_7102hmtd_SetChannelCommand(mainModel, Model, hmtdMux , this);
            // Only the hmtd variant hides the off control. The usb variant leaves OffVisibility at
            // its default value, Visibility.Visible.
            OffVisibility = Visibility.Hidden;
        }

        private readonly ADQ_MCS_7102Base mux;
        private ADQ_MCS_7102_ViewModel(MainModel mainModel, ADQ_MCS_7102Base mux)
        {
            this.mux = mux;
            Model = new ADQ_MCS_7102_Model();

            EnableLinkOutCommand = new GALLETEC_MCS_7102_EnableLinkOutCommand(mainModel, Model, mux);

            OpenSignatureCommand = new OpenSignatureCommand(mainModel, mux, mux.FactorySignature.StringProductFamily);
        }

        public void Sync()
        {
            EnableLinkOutCommand.Sync();
            // SetChannelCommand is typed as ICommand, so each concrete type is tested before its
            // Sync is called.
            if (SetChannelCommand is ADQ_MCS_7102usb_SetChannelCommand c0)
                c0.Sync();
            if (SetChannelCommand is GALLETEC_MCS_7102hmtd_SetChannelCommand c1)
                c1.Sync();
        }

        internal void EmitSwitched()
        {
            // The null-conditional call skips raising the event when no handler is attached.
            Switched?.Invoke();
        }
    }
}
