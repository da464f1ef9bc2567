/*
 * Turns a list of factory data items read from a card into bindable display properties. Only the
 * list constructor fills them: it walks the items once and, going by each item's type tag, copies
 * or formats that item's fields into the properties below. A model made with the empty constructor
 * therefore stays blank. A later item of the same type overwrites the scalar fields, but each
 * calibration or ID counter item adds one more line to its text. Each Is...Valid object starts
 * null and gets a fresh object when its data arrives, so a null flag means no such item was seen.
 */
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;

namespace PELRERIO.WPF_Components.Models
{
    public class FactorySignatureModel : NotifyPropertyChanged
    {
        private string headerContent;
        private string productName;
        private ushort majorRevisionnNumber;
        private ushort minorRevisionNumber;
        
        private string serialNumber;
 
        private uint eCLevel;
        /// <summary>
        /// Carries no data of its own; it is null until the ECLevel setter assigns a new object, so
        /// only its nullness matters.
        /// </summary>
        private object isECLevelValid = null;

        /// <summary>
        /// Stays null when the ADQ_UCM item is absent, unlike ADQ_UCMUsedAs, which starts as an
        /// empty string.
        /// </summary>
        private string aDQ_UCMVersion = null;

        private string aDQ_UCMUsedAs = string.Empty;

        private uint aDQ_UCMMatchingID;
       
        /// <summary>
        /// Stays null if no ADQ_RB item arrives or if none of its version bits 0 to 2 is set.
        /// </summary>
        private string aDQ_RBVersion = null;

        private string aDQ_RBValidRelaysPattern;

        private object isADQUCM00AValid;

        private ulong adqUCM00APortTwoSerialNumber;
        private ulong adqUCM00APortFourSerialNumber;
        private ulong adqUCM00APortEightSerialNumber;

        private object isADQCDI25Valid;

        private string adqCDI25Calibration = "";

        private object isIDCounterValid;
        /// <summary>
        /// Starts null, which is harmless for the first append: C# string concatenation treats a
        /// null operand as empty.
        /// </summary>
        private string idCounter;

        private object isADQCalibrationValid;

        private string adqCalibration="";

        public FactorySignatureModel()
        {

        }

