/*
 * Holds the display state of the multiplexer card: two rails of input channels, one AUX channel
 * per rail, group data and a link-out flag. Each Channel pairs an on/off flag with the command
 * that drives it, and Sync on a channel forwards to that command. The factories create the channel
 * first and then a command that receives the channel itself. Property setters raise change
 * notifications for bound views.
 */
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_4X_MUX_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.ViewModels.ADQ_4X_MUX_ViewModels;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using static PELRERIO.Cards.ADQ_4X_MUX;

namespace I2CBoardApplication.Models.ADQ_4X_MUX_Models
{
    public class ADQ_4X_MUX_Model : NotifyPropertyChanged
    {
        /// <summary>
        /// C must be both an ICommand and an ISync, so the same object can serve as the channel's
        /// command and be asked to resync.
        /// </summary>
        public class Channel<C> : NotifyPropertyChanged, ISync where C : ICommand, ISync
        {
            private bool _isOn;
            /// <summary>
            /// The value is derived from _isOn and the empty setter ignores anything assigned, and
            /// both strings are three characters long.
            /// </summary>
            public string ButtonContent
			{
				get
				{
                    if(!_isOn)
                    {
                        return "OFF";
                    }
                    else
                    {
                        return "ON ";
                    }
				}
				set { }
			}
            /// <summary>
            /// A new brush is created on every read: red while off, green while on.
            /// </summary>
            public SolidColorBrush Color
			{
				get 
				{
					if (!_isOn)
					{
						return new SolidColorBrush(System.Windows.Media.Colors.Red);
					}
					else
					{
						return new SolidColorBrush(System.Windows.Media.Colors.Green);
					}
				}
				set { }
			}
            public SolidColorBrush BgColor
			{
				get
				{
					if (!_isOn)
					{
						return new SolidColorBrush(System.Windows.Media.Colors.MistyRose);
					}
					else
					{
						return new SolidColorBrush(System.Windows.Media.Colors.MintCream);
					}
				}
				set { }
			}
            public bool IsOn 
            { 
                get { return _isOn; }
                // Notifying Color, BgColor and ButtonContent as well makes bound views refresh
                // those values, which have no backing field of their own.
                set 
                {
                    _isOn = value; 
                    OnPropertyChanged(nameof(IsOn));
                    OnPropertyChanged(nameof(Color));
                    OnPropertyChanged(nameof(BgColor));
                    OnPropertyChanged(nameof(ButtonContent));
                } 
            }
            public C Command { get; set; }
            /// <summary>
            /// Because this is static on the generic class, it is reached through any
            /// Channel&lt;C&gt;, yet it always returns a channel typed to the input-channel
            /// command.
            /// </summary>
            public static Channel<ADQ_4X_MUX_SetInputChannelCommand> FromInputChannel(MainModel mainModel, ADQ_4X_MUX_ViewModel vm, PELRERIO.Cards.ADQ_4X_MUX mux, Rail rail, InputChannel channel)
            {
                Channel<ADQ_4X_MUX_SetInputChannelCommand> channelM = new Channel<ADQ_4X_MUX_SetInputChannelCommand>();
                // The command is created after the channel and is given it, so the channel and the
                // command reference each other.
                channelM.Command = new ADQ_4X_MUX_SetInputChannelCommand(mainModel, vm, mux, rail, channel, channelM);
                return channelM;
            }
            public static Channel<ADQ_4X_MUX_SetRailAUXCommand> AUXChannel(MainModel mainModel, ADQ_4X_MUX_ViewModel vm, PELRERIO.Cards.ADQ_4X_MUX mux, Rail rail)
            {
                Channel<ADQ_4X_MUX_SetRailAUXCommand> channelM = new Channel<ADQ_4X_MUX_SetRailAUXCommand>();
                channelM.Command = new ADQ_4X_MUX_SetRailAUXCommand(mainModel, vm, mux, rail, channelM);
                return channelM;
            }
            /// <summary>
            /// This throws if Command was never set, and both factories always set it.
            /// </summary>
            public void Sync()
            {
				Command.Sync();
            }
        }
        public Channel<ADQ_4X_MUX_SetInputChannelCommand>[] RailA { get; set; }
        public Channel<ADQ_4X_MUX_SetInputChannelCommand>[] RailB { get; set; }
        public Channel<ADQ_4X_MUX_SetRailAUXCommand> AUX_A { get; set; }
        public Channel<ADQ_4X_MUX_SetRailAUXCommand> AUX_B {  get; set; }
        private int groupID;
        private List<string> groupMembers;
        private bool linkOutEnabled;
        public List<string> GroupMembers
        {
            get => groupMembers;
            set
            {
                groupMembers = value;
                OnPropertyChanged(nameof(GroupMembers));
            }
        }
        public int GroupID
        {
            get => groupID;
            set
            {
                groupID = value;
                OnPropertyChanged(nameof(GroupID));
                // GroupMembers is notified too, so views bound to it refresh when the group
                // changes, although this setter leaves the list itself unchanged.
                OnPropertyChanged(nameof(GroupMembers));
            }
        }
        public bool LinkOutEnabled 
        {
            get => linkOutEnabled;
            set
            {
                linkOutEnabled = value;
                OnPropertyChanged(nameof(LinkOutEnabled));
            }
        }
    }
}
