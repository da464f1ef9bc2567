/*
 * Wraps an INA226 averaging mode for list display. Description is recomputed from the enum on each
 * read, and its private setter does nothing.
 */
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models.Elements
{
   public class AveragingModeElement
   {
      public string Description
      {
         get { return AveragingMode.GetDescription(); }
         private set { }
      }

      public Circuits.Chips.INA226.INA226.AveragingMode AveragingMode { get; private set; }

      public AveragingModeElement(Circuits.Chips.INA226.INA226.AveragingMode averagingMode)
      {
         AveragingMode = averagingMode;
      }
   }
}
