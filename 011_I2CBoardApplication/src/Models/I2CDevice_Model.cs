/*
 * Holds a device's adjustment date and exposes it as day.month.year text, refreshing the text
 * whenever the date changes.
 */
using System;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class I2CDevice_Model : NotifyPropertyChanged
    {
        DateTime adjustmentDate;
        public DateTime AdjustmentDate 
        {
            get => adjustmentDate;
            set
            {
                adjustmentDate = value;
                OnPropertyChanged(nameof(AdjustmentDate));
                OnPropertyChanged(nameof(StringAdjustmentDate));
            }
        }
        public String StringAdjustmentDate 
        {
            get
            {
                // Formatted on each read with a fixed pattern, so the fifth of March shows as
                // "05.03." followed by the four-digit year. An unset date shows as DateTime's
                // default value.
                return AdjustmentDate.ToString("dd.MM.yyyy");
            }
        }
    }
}
