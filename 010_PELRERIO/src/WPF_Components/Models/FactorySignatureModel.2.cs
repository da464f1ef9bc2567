/*
 * Turns a list of item records read from a card into display properties for its factory signature,
 * EC level, GALLETEC_UCM and GALLETEC_RB data. The list constructor walks the items once and
 * switches on each header type. It casts each item to its concrete record and copies or formats
 * its fields into the properties, so every assignment raises PropertyChanged. Items of any other
 * type are skipped, and properties whose item is absent keep their defaults. The parameterless
 * constructor leaves every property at its default for the view to fill.
 */
using System;
using System.Collections.Generic;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;

namespace PELRERIO.WPF_Components.Models
{
   public class FactorySignatureModel : NotifyPropertyChanged
   {
      #region HeaderContent
      private string headerContent;
      public string HeaderContent
      {
         get { return headerContent; }
         set 
         { 
            headerContent = value;
            OnPropertyChanged("HeaderContent");
         }
      }
      #endregion
      #region ProductName
      private string productName;
      public string ProductName
      {
         get { return productName; }
         set 
         {
            productName = value;
            OnPropertyChanged("ProductName");
         }
      }
      #endregion
      #region MajorRevisionNumber
      private ushort majorRevisionnNumber;
      public ushort MajorRevisionNumber
      {
         get { return majorRevisionnNumber; }
         set 
         {
            majorRevisionnNumber = value;
            OnPropertyChanged("MajorRevisionNumber");
         }
      }
      #endregion
      #region MinorRevisionNumber
      private ushort minorRevisionNumber;
      public ushort MinorRevisionNumber
      {
         get { return minorRevisionNumber; }
         set 
         {
            minorRevisionNumber = value;
            OnPropertyChanged("MinorRevisionNumber");
         }
      }
      #endregion
      #region SerialNumber
      private string serialNumber;
      public string SerialNumber
      {
         get { return serialNumber; }
         set 
         { 
            serialNumber = value;
            OnPropertyChanged("SerialNumber");
         }
      }
      #endregion
      #region IsECLevelValid
      /// <summary>
      /// Typed as object and used only for presence: it stays null until ECLevel is assigned, and
      /// then it holds a fresh object.
      /// </summary>
      private object isECLevelValid;
      public object IsECLevelValid
      {
         get { return isECLevelValid; }
         set 
         {
            isECLevelValid = value;
            OnPropertyChanged("IsECLevelValid");
         }
      }
      #endregion
      #region ECLevel
      private uint eCLevel;
      public uint ECLevel
      {
         get { return eCLevel; }
         set 
         {
            eCLevel = value;
            // Marks the EC level as present on every assignment, including a value of 0, since no
            // check is made.
            IsECLevelValid = new object();
            OnPropertyChanged("ECLevel");
         }
      }
      #endregion
      #region GALLETEC_UCMVersion
      private string galleTec_UCMVersion;
      public string GALLETEC_UCMVersion
      {
         get { return galleTec_UCMVersion; }
         set 
         { 
            galleTec_UCMVersion = value;
            OnPropertyChanged("GALLETEC_UCMVersion");
         }
      }
      #endregion
      #region GALLETEC_UCMUsedAs
      /// <summary>
      /// Starts as an empty string, unlike the other text properties, which start as null.
      /// </summary>
      private string galleTec_UCMUsedAs = String.Empty;
      public string GALLETEC_UCMUsedAs
      {
         get { return galleTec_UCMUsedAs; }
         set 
         {
            galleTec_UCMUsedAs = value;
            OnPropertyChanged("GALLETEC_UCMUsedAs");
         }
      }
      #endregion
      #region GALLETEC_UCMMatchingID
      private uint galleTec_UCMMatchingID;
      public uint GALLETEC_UCMMatchingID
      {
         get { return galleTec_UCMMatchingID; }
         set 
         { 
            galleTec_UCMMatchingID = value;
            OnPropertyChanged("GALLETEC_UCMMatchingID");
         }
      }
      #endregion
      #region GALLETEC_RBVersion
      private string galleTec_RBVersion;
      public string GALLETEC_RBVersion
      {
         get { return galleTec_RBVersion; }
         set 
         {
            galleTec_RBVersion = value;
            OnPropertyChanged("GALLETEC_RBVersion");
         }
      }
      #endregion
      #region GALLETEC_RBValidRelaysPattern
      private string galleTec_RBValidRelaysPattern;
      public string GALLETEC_RBValidRelaysPattern
      {
         get { return galleTec_RBValidRelaysPattern; }
         set 
         { 
            galleTec_RBValidRelaysPattern = value;
            OnPropertyChanged("GALLETEC_RBValidRelaysPattern");
         }
      }
      #endregion