        /// <summary>
        /// Throws NullReferenceException if data is null. An empty list leaves every property at
        /// its field default. HeaderContent is never set here.
        /// </summary>
        public FactorySignatureModel(List<ItemHeader> data)
        {
            foreach (ItemHeader itemHeader in data)
            {
                // Item types with no case here are skipped silently. Each cast depends on the type
                // tag matching the object's runtime class; a mismatch throws InvalidCastException.
                switch (itemHeader.Header.type)
                {
                    case ItemHeader.ItemType.FactorySignature:
                        // Product family and serial number come through the signature's string
                        // properties, and the revisions are copied as raw ushort values.
                        FactorySignature factorySignature = (FactorySignature)itemHeader;
                        ProductName = factorySignature.Signature.StringProductFamily;
                        MajorRevisionNumber = factorySignature.Signature.majorRevisionNumber;
                        MinorRevisionNumber = factorySignature.Signature.minorRevisionNumber;
                        SerialNumber = factorySignature.Signature.StringSerialNumber;
                        break;
                    case ItemHeader.ItemType.ECLevel:
                        ECLevel eCLevel = (ECLevel)itemHeader;
                        ECLevel = eCLevel.Data.ecLevel;
                        break;
                    case ItemHeader.ItemType.ADQ_UCM:
                        ADQ_UCM aDQ_UCM = (ADQ_UCM)itemHeader;

                        // Version and usedAs are shown by their enum description text, not by
                        // their numeric values.
                        ADQ_UCMVersion = EnumDescription.GetDescription(aDQ_UCM.Data.version);
                        ADQ_UCMUsedAs = EnumDescription.GetDescription(aDQ_UCM.Data.usedAs);

                        ADQ_UCMMatchingID = aDQ_UCM.Data.matchingID;
                        break;
                    case ItemHeader.ItemType.ADQ_RB:
                        ADQ_RB aDQ_RB = (ADQ_RB)itemHeader;

                        // Bit 0 assigns rather than appends, so it replaces any text left by an
                        // earlier ADQ_RB item. Bits 1 and 2 only append.
                        if (BitOperations.GetBit((uint)aDQ_RB.Data.version, 0))
                        {
                            ADQ_RBVersion = EnumDescription.GetDescription(ADQ_RB.Version.Au_Contacts);
                        }

                        if (BitOperations.GetBit((uint)aDQ_RB.Data.version, 1))
                        {
                            // A newline is inserted only when text is already present, so entries
                            // are separated without a leading break. For example, version 5 (bits
                            // 0 and 2) gives the Au_Contacts description, a newline, then the
                            // Mounting_SCU description.
                            if (!string.IsNullOrEmpty(ADQ_RBVersion))
                            {
                                ADQ_RBVersion += Environment.NewLine;
                            }
                            ADQ_RBVersion += EnumDescription.GetDescription(ADQ_RB.Version.Mounting_Rail);
                        }

                        if (BitOperations.GetBit((uint)aDQ_RB.Data.version, 2))
                        {
                            if (!string.IsNullOrEmpty(ADQ_RBVersion))
                            {
                                ADQ_RBVersion += Environment.NewLine;
                            }
                            ADQ_RBVersion += EnumDescription.GetDescription(ADQ_RB.Version.Mounting_SCU);
                        }

                        // Shown as eight uppercase hex digits, zero-padded: a pattern of 0x1F
                        // becomes "0000001F".
                        ADQ_RBValidRelaysPattern = string.Format("{0:X8}", aDQ_RB.Data.validRelaysPattern);
                        break;
                    case ItemHeader.ItemType.ADQ_UCM_00_A:
                        ADQ_UCM_00_A aDQ_UCM_00_A = (ADQ_UCM_00_A)itemHeader;

                        // Setting the port two number also gives IsADQUCM00AValid its non-null
                        // object. The port four and eight setters do not touch the flag.
                        ADQUCM00APortTwoSerialNumber = aDQ_UCM_00_A.URNSerialNumbers.portTwoSerialNumber;
                        ADQUCM00APortFourSerialNumber = aDQ_UCM_00_A.URNSerialNumbers.portFourSerialNumber;
                        ADQUCM00APortEightSerialNumber = aDQ_UCM_00_A.URNSerialNumbers.portEightSerialNumber;

                        break;
                    case ItemHeader.ItemType.ADQ_CDI_2_5:
                        ADQ_CDI_2_5 ADQ_CDI25 = (ADQ_CDI_2_5)itemHeader;

                        // Each item adds a newline plus its text. The TrimStart removes the
                        // newline in front of the first entry: "" becomes "\r\nA" and then "A",
                        // and a second item makes "A\r\nB". It also strips any leading whitespace
                        // from the first entry's own text.
                        ADQCDI25Calibration += Environment.NewLine + ADQ_CDI25.ADQCDI25.ToString();
                        ADQCDI25Calibration = ADQCDI25Calibration.TrimStart();
                        break;
                    case ItemHeader.ItemType.ID_Counter:
                        Cards.Constants.Structures.IDCounter iD = (Cards.Constants.Structures.IDCounter)itemHeader;
                        // Builds one line per counter item in the form "ID: " + id + " + 32
                        // counter". For example, id 7 gives "ID: 7 + 32 counter". The lines are
                        // joined and trimmed the same way as the calibration text.
                        IDCounter += Environment.NewLine + "ID: " + iD.Counter.id.ToString() + " + 32 counter";
                        IDCounter = IDCounter.TrimStart();
                        break;
                    case ItemHeader.ItemType.ADQ_TCU_Calibration:
                        ADQ_CDI_TCU_Calibration aDQ_CDI_TCU_Calibration = (ADQ_CDI_TCU_Calibration)itemHeader;

                        ADQCalibration += Environment.NewLine + aDQ_CDI_TCU_Calibration.Data.ToString();
                        ADQCalibration = ADQCalibration.TrimStart();

                        break;
                    // These two types are recognised but deliberately read nothing.
                    case ItemHeader.ItemType.ADQ_CDI_PB_Data:
                        break;
                    case ItemHeader.ItemType.ADQ_CDI_PB_Resistors:
                        break;
                }
            }
        }

        #region PROPERTIES

        public string HeaderContent
        {
            get
            {
                return headerContent;
            }
            set
            {
                headerContent = value;
                OnPropertyChanged("HeaderContent");
            }
        }

        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public ushort MajorRevisionNumber
        {
            get
            {
                return majorRevisionnNumber;

            }
            set
            {
                majorRevisionnNumber = value;
                OnPropertyChanged("MajorRevisionNumber");
            }
        }

        public ushort MinorRevisionNumber
        {
            get
            {
                return minorRevisionNumber;
            }
            set
            {
                minorRevisionNumber = value;
                OnPropertyChanged("MinorRevisionNumber");
            }
        }

        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Typed as object rather than bool; null means the EC level was never set, and any
        /// non-null object means it was.
        /// </summary>
        public object IsECLevelValid
        {
            get
            {
                return isECLevelValid;
            }
            set
            {
                isECLevelValid = value;
                OnPropertyChanged("IsECLevelValid");
            }
        }
        /// <summary>
        /// The setter marks IsECLevelValid first, so that flag's change is announced before
        /// ECLevel's own.
        /// </summary>
        public uint ECLevel
        {
            get
            {
                return eCLevel;
            }
            set
            {
                eCLevel = value;
                IsECLevelValid = new object();
                OnPropertyChanged("ECLevel");
            }
        }

