/*
 * Builds an INA228 configuration model from the given labels and visibilities and wraps the
 * caller's set and get actions in commands over it. The get command runs once during construction
 * when CanExecute(null) allows, so a read is attempted as soon as the view model exists.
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
        public INA228ConfigViewModel(MainModel mainModel, Action<INA228ConfigModel> setINAConfig, Action<INA228ConfigModel> getINAConfig, string busLabel = "BUS", string shuntLabel = "SHUNT", Visibility busVisibility = Visibility.Visible, Visibility shuntVisibility = Visibility.Visible)
        {
            Model = new INA228ConfigModel()
            {
                BusLabel = busLabel,
                ShuntLabel = shuntLabel,
                BusVisibility = busVisibility,
                ShuntVisibility = shuntVisibility,
            };
            // Both commands receive the same Model and MainModel, so the get and set actions work
            // on one shared configuration object.
            SetINA228Configuration = new INAConfigDelegateCommand(setINAConfig, Model, mainModel);
            GetINA228Configuration = new INAConfigDelegateCommand(getINAConfig, Model, mainModel);
            if (GetINA228Configuration.CanExecute(null))
            {
                GetINA228Configuration.Execute(null);
            }
        }

        public ICommand SetINA228Configuration { get; set; }
        public ICommand GetINA228Configuration { get; set; }

        public INA228ConfigModel Model { get; set; }
    }
}
