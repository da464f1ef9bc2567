/*
 * Wraps an INA226 alert function so that lists can show its text. Description is read from the
 * enum value through EnumDescription on every request and is never stored.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models.Elements
{
    public class AlertFunctionElement
    {
        public string Description
        {
            get
            {
                return EnumDescription.GetDescription(AlertFunction);
            }
            private set
            {
                Description = value;
            } 
        }
        public INA226.AlertFunction AlertFunction { get; private set; }

        public AlertFunctionElement(INA226.AlertFunction alertFunction) => AlertFunction = alertFunction;
    }
}
