/*
 * Sets the reference relays of one load-box module from a hex byte in the command parameter. It
 * clears all of them, then switches on those whose bits are set and records the set in the module
 * model.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using System;
using static PELRERIO.Cards.ADQ_LB_UCM;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_SetRefRelaysToByteValueCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly LoadBox_I2CDevice loadBoxDevice;
        private readonly uint module;
        private readonly ADQ_LB_UCM_ModuleModel moduleModel;

        public ADQ_LB_UCM_SetRefRelaysToByteValueCommand(MainModel mainModel, LoadBox_I2CDevice loadBoxDevice, uint module, ADQ_LB_UCM_ModuleModel moduleModel)
        {
            this.mainModel = mainModel;
            this.loadBoxDevice = loadBoxDevice;
            this.module = module;
            this.moduleModel = moduleModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A non-string parameter throws InvalidCastException and invalid hex throws
                // FormatException, and the catch below logs both.
                int _int = System.Convert.ToInt32((string)parameter, 16);
                ChannelLB relays = (ChannelLB)0;
                for (int i = 0; i <= 7; i++)
                {
                    // Only bits 0 to 7 are examined, each becoming flag 1 << i, so "0C" (12)
                    // yields flags 0x04 and 0x08, and "10C" yields the same, because bit 8 is
                    // ignored.
                    relays |= ((_int & (1 << i)) == 0 ? ((ChannelLB)0) : ((ChannelLB)((byte)(1 << i))));
                }
                // The all-off call comes first so that only the requested relays remain on, and
                // RefRelays is set only after both calls succeed.
                loadBoxDevice.SetRefRelay(module, ChannelLB.All, RelayValue.Off);
                loadBoxDevice.SetRefRelay(module, relays, RelayValue.On);
                moduleModel.RefRelays = relays;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
