/*
 * Holds the settings the user picks for an INA226 chip: averaging mode, bus and shunt conversion
 * times, alert function and alert limit, plus fixed label texts. Each setting with fixed choices
 * pairs a list of element wrappers with a selected element. The enum-typed properties translate
 * between an INA226 value and the matching element, so code can read or load chip values while the
 * view binds to the lists and selections. Selections start as null, so a value must be selected,
 * or assigned through the enum property, before the enum getters are read.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.WPF_Components.Models.Elements;

namespace PELRERIO.WPF_Components.Models
{
   public class INA226ConfigurationModel : NotifyPropertyChanged
   {
      #region Averaging mode
      /// <summary>
      /// All eight averaging modes from A1 to A1024, in ascending order, each wrapped for display
      /// by its description.
      /// </summary>
      private List<AveragingModeElement> averagingModes = new List<AveragingModeElement>() 
      {
         new AveragingModeElement(INA226.AveragingMode.A1),
         new AveragingModeElement(INA226.AveragingMode.A4),
         new AveragingModeElement(INA226.AveragingMode.A16),
         new AveragingModeElement(INA226.AveragingMode.A64),
         new AveragingModeElement(INA226.AveragingMode.A128),
         new AveragingModeElement(INA226.AveragingMode.A256),
         new AveragingModeElement(INA226.AveragingMode.A512),
         new AveragingModeElement(INA226.AveragingMode.A1024)
      };
      public List<AveragingModeElement> AveragingModes
      {
         get { return averagingModes; }
      }

      /// <summary>
      /// Set by the view or by the AveragingMode setter, and null at first.
      /// </summary>
      private AveragingModeElement selectedAveragingMode;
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
      /// The getter reads the enum from the current selection. The setter scans AveragingModes and
      /// selects the first element holding that value, which raises SelectedAveragingMode. A value
      /// not in the list leaves the selection unchanged and raises nothing.
      /// </summary>
      public INA226.AveragingMode AveragingMode
      {
         get { return SelectedAveragingMode.AveragingMode; }
         set
         {
            foreach (AveragingModeElement item in AveragingModes)
            {
               if(item.AveragingMode == value)
               {
                  SelectedAveragingMode = item;
                  return;
               }
            }
         }
      }
      #endregion


      #region Bus conversion time
      /// <summary>
      /// Eight conversion times, from CT140MicroSec up to CT8Dot244MilliSec.
      /// </summary>
      private List<ConversionTimeElement> busConversionTimes = new List<ConversionTimeElement>()
      {
         new ConversionTimeElement(INA226.ConversionTime.CT140MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT204MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT332MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT588MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT1Dot1MilliSec),
         new ConversionTimeElement(INA226.ConversionTime.CT2Dot116MilliSec),
         new ConversionTimeElement(INA226.ConversionTime.CT4Dot156MilliSec),
         new ConversionTimeElement(INA226.ConversionTime.CT8Dot244MilliSec)
      };
      public List<ConversionTimeElement> BusConversionTimes
      {
         get { return busConversionTimes; }
      }

      private ConversionTimeElement selectedBusConversionTime;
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
      /// Uses the same lookup as AveragingMode, but over BusConversionTimes; for example, assigning
      /// CT1Dot1MilliSec selects the fifth element.
      /// </summary>
      public INA226.ConversionTime BusConversionTime
      {
         get { return SelectedBusConversionTime.ConversionTime; }
         set
         {
            foreach (ConversionTimeElement item in BusConversionTimes)
            {
               if(item.ConversionTime == value)
               {
                  SelectedBusConversionTime = item;
                  return;
               }
            }
         }
      }
      #endregion

      #region Shunt conversion time
      /// <summary>
      /// A separate list with the same eight entries, so the shunt selection is held by its own
      /// element objects and is independent of the bus selection.
      /// </summary>
      private List<ConversionTimeElement> shuntConversionTimes = new List<ConversionTimeElement>()
      {
         new ConversionTimeElement(INA226.ConversionTime.CT140MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT204MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT332MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT588MicroSec),
         new ConversionTimeElement(INA226.ConversionTime.CT1Dot1MilliSec),
         new ConversionTimeElement(INA226.ConversionTime.CT2Dot116MilliSec),
         new ConversionTimeElement(INA226.ConversionTime.CT4Dot156MilliSec),
         new ConversionTimeElement(INA226.ConversionTime.CT8Dot244MilliSec)
      };
      public List<ConversionTimeElement> ShuntConversionTimes
      {
         get { return shuntConversionTimes; }
      }

      private ConversionTimeElement selectedShuntConversionTime;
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
      /// Searches only ShuntConversionTimes, so an element from the bus list is never selected
      /// here.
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
      #endregion

      #region Alert function
      /// <summary>
      /// Three alert choices: None, SOL and SUL. Unlike the settings above, no enum-typed property
      /// wraps this selection.
      /// </summary>
      private List<AlertFunctionElement> alertFunctions = new List<AlertFunctionElement>()
      {
         new AlertFunctionElement(INA226.AlertFunction.None),
         new AlertFunctionElement(INA226.AlertFunction.SOL),
         new AlertFunctionElement(INA226.AlertFunction.SUL)
      };
      public List<AlertFunctionElement> AlertFunctions
      {
         get { return alertFunctions; }
      }

      private AlertFunctionElement selectedAlertFunction;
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
      #endregion

      #region Alert limit
      private double alertLimit;
      /// <summary>
      /// Stored as a double but exposed as a string for text input. The getter always shows three
      /// decimal places, so 2.5 reads as 2.500, and both formatting and parsing follow the current
      /// culture.
      /// </summary>
      public string AlertLimit
      {
         get { return String.Format("{0:0.000}", alertLimit); }
         set
         {
            // When parsing fails, TryParse sets alertLimit to 0. The change is raised either way,
            // so the text box then shows 0.000.
            Double.TryParse(value, out alertLimit);
            OnPropertyChanged("AlertLimit");
         }
      }
      #endregion

      #region Unsettable properties
      /// <summary>
      /// Label texts, set only by a constructor.
      /// </summary>
      public string StringBusConversionTime { get; private set; }

      public string StringShuntConversionTime { get; private set; }

      public string StringAlertLimitUnit { get; private set; }
      #endregion

      #region Constructor and Init
      /// <summary>
      /// Supplies all three labels. The two-argument overload leaves StringAlertLimitUnit null, and
      /// the parameterless one uses fixed English texts with n.a. as the unit.
      /// </summary>
      public INA226ConfigurationModel(string stringBusConversionTime, string stringShuntConversionTime, string stringAlertLimitUnit)
      {
         StringBusConversionTime = stringBusConversionTime;
         StringShuntConversionTime = stringShuntConversionTime;
         StringAlertLimitUnit = stringAlertLimitUnit;
      }

      public INA226ConfigurationModel(string stringBusConversionTime, string stringShuntConversionTime)
      {
         StringBusConversionTime = stringBusConversionTime;
         StringShuntConversionTime = stringShuntConversionTime;
      }

      public INA226ConfigurationModel()
      {
         StringBusConversionTime = "Bus conversion time";
         StringShuntConversionTime = "Shunt conversion time";
         StringAlertLimitUnit = "n.a.";
      }
      #endregion
   }
}
