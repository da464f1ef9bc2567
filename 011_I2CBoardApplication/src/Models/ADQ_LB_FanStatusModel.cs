/*
 * Holds one fan's status and voltage, and turns the status into a red or green LED view model for
 * display.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;

namespace I2CBoardApplication.Models
{
  public class ADQ_LB_FanStatusModel : NotifyPropertyChanged
  {
    public ADQ_LB_FanStatusModel(ADQ_LB_BB.Fan fan)
    {
      LEDViewModel = new LED_RdGrViewModel();
      Fan = fan;
    }

    private ADQ_LB_BB.FanStatus fanStatus;
    public ADQ_LB_BB.FanStatus FanStatus
    {
      get { return fanStatus; }
      // fanOK turns the LED green and fanWarning turns it red; any other status leaves the LED at
      // its previous colour. The FanStatus property itself raises no change notification.
      set
      {
        fanStatus = value;
        switch (fanStatus)
        {
          case ADQ_LB_BB.FanStatus.NotPluggedOrRunning:
            LEDViewModel.LEDModel.Status = LED_RDGR_STATUS.GREEN;
            break;
          case ADQ_LB_BB.FanStatus.PluggedAndOff:
            LEDViewModel.LEDModel.Status = LED_RDGR_STATUS.RED;
            break;
          default:
            break;
        }

      }
    }

    public ADQ_LB_BB.Fan Fan { get; set; }


    public LED_RdGrViewModel LEDViewModel { get; private set; }

    private double fanVoltage;
    public double FanVoltage
    {
      get { return fanVoltage; }
      set 
      { 
        fanVoltage = value;
        OnPropertyChanged();
      }
    }

  }
}
