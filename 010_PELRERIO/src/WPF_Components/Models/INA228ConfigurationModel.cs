/*
 * Holds the option lists and current choices for an INA228 chip's averaging mode and its bus and
 * shunt conversion times, so a view can bind to each list and to its selected item. Each list is
 * built once per instance from EnumElement wrappers, and each wrapper's Description supplies the
 * shown text. The selections stay null until something assigns them. Each selection setter raises
 * PropertyChanged only when a different element is assigned. The two caption strings are fixed at
 * construction, either to English defaults or to text the caller passes in.
 */
using System.Collections.Generic;
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.WPF_Components.Constants;
using PELRERIO.WPF_Components.Models.Elements;

namespace PELRERIO.WPF_Components.Models
{
    public class INA228ConfigurationModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Eight averaging modes, A1 through A1024, kept in this ascending order.
        /// </summary>
        private List<EnumElement> averagingModes = new List<EnumElement>()
        { 
            new EnumElement(INA228.AveragingMode.A1),
            new EnumElement(INA228.AveragingMode.A4),
            new EnumElement(INA228.AveragingMode.A16),
            new EnumElement(INA228.AveragingMode.A64),
            new EnumElement(INA228.AveragingMode.A128),
            new EnumElement(INA228.AveragingMode.A256),
            new EnumElement(INA228.AveragingMode.A512),
            new EnumElement(INA228.AveragingMode.A1024)
        };

        /// <summary>
        /// Conversion times from CT50MicroSec to CT4120MicroSec in ascending order; each entry is
        /// an EnumElement instance of its own.
        /// </summary>
        private List<EnumElement> busConversionTimes = new List<EnumElement>
        {
            new EnumElement(INA228.ConversionTime.CT50MicroSec),
            new EnumElement(INA228.ConversionTime.CT84MicroSec),
            new EnumElement(INA228.ConversionTime.CT150MicroSec),
            new EnumElement(INA228.ConversionTime.CT280MicroSec),
            new EnumElement(INA228.ConversionTime.CT540MicroSec),
            new EnumElement(INA228.ConversionTime.CT1052MicroSec),
            new EnumElement(INA228.ConversionTime.CT2074MicroSec),
            new EnumElement(INA228.ConversionTime.CT4120MicroSec)
        };

        private List<EnumElement> shuntConversionTimes = new List<EnumElement>
        {
            new EnumElement(INA228.ConversionTime.CT50MicroSec),
            new EnumElement(INA228.ConversionTime.CT84MicroSec),
            new EnumElement(INA228.ConversionTime.CT150MicroSec),
            new EnumElement(INA228.ConversionTime.CT280MicroSec),
            new EnumElement(INA228.ConversionTime.CT540MicroSec),
            new EnumElement(INA228.ConversionTime.CT1052MicroSec),
            new EnumElement(INA228.ConversionTime.CT2074MicroSec),
            new EnumElement(INA228.ConversionTime.CT4120MicroSec)
        };
        public List<EnumElement> AveragingModes => averagingModes;

        private EnumElement selectedAveragingMode;
        public EnumElement SelectedAveragingMode
        {
            get
            {
                return selectedAveragingMode;
            }
            set
            {
                // EnumElement defines no != operator, so this compares references: a new
                // EnumElement wrapping the same enum value still counts as a change. To preselect
                // a chip value, take the instance from AveragingModes with
                // EnumElement.GetElementFromList.
                if (value != selectedAveragingMode)
                {
                    this.selectedAveragingMode = value;
                    OnPropertyChanged(nameof(SelectedAveragingMode));
                }
            }
        }

        public List<EnumElement> BusConversionTimes => busConversionTimes;

        private EnumElement selectedBusConversionTime;
        public EnumElement SelectedBusConversionTime
        {
            get
            {
                return selectedBusConversionTime;
            }
            set
            {
                if (value != selectedBusConversionTime)
                {
                    this.selectedBusConversionTime = value;
                    OnPropertyChanged(nameof(SelectedBusConversionTime));
                }
            }
        }

        public List<EnumElement> ShuntConversionTimes => shuntConversionTimes;
        private EnumElement selectedShuntConversionTime;
        public EnumElement SelectedShuntConversionTime
        {
            get
            {
                return selectedShuntConversionTime;
            }
            set
            {
                if (value != selectedShuntConversionTime)
                {
                    this.selectedShuntConversionTime = value;
                    OnPropertyChanged(nameof(SelectedShuntConversionTime));
                }
            }
        }
        /// <summary>
        /// Caption text for the bus conversion time selector. Only the constructors set it, so it
        /// never raises PropertyChanged.
        /// </summary>
        public string StringBusConversionTime
        {
            get;
            private set;
        }
        public string StringShuntConversionTime
        {
            get;
            private set;
        }
        /// <summary>
        /// The parameterless form uses fixed English captions.
        /// </summary>
        public INA228ConfigurationModel()
        {
            StringBusConversionTime = "Bus conversion time";
            StringShuntConversionTime = "Shunt conversion time";
        }
        /// <summary>
        /// Lets the caller supply its own captions; a null is stored as given.
        /// </summary>
        public INA228ConfigurationModel(string stringBusConversionTime, string stringShuntConversionTime)
        {
            StringBusConversionTime = stringBusConversionTime;
            StringShuntConversionTime = stringShuntConversionTime;
        }
    }
}
