/*
 * Wraps one forty-bit chip of an ADQ_CDI_TCU board. The ISync Sync method does nothing. Refreshing
 * is done by SyncCMD, which reads the five port bytes held in the shared
 * ADQ_CDI_TCU_40BitChipModel on a background task. SyncCMD is enabled only while mainModel is
 * idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_40BitChipViewModel:Interfaces.ISync
    {
        public ADQ_CDI_TCU_40BitChipModel ADQ_CDI_TCU_40BitChipModel { get; private set; }
        
        public SyncCommand SyncCMD { get; set; }
        public ADQ_CDI_TCU_40BitChipViewModel(MainModel mainModel, 
            PELRERIO.Cards.ADQ_CDI_TCU aDQ_CDI_TCU,PELRERIO.Cards.ADQ_CDI_TCU.FortyBitChip fortyBitChip)
        {
            
            ADQ_CDI_TCU_40BitChipModel = new ADQ_CDI_TCU_40BitChipModel(mainModel, aDQ_CDI_TCU, fortyBitChip);
            SyncCMD = new SyncCommand(mainModel,ADQ_CDI_TCU_40BitChipModel);
        }

        public void Sync()
        {
            return;
        }

        /// <summary>
        /// The refresh command exposed through SyncCMD. It keeps mainModel to check the current
        /// state and keeps the model to reach the five port view models.
        /// </summary>
        public class SyncCommand : Command
        {
            private readonly MainModel mainModel;
            private readonly ADQ_CDI_TCU_40BitChipModel model;

            public SyncCommand(MainModel mainModel, ADQ_CDI_TCU_40BitChipModel model)
            {
                this.mainModel = mainModel;
                this.model = model;
            }
            public override bool CanExecute(object parameter)
            {
                return mainModel.CurrentState == MainModel.State.Idle;
            }

            public override void Execute(object parameter)
            {
                // Task.Run returns at once, so the calling thread is not blocked. The five reads
                // run one after another on a thread-pool thread, starting with port 0. The discard
                // drops the task, so the caller never waits for the reads or sees how they ended.
                _ = System.Threading.Tasks.Task.Run(() =>
                {
                    model.Port0_ViewModel.GetByteCommand.Execute(null);
                    model.Port1_ViewModel.GetByteCommand.Execute(null);
                    model.Port2_ViewModel.GetByteCommand.Execute(null);
                    model.Port3_ViewModel.GetByteCommand.Execute(null);
                    model.Port4_ViewModel.GetByteCommand.Execute(null);
                });
            }
        }
    }
}
