/*
 * Model of one ADQ-4X board (written from its callers): the fan, the temperature, the INA alert of
 * each channel, the timer intervals chosen for alert polling and multi-reading, and one channel
 * view model per channel the board reports.
 */
using System.Collections.Generic;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Models
{
    public class ADQ_4X_Model : I2CDevice_Model
    {
        public ADQ_4X ADQ_4X { get; }
        public List<ADQ_4X_ChannelViewModel> ChannelViewModels { get; } = new List<ADQ_4X_ChannelViewModel>();

        private GlobalEnums.RelayValue fan;
        public GlobalEnums.RelayValue Fan { get => fan; set { fan = value; OnPropertyChanged(nameof(Fan)); } }

        private double temperature;
        public double Temperature { get => temperature; set { temperature = value; OnPropertyChanged(nameof(Temperature)); } }

        private ADQ_4X.Alert[] inaAlerts = new ADQ_4X.Alert[0];
        public ADQ_4X.Alert[] InaAlerts { get => inaAlerts; private set { inaAlerts = value; OnPropertyChanged(nameof(InaAlerts)); } }

        private string inaAlertLabel = "Disabled";
        public string InaAlertLabel { get => inaAlertLabel; set { inaAlertLabel = value; OnPropertyChanged(nameof(InaAlertLabel)); } }

        private int selectedInaAlertTimer = 500;
        public int SelectedInaAlertTimer { get => selectedInaAlertTimer; set { selectedInaAlertTimer = value; OnPropertyChanged(nameof(SelectedInaAlertTimer)); } }

        private int selectedInaReadTimer = 500;
        public int SelectedInaReadTimer { get => selectedInaReadTimer; set { selectedInaReadTimer = value; OnPropertyChanged(nameof(SelectedInaReadTimer)); } }

        public ADQ_4X_Model(MainModel mainModel, ADQ_4X aDQ_4X)
        {
            ADQ_4X = aDQ_4X;
            aDQ_4X.GetChannelNumbers(out List<uint> channels);
            foreach (uint channel in channels)
            {
                ChannelViewModels.Add(new ADQ_4X_ChannelViewModel(mainModel, this, channel));
            }
        }

        public void UpdateInaAlert(ADQ_4X.Alert[] alerts)
        {
            InaAlerts = alerts;
        }

        public void Sync()
        {
            ADQ_4X.GetTemperature(out double value);
            Temperature = value;
        }
    }
}