        public string ADQ_UCMVersion
        {
            get
            {
                return aDQ_UCMVersion;
            }
            set
            {
                aDQ_UCMVersion = value;
                OnPropertyChanged("ADQ_UCMVersion");
            }
        }

        public string ADQ_UCMUsedAs
        {
            get
            {
                return aDQ_UCMUsedAs;
            }
            set
            {
                aDQ_UCMUsedAs = value;
                OnPropertyChanged("ADQ_UCMUsedAs");
            }
        }

        public uint ADQ_UCMMatchingID
        {
            get
            {
                return aDQ_UCMMatchingID;
            }
            set
            {
                aDQ_UCMMatchingID = value;
                OnPropertyChanged("ADQ_UCMMatchingID");
            }
        }

        

        

        public string ADQ_RBVersion
        {
            get
            {
                return aDQ_RBVersion;
            }
            set
            {
                aDQ_RBVersion = value;
                OnPropertyChanged("ADQ_RBVersion");
            }
        }

        public string ADQ_RBValidRelaysPattern
        {
            get
            {
                return aDQ_RBValidRelaysPattern;
            }
            set
            {
                aDQ_RBValidRelaysPattern = value;
                OnPropertyChanged("ADQ_RBValidRelaysPattern");
            }
        }

        public object IsADQUCM00AValid
        {
            get
            {
                return isADQUCM00AValid;
            }
            set
            {
                isADQUCM00AValid = value;
                OnPropertyChanged("IsADQUCM00AValid");
            }
        }

        /// <summary>
        /// This setter alone marks IsADQUCM00AValid, and it does so before storing the value and
        /// announcing the change.
        /// </summary>
        public ulong ADQUCM00APortTwoSerialNumber
        {
            get
            {
                return adqUCM00APortTwoSerialNumber;
            }
            set
            {
                IsADQUCM00AValid = new object();
                adqUCM00APortTwoSerialNumber = value;
                OnPropertyChanged("ADQUCM00APortTwoSerialNumber");
            }
        }

        public ulong ADQUCM00APortFourSerialNumber
        {
            get
            {
                return adqUCM00APortFourSerialNumber;
            }
            set
            {
                adqUCM00APortFourSerialNumber = value;
                OnPropertyChanged("ADQUCM00APortFourSerialNumber");
            }
        }

        public ulong ADQUCM00APortEightSerialNumber
        {
            get
            {
                return adqUCM00APortEightSerialNumber;
            }
            set
            {
                adqUCM00APortEightSerialNumber = value;
                OnPropertyChanged("ADQUCM00APortEightSerialNumber");
            }
        }

        public object IsADQCDI25Valid
        {
            get
            {
                return isADQCDI25Valid;
            }
            set
            {
                isADQCDI25Valid = value;
                OnPropertyChanged("IsADQCDI25Valid");
            }
        }

        /// <summary>
        /// Holds one line per ADQ_CDI_2_5 item, built by the constructor's append-and-trim step.
        /// Assigning it also stores a new object in isADQCDI25Valid.
        /// </summary>
        public string ADQCDI25Calibration
        {
            get
            {
                return adqCDI25Calibration;
            }
            set
            {
                isADQCDI25Valid = new object();
                adqCDI25Calibration = value;
                OnPropertyChanged("ADQCDI25Calibration");
            }
        }


        public object IsIDCounterValid
        {
            get
            {
                return isIDCounterValid;
            }
            set
            {
                isIDCounterValid = new object();
                isIDCounterValid = value;
                OnPropertyChanged("IsIDCounterValid");
            }
        }

        /// <summary>
        /// Holds the joined counter lines. Assigning it also stores a new object in
        /// isIDCounterValid.
        /// </summary>
        public string IDCounter
        {
            get
            {
                return idCounter;
            }
            set
            {
                isIDCounterValid = new object();
                idCounter = value;
                OnPropertyChanged("IDCounter");
            }
        }

        public object IsADQCalibrationValid
        {
            get
            {
                return isADQCalibrationValid;
            }
            set
            {
                isADQCalibrationValid = value;
                OnPropertyChanged("IsADQCalibrationValid");
            }
        }

        /// <summary>
        /// Holds one line per TCU calibration item. Assigning it also stores a new object in
        /// isADQCalibrationValid.
        /// </summary>
        public string ADQCalibration
        {
            get
            {
                return adqCalibration;
            }
            set
            {
                isADQCalibrationValid = new object();
                adqCalibration = value;
                OnPropertyChanged("ADQCalibration");
            }
        }




        #endregion

    }
}
