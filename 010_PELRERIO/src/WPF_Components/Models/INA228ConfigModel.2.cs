/*
 * Binding model for an INA228 configuration view. It exposes every value of the conversion-time,
 * averaging and software-averaging enums as choice lists and holds the current selection for bus,
 * shunt and both averaging modes. Each selection setter raises a change notification even when the
 * value does not change. The label and visibility properties are plain auto-properties that notify
 * nothing.
 */
using PELRERIO.Cards.Constants;
using static PELRERIO.Cards.Constants.GlobalEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.WPF_Components.Models
{
    public class INA228ConfigModel : NotifyPropertyChanged
    {



        public IEnumerable<INA228ConversionTime> ConversionTimeEnum
        {
            get
            {
                // Enum.GetValues builds a new array on each read, listing the declared values
                // sorted by their underlying value.
                return Enum.GetValues(typeof(INA228ConversionTime)).Cast<INA228ConversionTime>();
            }
        }

        /// <summary>
        /// Changes to these labels and visibilities after the view has read them do not reach it,
        /// since they raise no PropertyChanged.
        /// </summary>
        public string BusLabel { get; set; }
        public System.Windows.Visibility BusVisibility { get; set; }
        /// <summary>
        /// Until set, each selection holds its enum's default value, which is 0.
        /// </summary>
        private INA228ConversionTime selectedBusConversion;


        public INA228ConversionTime SelectedBusConversion
        {
            get
            {
                return selectedBusConversion;
            }
            set
            {
                selectedBusConversion = value;
                OnPropertyChanged();
            }
        }

        public string ShuntLabel { get; set; }
        public System.Windows.Visibility ShuntVisibility { get; set; }

        private INA228ConversionTime selectedShuntConversion;
        public INA228ConversionTime SelectedShuntConversion
        {
            get
            {
                return selectedShuntConversion;
            }
            set
            {
                selectedShuntConversion = value;
                OnPropertyChanged();
            }
        }


        public IEnumerable<INAAveragingMode> AvgModeEnum
        {
            get
            {
                return Enum.GetValues(typeof(INAAveragingMode)).Cast<INAAveragingMode>();
            }
        }

        private INAAveragingMode selectedAvgMode;
        public INAAveragingMode SelectedAvgMode
        {
            get
            {
                return selectedAvgMode;
            }
            set
            {
                selectedAvgMode = value;
                OnPropertyChanged();
            }
        }


        public IEnumerable<INASoftwareAveragingMode> AvgSoftwareModeEnum
        {
            get
            {
                return Enum.GetValues(typeof(INASoftwareAveragingMode)).Cast<INASoftwareAveragingMode>();
            }
        }

        /// <summary>
        /// SelectedAvgMode and SelectedSoftwareAvgMode are independent; nothing here keeps them
        /// consistent with each other.
        /// </summary>
        private INASoftwareAveragingMode selectedSoftwareAvgMode;
        public INASoftwareAveragingMode SelectedSoftwareAvgMode
        {
            get
            {
                return selectedSoftwareAvgMode;
            }
            set
            {
                selectedSoftwareAvgMode = value;
                OnPropertyChanged();
            }
        }

    }
}
