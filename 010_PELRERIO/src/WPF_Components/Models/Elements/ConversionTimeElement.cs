/*
 * Pairs an INA226 conversion time with its display text. Description is recomputed through
 * EnumDescription from ConversionTime on every read, and only the constructor sets ConversionTime.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models.Elements
{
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
        public INA226.ConversionTime ConversionTime { get; private set; }

        public ConversionTimeElement(INA226.ConversionTime conversionTime) => ConversionTime = conversionTime;
    }
}
