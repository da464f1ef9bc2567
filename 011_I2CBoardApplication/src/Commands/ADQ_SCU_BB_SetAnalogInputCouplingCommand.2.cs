/*
 * Sets AC or DC coupling for an analog input selection on the ADQ_SCU_BB board and then mirrors
 * the choice into the AI model's Couplings table. Execute runs synchronously without changing
 * MainModel's state, and CanExecute allows it only while the model is Idle. The board is written
 * first, so if that call throws the model is left unchanged.
 */
using System;
using System.Linq;

using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetAnalogInputCouplingCommand : Command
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

        #region CanExecute
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        #endregion

        #region Execute
        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_BB.SetAnalogInputCoupling(aDQ_SCU_BB_AIChannelModel.AIChannel,
                    aDQ_SCU_BB_AIChannelModel.CouplingAC? ADQ_SCU_BB.Coupling.COUPLING_AC : ADQ_SCU_BB.Coupling.COUPLING_DC);

                // Every index listed in Indexes gets the same coupling. For example, with
                // CouplingAC true and Indexes {2, 5}, Couplings[2] and Couplings[5] both become
                // COUPLING_AC. An empty Indexes updates no entry.
                if(aDQ_SCU_BB_AIChannelModel.Indexes.Count() == 1)
                    aDQ_SCU_BB_AIModel.Couplings[aDQ_SCU_BB_AIChannelModel.Indexes.First()] = 
                        aDQ_SCU_BB_AIChannelModel.CouplingAC ? ADQ_SCU_BB.Coupling.COUPLING_AC : ADQ_SCU_BB.Coupling.COUPLING_DC;
                else
                    foreach(int i in aDQ_SCU_BB_AIChannelModel.Indexes)
                        aDQ_SCU_BB_AIModel.Couplings[i] =
                            aDQ_SCU_BB_AIChannelModel.CouplingAC ? ADQ_SCU_BB.Coupling.COUPLING_AC : ADQ_SCU_BB.Coupling.COUPLING_DC;

                // Called after the table entries are updated, so SyncCoupling works from the new
                // values.
                aDQ_SCU_BB_AIModel.SyncCoupling();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
            return;
        }
        #endregion
    }
}
