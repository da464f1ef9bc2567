/*
 * Opens a modal INA228 configuration dialog for one port of the MCS 7102 usb switch. The view
 * model receives two callbacks bound to that port. The first writes the selected averaging,
 * conversion and software averaging settings to the switch. The second reads them back into the
 * model. Building the window and showing it sit in one try block, and errors are reported through
 * the info log.
 */
using System;
using System.Windows;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;


namespace I2CBoardApplication.Commands.HS_SPDTSwitch_Commands
{
    class GALLETEC_MCS_7102usb_OpenINAConfigCommand : Command
    {
        private readonly ADQ_MCS_7102usb_Link.Port port;
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7102usb_Link mux;

        public GALLETEC_MCS_7102usb_OpenINAConfigCommand(ADQ_MCS_7102usb_Link.Port port, MainModel mainModel, ADQ_MCS_7102usb_Link mux)
        {
            this.port = port;
            this.mainModel = mainModel;
            this.mux = mux;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {

                // The lambdas capture port and mux, so each dialog acts only on the port given to
                // this command's constructor.
                var  ina228Config = new INA228ConfigViewModel(
                mainModel,
                model =>
                {
                    mux.SetINAConfiguration(port, model.SelectedAvgMode, model.SelectedShuntConversion,
                    model.SelectedBusConversion, model.SelectedSoftwareAvgMode);
                },
                model =>
                {
                    // All four settings are read in one call before any model property changes, so
                    // a failed read leaves the dialog's selections untouched.
                    mux.GetINAConfiguration(port, out var avgMode, out var shunt, out var bus, out var swAvg);

                    model.SelectedAvgMode = avgMode;
                    model.SelectedShuntConversion = shunt;
                    model.SelectedBusConversion = bus;
                    model.SelectedSoftwareAvgMode = swAvg;
                }, "BUS ", "DIFF", Visibility.Visible, Visibility.Visible);

                Window window = new PopUpWindow()
                {
                    Title = "INA228 Configuration",
                    Content = new INA228ConfigView()
                    {
                        DataContext = ina228Config
                    }
                };
                window.ShowDialog();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

    }
}
