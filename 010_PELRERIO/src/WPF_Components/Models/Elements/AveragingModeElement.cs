/*
 * Pairs an INA226 averaging mode with its display text. Description is looked up through
 * EnumDescription on each read, so the mode given to the constructor alone decides it.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models.Elements
{
    public class AveragingModeElement
    {
        public string Description
        {
            get
            {
                return EnumDescription.GetDescription(AveragingMode);
            }
            private set
            {
                Description = value;
            } 
        }
        public INA226.AveragingMode AveragingMode { get; private set; }

        public AveragingModeElement(INA226.AveragingMode averagingMode) => AveragingMode = averagingMode;
    }
}
