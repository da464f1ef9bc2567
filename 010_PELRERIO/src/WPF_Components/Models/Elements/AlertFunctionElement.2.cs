/*
 * Wraps an INA226 alert function for list display. Description is computed from the enum on every
 * read, and assignments to it are ignored.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models.Elements
{
   public class AlertFunctionElement
   {
      public string Description
      {
         get { return AlertFunction.GetDescription(); }
         private set { }
      }

      public INA226.AlertFunction AlertFunction { get; private set; }

      public AlertFunctionElement(INA226.AlertFunction alertFunction)
      {
         AlertFunction = alertFunction;
      }
   }
}
