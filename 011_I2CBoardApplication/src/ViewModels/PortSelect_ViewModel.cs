/*
 * Pairs a PortSelect_Model with the caller's command that sets the port so a view can bind to
 * both. Both are stored as given and the class adds no logic.
 */
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class PortSelect_ViewModel
    {
        public PortSelect_Model PortSelect_Model { get; private set; }
        public ICommand SetPortCommand { get; private set; }
        public PortSelect_ViewModel(PortSelect_Model portSelect_Model, ICommand setPortCommand)
        {
            PortSelect_Model = portSelect_Model;
            SetPortCommand = setPortCommand;
        }
    }
}
