/*
 * Applies AC or DC coupling to an analog-input channel on the board, then mirrors that choice into
 * the AI model's Couplings at the channel model's indexes. The hardware call comes first, so if it
 * throws, the AI model is left unchanged. SyncCoupling runs last, once every index has been
 * written.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;
using System.Linq;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetAnalogInputCouplingCommand: Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AIChannelModel aDQ_SCU_BB_AIChannelModel;
        private readonly ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel;

        public ADQ_SCU_BB_SetAnalogInputCouplingCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AIChannelModel aDQ_SCU_BB_AIChannelModel, ADQ_SCU_BB_AIModel aDQ_SCU_BB_AIModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AIChannelModel = aDQ_SCU_BB_AIChannelModel;
            this.aDQ_SCU_BB_AIModel = aDQ_SCU_BB_AIModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // CouplingAC true maps to Coupling.Ac and false to Coupling.Dc; the same mapping
                // is repeated below for the model.
                aDQ_SCU_BB.SetAnalogInputCoupling(aDQ_SCU_BB_AIChannelModel.AIChannel, aDQ_SCU_BB_AIChannelModel.CouplingAC ? ADQ_SCU_BB.Coupling.Ac : ADQ_SCU_BB.Coupling.Dc);

                // Indexes is counted with LINQ. With exactly one index, only that entry is
                // written; otherwise every listed index gets the same value. E.g. Indexes {0, 1,
                // 2} with CouplingAC true sets Couplings[0], [1] and [2] to Ac, and an empty
                // Indexes writes nothing.
                if (aDQ_SCU_BB_AIChannelModel.Indexes.Count() == 1)
                {
                    aDQ_SCU_BB_AIModel.Couplings[aDQ_SCU_BB_AIChannelModel.Indexes.First()] = aDQ_SCU_BB_AIChannelModel.CouplingAC ? ADQ_SCU_BB.Coupling.Ac : ADQ_SCU_BB.Coupling.Dc;
                }
                else
                {
                    foreach (int idx in aDQ_SCU_BB_AIChannelModel.Indexes)
                    {
                        aDQ_SCU_BB_AIModel.Couplings[idx] = aDQ_SCU_BB_AIChannelModel.CouplingAC ? ADQ_SCU_BB.Coupling.Ac : ADQ_SCU_BB.Coupling.Dc;
                    }
                }

                // Called once, after all indexes are set.
                aDQ_SCU_BB_AIModel.SyncCoupling();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
