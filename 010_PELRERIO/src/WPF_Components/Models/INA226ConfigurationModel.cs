/*
 * Holds one INA226 configuration choice set for binding: an averaging mode, bus and shunt
 * conversion times, an alert function and a numeric alert limit. Each option list is built when
 * the model is created, and each selection starts null until a view or caller picks one. The
 * selection setters announce a change only when the new element differs under !=, so they depend
 * on callers passing elements from these same lists. Three constructors set the label texts shown
 * beside the fields.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.WPF_Components.Models.Elements;
using System.Collections.Generic;

namespace PELRERIO.WPF_Components.Models
{
    public class INA226ConfigurationModel : NotifyPropertyChanged
    {

        /// <summary>
        /// The eight averaging modes run from A1 to A1024 in ascending order, each wrapped in its
        /// own element. Every model owns a separate set of these wrappers.
        /// </summary>
        private List<AveragingModeElement> averagingModes = new List<AveragingModeElement>() {
            new AveragingModeElement (INA226.AveragingMode.A1),
            new AveragingModeElement (INA226.AveragingMode.A4),
            new AveragingModeElement (INA226.AveragingMode.A16),
            new AveragingModeElement (INA226.AveragingMode.A64),
            new AveragingModeElement (INA226.AveragingMode.A128),
            new AveragingModeElement (INA226.AveragingMode.A256),
            new AveragingModeElement (INA226.AveragingMode.A512),
            new AveragingModeElement (INA226.AveragingMode.A1024)
        };

        public List<AveragingModeElement> AveragingModes
        {
            get
            {
                return averagingModes;
            }
        }

        /// <summary>
        /// Null until a selection is made. The constructors never pick a default.
        /// </summary>
        AveragingModeElement selectedAveragingMode;
        public AveragingModeElement SelectedAveragingMode
        {
            get { return selectedAveragingMode; }
            set
            {
                if (value != selectedAveragingMode)
                {
                    selectedAveragingMode = value;
                    OnPropertyChanged("SelectedAveragingMode");
                }
            }
        }

        /// <summary>
        /// Reads the enum from the current selection; the setter selects the list element holding that value.
        /// </summary>
        public INA226.AveragingMode AveragingMode
        {
            get { return SelectedAveragingMode.AveragingMode; }
            set
            {
                foreach (AveragingModeElement item in AveragingModes)
                {
                    if (item.AveragingMode == value)
                    {
                        SelectedAveragingMode = item;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Eight conversion times from 140 µs up to 8.244 ms, in ascending order.
        /// </summary>
        private List<ConversionTimeElement> busConversionTimes = new List<ConversionTimeElement>() {
            new ConversionTimeElement (INA226.ConversionTime.CT140MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT204MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT332MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT588MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT1Dot1MilliSec),
            new ConversionTimeElement (INA226.ConversionTime.CT2Dot116MilliSec),
            new ConversionTimeElement (INA226.ConversionTime.CT4Dot156MilliSec),
            new ConversionTimeElement (INA226.ConversionTime.CT8Dot244MilliSec)
        };

        public List<ConversionTimeElement> BusConversionTimes
        {
            get
            {
                return busConversionTimes;
            }
        }

        ConversionTimeElement selectedBusConversionTime;
        public ConversionTimeElement SelectedBusConversionTime
        {
            get { return selectedBusConversionTime; }
            set
            {
                if (value != selectedBusConversionTime)
                {
                    selectedBusConversionTime = value;
                    OnPropertyChanged("SelectedBusConversionTime");
                }
            }
        }

        /// <summary>
        /// Same lookup as AveragingMode, over BusConversionTimes.
        /// </summary>
        public INA226.ConversionTime BusConversionTime
        {
            get { return SelectedBusConversionTime.ConversionTime; }
            set
            {
                foreach (ConversionTimeElement item in BusConversionTimes)
                {
                    if (item.ConversionTime == value)
                    {
                        SelectedBusConversionTime = item;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Built as a separate list with the same eight times, so the bus and shunt selections
        /// never share element instances.
        /// </summary>
        private List<ConversionTimeElement> shuntConversionTimes = new List<ConversionTimeElement>() {
            new ConversionTimeElement (INA226.ConversionTime.CT140MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT204MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT332MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT588MicroSec),
            new ConversionTimeElement (INA226.ConversionTime.CT1Dot1MilliSec),
            new ConversionTimeElement (INA226.ConversionTime.CT2Dot116MilliSec),
            new ConversionTimeElement (INA226.ConversionTime.CT4Dot156MilliSec),
            new ConversionTimeElement (INA226.ConversionTime.CT8Dot244MilliSec)
        };

        public List<ConversionTimeElement> ShuntConversionTimes
        {
            get
            {
                return shuntConversionTimes;
            }
        }

        ConversionTimeElement selectedShuntConversionTime;
        public ConversionTimeElement SelectedShuntConversionTime
        {
            get { return selectedShuntConversionTime; }
            set
            {
                if (value != selectedShuntConversionTime)
                {
                    selectedShuntConversionTime = value;
                    OnPropertyChanged("SelectedShuntConversionTime");
                }
            }
        }

        /// <summary>
        /// Same lookup as AveragingMode, over ShuntConversionTimes only.
        /// </summary>
        public INA226.ConversionTime ShuntConversionTime
        {
            get { return SelectedShuntConversionTime.ConversionTime; }
            set
            {
                foreach (ConversionTimeElement item in ShuntConversionTimes)
                {
                    if (item.ConversionTime == value)
                    {
                        SelectedShuntConversionTime = item;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Offers only no alert and the SOL and SUL functions.
        /// </summary>
        private List<AlertFunctionElement> alertFunctions = new List<AlertFunctionElement>() {
            new AlertFunctionElement (INA226.AlertFunction.None),
            new AlertFunctionElement (INA226.AlertFunction.SOL),
            new AlertFunctionElement (INA226.AlertFunction.SUL),
        };

        public List<AlertFunctionElement> AlertFunctions
        {
            get
            {
                return alertFunctions;
            }
        }

        AlertFunctionElement selectedAlertFunction;
        public AlertFunctionElement SelectedAlertFunction
        {
            get { return selectedAlertFunction; }
            set
            {
                if (value != selectedAlertFunction)
                {
                    selectedAlertFunction = value;
                    OnPropertyChanged("SelectedAlertFunction");
                }
            }
        }

        /// <summary>
        /// The limit is kept as a double and exposed only as text, so a view binds to a string
        /// while the number stays available.
        /// </summary>
        double alertLimit;
        public string AlertLimit
        {
            // Formats with three decimal places in the current culture: 1.5 shows as "1.500", and
            // 2.34567 is rounded to "2.346".
            get => string.Format("{0:0.000}", alertLimit);
            set
            {
                // Uses the current culture. TryParse's result is ignored: unparsable text sets the
                // limit to 0, which the change call then shows as "0.000".
                double.TryParse(value, out alertLimit);
                OnPropertyChanged("AlertLimit");
            }
        }

        public string StringBusConversionTime { get; private set; }
        public string StringShuntConversionTime { get; private set; }
        public string StringAlertLimitUnit { get; private set; }

        /// <summary>
        /// Takes all three label texts from the caller.
        /// </summary>
        public INA226ConfigurationModel(string stringBusConversionTime, string stringShuntConversionTime, string stringAlertLimitUnit)
        {
            StringBusConversionTime = stringBusConversionTime;
            StringShuntConversionTime = stringShuntConversionTime;
            StringAlertLimitUnit = stringAlertLimitUnit;
        }

        /// <summary>
        /// Leaves StringAlertLimitUnit null, because this overload sets only the two conversion
        /// time labels.
        /// </summary>
        public INA226ConfigurationModel(string stringBusConversionTime, string stringShuntConversionTime)
        {
            StringBusConversionTime = stringBusConversionTime;
            StringShuntConversionTime = stringShuntConversionTime;
        }

        /// <summary>
        /// Supplies English default labels and "n.a." for the alert limit unit.
        /// </summary>
        public INA226ConfigurationModel()
        {
            StringBusConversionTime = "Bus conversion time";
            StringShuntConversionTime = "Shunt conversion time";
            StringAlertLimitUnit = "n.a.";
        }

    }

}
