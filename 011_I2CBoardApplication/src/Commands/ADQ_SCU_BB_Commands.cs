using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using I2CBoardApplication.Models;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using static PELRERIO.Cards.ADQ_SCU_BB;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_GetAnalogOutputEnableCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;
        public ADQ_SCU_BB_GetAnalogOutputEnableCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {

            try
            {
                Enable[] en;
                aDQ_SCU_BB.GetAnalogOutputEnable(out en);
                aDQ_SCU_BB_AOModel.Enables = en;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }

        }
    }

    public class ADQ_SCU_BB_GetAnalogOutputGainCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;
        public ADQ_SCU_BB_GetAnalogOutputGainCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                AOGain[] gains;
                aDQ_SCU_BB.GetAnalogOutputGain(out gains);
                aDQ_SCU_BB_AOModel.AOGains = gains;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    // The eight classes below repeat the single-class files of the same names, which are the ones built.
#if ADQ_SCU_BB_COMMANDS_REPEATS
    public class ADQ_SCU_BB_GetAnalogOutputMuteCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;
        public ADQ_SCU_BB_GetAnalogOutputMuteCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                Mute[] mutes;
                aDQ_SCU_BB.GetAnalogOutputMute(out mutes);
                aDQ_SCU_BB_AOModel.Mutes = mutes;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    public class ADQ_SCU_BB_GetAnalogOutputCommonModeCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;
        public ADQ_SCU_BB_GetAnalogOutputCommonModeCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                CommonMode[] comModes;
                aDQ_SCU_BB.GetAnalogOutputCommonMode(out comModes);
                aDQ_SCU_BB_AOModel.CommonModes = comModes;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    public class ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;
        public ADQ_SCU_BB_GetAnalogOutputToAnalogInputCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                GlobalEnums.RelayValue[] relayValues;
                aDQ_SCU_BB.GetAnalogOutputToAnalogInput(out relayValues);
                aDQ_SCU_BB_AOModel.AOToAI = relayValues;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }


    public class ADQ_SCU_BB_SetAnalogOutputEnableCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;
        public ADQ_SCU_BB_SetAnalogOutputEnableCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputEnable(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.Enable);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    public class ADQ_SCU_BB_SetAnalogOutputGainCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;
        public ADQ_SCU_BB_SetAnalogOutputGainCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputGain(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.AOGain);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    public class ADQ_SCU_BB_SetAnalogOutputMuteCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;
        public ADQ_SCU_BB_SetAnalogOutputMuteCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }
        public override bool CanExecute(object parameter) 
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputMute(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.Mute);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    public class ADQ_SCU_BB_SetAnalogOutputCommonModeCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;
        public ADQ_SCU_BB_SetAnalogOutputCommonModeCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputCommonMode(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.CommonMode);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }

    public class ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel;
        public ADQ_SCU_BB_SetAnalogOutputToAnalogInputCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOChannelModel aDQ_SCU_BB_AOChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOChannelModel = aDQ_SCU_BB_AOChannelModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.Idle;
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogOutputToAnalogInput(aDQ_SCU_BB_AOChannelModel.AOChannel, aDQ_SCU_BB_AOChannelModel.AOToAI);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
#endif
}
