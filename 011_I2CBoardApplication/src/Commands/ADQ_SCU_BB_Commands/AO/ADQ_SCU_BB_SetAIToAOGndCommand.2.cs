/*
 * Reads the analog-output enable states of an ADQ-SCU-BB board into the AO model's Enables array
 * while MainModel is Idle. Read errors are reported to MainModel's info log instead of being
 * thrown.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands.ADQ_SCU_BB_Commands.AO
{
	internal class ADQ_SCU_BB_SetAIToAOGndCommand : Command
	{
		private readonly MainModel mainModel;
		private readonly ADQ_SCU_BB aDQ_SCU_BB;
		private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

		public ADQ_SCU_BB_SetAIToAOGndCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
		{
			this.mainModel = mainModel;
			this.aDQ_SCU_BB = aDQ_SCU_BB;
			this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
		}

		public override bool CanExecute(object parameter)
		{
			return mainModel.CurrentState == MainModel.State.Idle;
		}

		public override void Execute(object parameter)
		{
			try
			{
				ADQ_SCU_BB.Enable[] enables;
				aDQ_SCU_BB.GetAnalogOutputEnable(out enables);
				// Enables is replaced only after the read returns. If GetAnalogOutputEnable
				// throws, the model keeps its previous array.
				aDQ_SCU_BB_AOModel.Enables = enables;
			}
			catch (Exception e)
			{
				mainModel.AddInfo(ExceptionToString.Message(e));
			}
		}
	}
}
