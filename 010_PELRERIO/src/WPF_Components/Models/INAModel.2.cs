using PELRERIO.Circuits.Chips.INA228;
using static PELRERIO.Cards.Constants.GlobalEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.WPF_Components.Models
{
    /// <summary>
    /// This view model contains all the values given to a measurement device.
    /// </summary>
    public class INAModel : NotifyPropertyChanged
    {

        #region UserData
        #region BusMembers
        /// <summary>
        /// Value displayed in bus box in main window.
        /// </summary>
        public string BusLabel { get; set; }

        /// <summary>
        /// Unit of the value displayed in the bus box in main window.
        /// </summary>
        //This member should be "replaced" by the Datamodel.Unit member.
        //Use this member only if the INA chip was configured to measurure something else than 
        //Voltage in shunt and current in bus
        public string BusUnitLabel { get; set; }

        private double busValue;
        public double BusValue
        {
            get => busValue;

            set
            {
                this.busValue = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(BusValueString));

            }
        }

        //This member must be set to public, as only getter AND Setter are imported when using binding
        public string BusValueString
        {
            get => BusValue.ToString("0.0000000");

            set { }
        }
        #endregion

        #region ShuntMembers


        /// <summary>
        /// Value displayed in shunt box in main window.
        /// </summary>
        public string ShuntLabel { get; set; }

        /// <summary>
        /// Unit of the value displayed in the shunt box in main window.
        /// </summary>
        //This member should be "replaced" by the Datamodel.Unit member.
        //Use this member only if the INA chip was configured to measurure something else than 
        //Voltage in shunt and current in bus
        public string ShuntUnitLabel { get; set; }


        private double shuntValue;
        public double ShuntValue
        {
            get => shuntValue;

            set
            {
                this.shuntValue = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ShuntValueString));

            }
        }

        //This member must be set to public, as only getter AND Setter are imported when using binding
        public string ShuntValueString
        {
            get => ShuntValue.ToString("0.0000000");

            set { }
        }
        #endregion

        #region ConfigMembers

        public bool ErrorOccured = false;

        private INA228DiffRange selectedRange = INA228DiffRange.HIGH;
        /// <summary>
        /// Sets the selected diffrange corresponding to the config window and the INA
        /// </summary>
        public INA228DiffRange SelectedRange
        {
            get => selectedRange;

            set
            {
                selectedRange = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Provides a list of selectable measurment ranges.
        /// </summary>
        public IEnumerable<INA228DiffRange> SelectableRanges => Enum.GetValues(typeof(INA228DiffRange)).Cast<INA228DiffRange>();

        private CalibrationId selectedProfile = CalibrationId.NONE;

        /// <summary>
        /// Sets the selected calibartion profile to be used corresponding to ldc.cs and INA228
        /// </summary>
        public CalibrationId SelectedProfile
        {
            get => selectedProfile;

            set
            {
                selectedProfile = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Provides a list of selectable calibration profiles.
        /// </summary>
        public IEnumerable<CalibrationId> SelectableProfiles => Enum.GetValues(typeof(CalibrationId)).Cast<CalibrationId>();
        #endregion
        #endregion
    }

}
