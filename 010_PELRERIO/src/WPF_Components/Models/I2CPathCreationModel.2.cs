/*
 * Backs a view for picking an I2C path. It holds fixed lists of addresses and of enter and leave
 * values, one selection for each list, and the I2CPath being built, which is shown through its
 * text form. The constructor stores the path and fills the value lists. All selections start as
 * null until the view sets them.
 */
using System.Collections.Generic;
using PELRERIO.Cards.Path;
using PELRERIO.WPF_Components.Models.Elements;

namespace PELRERIO.WPF_Components.Models
{
   public class I2CPathCreationModel : NotifyPropertyChanged
   {
      #region Addresses
      /// <summary>
      /// Eight fixed byte values, 0x70 through 0x77, in ascending order.
      /// </summary>
      private List<ByteElement> addresses = new List<ByteElement>()
      {
         new ByteElement((byte) 0x70),
         new ByteElement((byte) 0x71),
         new ByteElement((byte) 0x72),
         new ByteElement((byte) 0x73),
         new ByteElement((byte) 0x74),
         new ByteElement((byte) 0x75),
         new ByteElement((byte) 0x76),
         new ByteElement((byte) 0x77)
      };
      public List<ByteElement> Addresses
      {
         get { return addresses; }
      }
      #endregion


      private ByteElement selectedAddress;
      public ByteElement SelectedAddress
      {
         get { return selectedAddress; }
         set
         {
            // Assigning the current selection again raises no notification, and the same check
            // guards the other two selections.
            if (value != selectedAddress)
            {
               selectedAddress = value;
               OnPropertyChanged("SelectedAddress");
            }
         }
      }

      #region I2CPath Enter
      private List<ByteElement> valuesEnter = new List<ByteElement>();
      public List<ByteElement> ValuesEnter
      {
         get { return valuesEnter; }
      }

      private ByteElement selectedValueEnter;
      public ByteElement SelectedValueEnter
      {
         get { return selectedValueEnter; }
         set
         {
            if (value != selectedValueEnter)
            {
               selectedValueEnter = value;
               OnPropertyChanged("SelectedValueEnter");
            }
         }
      }
      #endregion

      #region I2CPath Leave
      private List<ByteElement> valuesLeave = new List<ByteElement>();
      public List<ByteElement> ValuesLeave
      {
         get { return valuesLeave; }
      }

      private ByteElement selectedValueLeave;
      public ByteElement SelectedValueLeave
      {
         get { return selectedValueLeave; }
         set
         {
            if (value != selectedValueLeave)
            {
               selectedValueLeave = value;
               OnPropertyChanged("SelectedValueLeave");
            }
         }
      }
      #endregion

      #region I2CPath
      private I2CPath i2CPath;
      public I2CPath I2CPath
      {
         get { return i2CPath; }
         set
         {
            i2CPath = value;
            // Raises the change for StringI2CPath rather than for I2CPath, so bindings to the text
            // form refresh when the path is replaced.
            OnPropertyChanged("StringI2CPath");
         }
      }

      public string StringI2CPath
      {
         // The text comes from the path's ToString on every read, so a path must be set before
         // this is read.
         get { return I2CPath.ToString(); }
         // Writes are discarded.
         set { }
      }
      #endregion

      public I2CPathCreationModel(I2CPath i2CPath)
      {
         this.i2CPath = i2CPath;
         
         Init();
      }

      private void Init()
      {
         // The enter choices are zero followed by the single-bit values 1, 2, 4 and 8, while the
         // leave list gets only zero.
         valuesEnter.Add(new ByteElement((byte)0));
         valuesEnter.Add(new ByteElement((byte)1));
         valuesEnter.Add(new ByteElement((byte)2));
         valuesEnter.Add(new ByteElement((byte)4));
         valuesEnter.Add(new ByteElement((byte)8));

         valuesLeave.Add(new ByteElement((byte)0));
      }
   }
}
