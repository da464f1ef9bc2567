/*
 * Binding model for INA228 configuration choices. Each instance owns its own lists of averaging
 * modes and of bus and shunt conversion times, wrapped as EnumElement items, plus the element
 * currently selected from each list. INA228GetConfigurationCommand.SetView fills the selections by
 * finding the list item whose EnumValue equals a chip setting, so selections set that way are
 * objects from these lists. The two label strings are fixed at construction.
 */
using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.WPF_Components.Models.Elements;
using System.Collections.Generic;

namespace PELRERIO.WPF_Components.Models
{
    public class INA228ConfigurationModel : NotifyPropertyChanged
    {

        /// <summary>
        /// Holds eight averaging options, from A1 to A1024. The property has no setter, but it
        /// returns this List itself, so callers could still change its contents.
        /// </summary>
        private List<EnumElement> averagingModes = new List<EnumElement>()
        {new EnumElement(INA228.AveragingMode.A1),
             new EnumElement(INA228.AveragingMode.A4),
             new EnumElement(INA228.AveragingMode.A16),
             new EnumElement(INA228.AveragingMode.A64),
             new EnumElement(INA228.AveragingMode.A128),
             new EnumElement(INA228.AveragingMode.A256),
             new EnumElement(INA228.AveragingMode.A512),
             new EnumElement(INA228.AveragingMode.A1024)};

        public List<EnumElement> AveragingModes
        {
            get
            {
                return averagingModes;
            }
        }

        /// <summary>
        /// Starts as null until a selection is made, for example by SetView.
        /// </summary>
        private EnumElement selectedAveragingMode;
        public EnumElement SelectedAveragingMode
        {
            get
            { 
                return selectedAveragingMode;
            }
            set
            {
                // The != check skips notification when the same value is assigned again. For
                // EnumElement this is reference equality unless the type overloads the operator.
                if (value != selectedAveragingMode)
                {
                    selectedAveragingMode = value;
                    OnPropertyChanged();
                }

            }
        }


        /// <summary>
        /// The bus and shunt lists hold the same eight conversion times but as separate EnumElement
        /// objects. An element from one list is therefore not the same reference as its counterpart
        /// in the other.
        /// </summary>
        private List<EnumElement> busConversionTimes = new List<EnumElement>()
        {new EnumElement(INA228.ConversionTime.CT50MicroSec),
             new EnumElement(INA228.ConversionTime.CT84MicroSec),
             new EnumElement(INA228.ConversionTime.CT150MicroSec),
             new EnumElement(INA228.ConversionTime.CT280MicroSec),
                new EnumElement(INA228.ConversionTime.CT540MicroSec),
                    new EnumElement(INA228.ConversionTime.CT1052MicroSec),
                        new EnumElement(INA228.ConversionTime.CT2074MicroSec),
                            new EnumElement(INA228.ConversionTime.CT4120MicroSec)};

        public List<EnumElement> BusConversionTimes
        {
            get
            {
                return busConversionTimes;
            }
        }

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
                    selectedBusConversionTime = value;
                    OnPropertyChanged();
                }
            }
        }

        private List<EnumElement> shuntConversionTimes = new List<EnumElement>()
        {new EnumElement(INA228.ConversionTime.CT50MicroSec),
             new EnumElement(INA228.ConversionTime.CT84MicroSec),
             new EnumElement(INA228.ConversionTime.CT150MicroSec),
             new EnumElement(INA228.ConversionTime.CT280MicroSec),
                new EnumElement(INA228.ConversionTime.CT540MicroSec),
                    new EnumElement(INA228.ConversionTime.CT1052MicroSec),
                        new EnumElement(INA228.ConversionTime.CT2074MicroSec),
                            new EnumElement(INA228.ConversionTime.CT4120MicroSec)};

        public List<EnumElement> ShuntConversionTimes
        {
            get
            {
                return shuntConversionTimes;
            }
        }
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
                    selectedShuntConversionTime = value;
                    OnPropertyChanged();
                }

            }

        }

        /// <summary>
        /// The label texts have a private setter and raise no notification, so they keep the values
        /// given at construction.
        /// </summary>
        public string StringBusConversionTime { get; private set; }

        public string StringShuntConversionTime { get; private set; }

        /// <summary>
        /// The parameterless constructor supplies default English captions. The two-argument
        /// constructor uses the caller's texts unchanged.
        /// </summary>
        public INA228ConfigurationModel()
        {
            StringBusConversionTime = "Bus conversion time";
            StringShuntConversionTime = "Shunt conversion time";
        }

        public INA228ConfigurationModel(string stringBusConversionTime, string stringShuntConversionTime)
        {
            this.StringBusConversionTime = stringBusConversionTime;
            this.StringShuntConversionTime = stringShuntConversionTime;
        }

        

    }
}
