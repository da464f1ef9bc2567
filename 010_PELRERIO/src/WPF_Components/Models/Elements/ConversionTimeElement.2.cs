using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models.Elements
{
    /// <summary>
    /// This class Model a ConversionTime list element so it can be used for comboboxes.
    /// </summary>
    public class ConversionTimeElement
    {
        public string Description
        {
            get
            {
                return EnumDescription.GetDescription(ConversionTime);
            }
            private set
            {
                Description = value;
            }
        }

        public INA226.ConversionTime ConversionTime
        {
            get;
            private set;
        }

        public ConversionTimeElement(INA226.ConversionTime conversionTime)
        {
            ConversionTime = conversionTime;
        }
    }
}
