/*
 * Sets up an INA228 configuration panel. The constructor fills a config model with bus and shunt
 * labels and visibilities, which default to "BUS", "SHUNT" and Visible. It wraps the caller's set
 * and get delegates in two commands that share that model and the main model, then runs the get
 * command once if it can execute.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class INA228ConfigViewModel
    {
        public ICommand SetINA228Configuration { get; set; }
        public ICommand GetINA228Configuration { get; set; }
        public INA228ConfigModel Model { get; set; }

        public INA228ConfigViewModel(MainModel mainModel, Action<INA228ConfigModel> setINAConfig, Action<INA228ConfigModel> getINAConfig, string busLabel = "BUS", string shuntLabel = "SHUNT", Visibility busVisibility = Visibility.Visible, Visibility shuntVisibility = Visibility.Visible)
        {
            //possibility to add more parameters but they are not mandatory
            Model = new INA228ConfigModel()
            {
                BusLabel = busLabel,
                ShuntLabel = shuntLabel,
                BusVisibility = busVisibility,
                ShuntVisibility = shuntVisibility
            };
            // Both commands wrap the same Model instance, so the set and get delegates are bound
            // to one model object.
            SetINA228Configuration = new INAConfigDelegateCommand(setINAConfig, Model, mainModel);
            GetINA228Configuration = new INAConfigDelegateCommand(getINAConfig, Model, mainModel);
            // If CanExecute is false at construction, the model keeps only the labels and
            // visibilities set above.
            if (GetINA228Configuration.CanExecute(null))
            {
                GetINA228Configuration.Execute(null);
            }
        }
    }
}
