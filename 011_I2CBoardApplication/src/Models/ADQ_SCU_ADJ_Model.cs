/*
 * Bindable model for one ADQ_SCU_ADJ device. It keeps references to the device and the main model,
 * holds the selected voltage, polarity and sink state, and holds the exact voltages and adjustment
 * date along with display strings derived from them. Each setter raises its own change
 * notification. The two info setters also raise one for their derived string, so the view redraws
 * the text.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Models
{
    public class ADQ_SCU_ADJ_Model : I2CDevice_Model
    {
        public ADQ_SCU_ADJ ADQ_SCU_ADJ { get; private set; }             // Reference to the ADQ_SCU_ADJ instance
        public MainModel MainModel { get; private set; }                 // Reference to the MainModel instance

        public ADQ_SCU_ADJ_Model(ADQ_SCU_ADJ aDQ_SCU_ADJ, MainModel mainModel)
        {
            ADQ_SCU_ADJ = aDQ_SCU_ADJ;
            MainModel = mainModel;
        }

        #region Relay State Properties

        ADQ_SCU_ADJ.VOLTAGE voltage;
        public ADQ_SCU_ADJ.VOLTAGE Voltage
        {
            get
            {
                return voltage;
            }
            set
            {
                voltage = value;
                OnPropertyChanged(nameof(Voltage));
            }
        }

        ADQ_SCU_ADJ.POLARITY polarity;
        public ADQ_SCU_ADJ.POLARITY Polarity
        {
            get
            {
                return polarity;
            }
            set
            {
                polarity = value;
                OnPropertyChanged(nameof(Polarity));
            }
        }

        ADQ_SCU_ADJ.SINKSTATE sink;
        public ADQ_SCU_ADJ.SINKSTATE Sink
        {
            get
            {             
                return sink;
            }
            set
            {
                sink = value;
                OnPropertyChanged(nameof(Sink));
            }
        }

        #endregion

        #region Infos

        double[] exactVoltages;
        public double[] ExactVoltages 
        { 
            get
            {
                return exactVoltages;
            }
            set
            {
                exactVoltages = value;
                OnPropertyChanged(nameof(ExactVoltages));
                OnPropertyChanged(nameof(StringExactVoltages));
            }
        }

        DateTime adjustmentDate;
        public DateTime AdjustmentDate
        {
            get
            {
                return adjustmentDate;
            }
            set
            {
                adjustmentDate = value;
                OnPropertyChanged(nameof(AdjustmentDate));
                OnPropertyChanged(nameof(StringAdjustmentDate));
            }
        }
        /// <summary>
        /// Formats the date as a two-digit day, two-digit month and four-digit year separated by
        /// dots. It is recomputed on every read from the backing field.
        /// </summary>
        public string StringAdjustmentDate
        {
            get
            {
                return adjustmentDate.ToString("dd.MM.yyyy");
            }
        }
        /// <summary>
        /// Returns null while no array has been set. Otherwise it reads indices 0 to 4, so the
        /// array needs at least five elements. Index 0 gets six decimals and mV, index 1 gets five
        /// decimals and mV, index 2 gets four decimals and V, and indices 3 and 4 get three
        /// decimals and V. Values are printed as stored with no unit conversion, so 1.5 at index 3
        /// shows as 1.500 V, using the current culture's decimal separator.
        /// </summary>
        public string[] StringExactVoltages
        {
            get
            {
                if (exactVoltages == null)
                    return null;
                return new string[]
                {
                $"{exactVoltages[0]:0.000000}" + " mV",
                $"{exactVoltages[1]:0.00000}" + " mV",
                $"{exactVoltages[2]:0.0000}" + " V",
                $"{exactVoltages[3]:0.000}" + " V",
                $"{exactVoltages[4]:0.000}" + " V"
                };

            }
        }
        #endregion
    }
}
