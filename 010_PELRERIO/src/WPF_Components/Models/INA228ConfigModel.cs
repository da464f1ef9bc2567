/*
 * Holds the choices for a power-monitor chip: bus and shunt conversion times, plus hardware and
 * software averaging modes. Each choice list is built straight from its enum. The lists are
 * rebuilt on every read. Each Selected... setter calls OnPropertyChanged on every assignment, even
 * when the value is unchanged. The labels and visibilities are plain auto-properties with no
 * change call, so they must be set before a view first reads them.
 */
using PELRERIO.Cards.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PELRERIO.WPF_Components.Models
{
    public class INA228ConfigModel : NotifyPropertyChanged
    {
        private GlobalEnums.INA228ConversionTime selectedBusConversion;
        private GlobalEnums.INA228ConversionTime selectedShuntConversion;
        private GlobalEnums.INAAveragingMode selectedAvgMode;
        private GlobalEnums.INASoftwareAveragingMode selectedSoftwareAvgMode;

        public IEnumerable<GlobalEnums.INA228ConversionTime> ConversionTimeEnum
        {

            get
            {
                // Enum.GetValues returns the constants in order of their underlying values, not
                // declaration order, and a fresh sequence is built on every get.
                return Enum.GetValues(typeof(GlobalEnums.INA228ConversionTime)).Cast<GlobalEnums.INA228ConversionTime>();
            }
        }

        /// <summary>
        /// No change notification is raised, so a new label assigned after binding is not shown
        /// unless the view re-reads it.
        /// </summary>
        public string BusLabel { get; set; }
        public Visibility BusVisibility { get; set; }

        public GlobalEnums.INA228ConversionTime SelectedBusConversion
        {
            get => selectedBusConversion;
            set
            {
                selectedBusConversion = value;
                OnPropertyChanged("SelectedBusConversion");
            }
        }

        public string ShuntLabel { get; set; }
        public Visibility ShuntVisibility { get; set; }

        public GlobalEnums.INA228ConversionTime SelectedShuntConversion
        {
            get => selectedShuntConversion;
            set
            {
                selectedShuntConversion = value;
                OnPropertyChanged("SelectedShuntConversion");
            }
        }

        public IEnumerable<GlobalEnums.INAAveragingMode> AvgModeEnum
        {

            get
            {
                return Enum.GetValues(typeof(GlobalEnums.INAAveragingMode)).Cast<GlobalEnums.INAAveragingMode>();
            }
        }


        public GlobalEnums.INAAveragingMode SelectedAvgMode
        {
            get => selectedAvgMode;
            set
            {
                selectedAvgMode = value;
                OnPropertyChanged("SelectedAvgMode");
            }
        }

        public IEnumerable<GlobalEnums.INASoftwareAveragingMode> AvgSoftwareModeEnum
        {

            get
            {
                return Enum.GetValues(typeof(GlobalEnums.INASoftwareAveragingMode)).Cast<GlobalEnums.INASoftwareAveragingMode>();
            }
        }

        public GlobalEnums.INASoftwareAveragingMode SelectedSoftwareAvgMode
        {
            get => selectedSoftwareAvgMode;
            set
            {
                selectedSoftwareAvgMode = value;
                OnPropertyChanged("SelectedSoftwareAvgMode");
            }
        }

    }
}
