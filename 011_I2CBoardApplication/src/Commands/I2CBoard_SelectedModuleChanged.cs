/*
 * Reacts to a change of the selected module by making sure an Overview tab exists and logging the
 * name of the new selection.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using I2CBoardApplication.Views;

namespace I2CBoardApplication.Commands
{
    public class I2CBoard_SelectedModuleChanged : SelectedModuleChanged
    {
        public I2CBoard_SelectedModuleChanged(MainModel mainModel) : base(mainModel)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Execute dereferences SelectedModule.Name, so it relies on this null check being
            // honoured before it runs.
            return mainModel.CurrentState == MainModel.State.Idle && mainModel.SelectedModule != null;
        }

        public override void Execute(object parameter)
        {
            // The tab is added only when the list is empty, so later selection changes do not add
            // duplicate Overview tabs.
            if (mainModel.TabItems.Count == 0)
            {
                mainModel.TabItems.Add(new TabItemHeaderModel(0, "Overview")
                {
                    Content = new BoardTreeView { DataContext = new BoardTreeViewModel(mainModel) },
                    IsSelected = true
                });
            }
            mainModel.AddInfo("Changed selected module to: " + mainModel.SelectedModule.Name);
        }

    }
}
