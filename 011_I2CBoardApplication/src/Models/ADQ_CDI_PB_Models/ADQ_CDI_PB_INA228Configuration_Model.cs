/*
 * Offers the INA228 conversion time, hardware averaging and software averaging choices as enum
 * lists for selection controls. It stores the chosen bus and shunt conversion times and the two
 * averaging modes.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using System.Collections.Generic;
using System.Linq;

namespace I2CBoardApplication.Models.ADQ_CDI_PB_Models
{
    class ADQ_CDI_PB_INA228Configuration_Model : NotifyPropertyChanged
    {
        public IEnumerable<GlobalEnums.INA228ConversionTime> ConversionTimeEnum => System.Enum.GetValues(typeof(GlobalEnums.INA228ConversionTime)).Cast<GlobalEnums.INA228ConversionTime>();
        /// <summary>
        /// Plain auto-properties raise no change event, so values assigned in code are not pushed
        /// to bound controls.
        /// </summary>
        public GlobalEnums.INA228ConversionTime SelectedBusConversion { get; set; }
        public GlobalEnums.INA228ConversionTime SelectedShuntConversion { get; set; }

        public IEnumerable<GlobalEnums.INAAveragingMode> AvgModeEnum => System.Enum.GetValues(typeof(GlobalEnums.INAAveragingMode)).Cast<GlobalEnums.INAAveragingMode>();
        public GlobalEnums.INAAveragingMode SelectedAvgMode { get; set; }

        public IEnumerable<GlobalEnums.INASoftwareAveragingMode> AvgSoftwareModeEnum => System.Enum.GetValues(typeof(GlobalEnums.INASoftwareAveragingMode)).Cast<GlobalEnums.INASoftwareAveragingMode>();
        public GlobalEnums.INASoftwareAveragingMode SelectedSoftwareAvgMode { get; set; }
    }
}