      #region Constructor
      public FactorySignatureModel()
      {
         
      }
      /// <summary>
      /// Each item's runtime class must match its header type, because the cast is chosen from
      /// Header.type alone.
      /// </summary>
      public FactorySignatureModel(List<ItemHeader> data)
      {
         foreach (var item in data)
         {
            switch (item.Header.type)
            {
               case ItemHeader.ItemType.FactorySignature:
                  // Product family and serial number come from the Signature's string properties,
                  // and the two revision numbers are copied as ushort values.
                  FactorySignature factorySignature = (FactorySignature)item;
                  ProductName = factorySignature.Signature.StringProductFamily;
                  MajorRevisionNumber = factorySignature.Signature.majorRevisionNumber;
                  MinorRevisionNumber = factorySignature.Signature.minorRevisionNumber;
                  SerialNumber = factorySignature.Signature.StringSerialNumber;
                  break;
               case ItemHeader.ItemType.ECLevel:
                  ECLevel eCLevel = (ECLevel)item;
                  // Assigning through the property also sets IsECLevelValid.
                  ECLevel = eCLevel.Data.ecLevel;
                  break;
               case ItemHeader.ItemType.GALLETEC_UCM:
                  GALLETEC_UCM galleTec_UCM = (GALLETEC_UCM)item;
                  // Version and usage are shown as the text GetDescription returns for each value,
                  // while the matching ID stays numeric.
                  GALLETEC_UCMVersion = galleTec_UCM.Data.version.GetDescription();
                  GALLETEC_UCMUsedAs = galleTec_UCM.Data.usedAs.GetDescription();
                  GALLETEC_UCMMatchingID = galleTec_UCM.Data.matchingID;
                  break;
               case ItemHeader.ItemType.GALLETEC_RB:
                  GALLETEC_RB galleTec_RB = (GALLETEC_RB)item;
                  // Builds a multi-line version text from three GetBit checks on positions 0, 1
                  // and 2 of version, and each passing check adds one description. For example, if
                  // positions 0 and 2 pass, the result is the Au_Contacts description, a newline,
                  // and then the Mounting_SCU description.
                  if (BitOperations.GetBit((uint)galleTec_RB.Data.version, 0))
                  {
                     // For position 0 the text is assigned, not appended.
                     GALLETEC_RBVersion = GALLETEC_RB.Version.Au_Contacts.GetDescription();
                  }
                  if (BitOperations.GetBit((uint)galleTec_RB.Data.version, 1))
                  {
                     // A newline is inserted only when text already exists, so the first
                     // description never starts with an empty line. Appending to a null string
                     // yields just the appended text.
                     if (!String.IsNullOrEmpty(GALLETEC_RBVersion))
                     {
                        GALLETEC_RBVersion += Environment.NewLine;
                     }
                     GALLETEC_RBVersion += GALLETEC_RB.Version.Mounting_Rail.GetDescription();
                  }
                  if (BitOperations.GetBit((uint)galleTec_RB.Data.version, 2))
                  {
                     if (!String.IsNullOrEmpty(GALLETEC_RBVersion))
                     {
                        GALLETEC_RBVersion += Environment.NewLine;
                     }
                     GALLETEC_RBVersion += GALLETEC_RB.Version.Mounting_SCU.GetDescription();
                  }
                  // Formats the relay pattern as eight uppercase hexadecimal digits with leading
                  // zeros, so 0x1F becomes 0000001F.
                  GALLETEC_RBValidRelaysPattern = String.Format("{0:X8}", galleTec_RB.Data.validRelaysPattern);
                  break;
               default:
                  break;
            }
         }
      }
      #endregion
   }
}
