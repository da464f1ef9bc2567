/*
 * Drives the main window through data binding: controls bind to its properties and commands, and
 * each command calls the selected I2cModule and then writes the outcome to InfoText, the
 * timestamped log. Init must run after construction and before I2cModules or IsI2cModuleAvailable
 * are read, because it creates the ModuleLocator they read through, and it selects the first
 * module if any exist. Driver errors reach the log by events rather than return values: the
 * locator and the selected module raise PropertyChanged, and MainViewModel_PropertyChanged appends
 * their text. Hex input is parsed here, and each accepted entry is kept in a history list for the
 * combo boxes.
 */
using I2CReadWrite.Utility;
using I2CReadWrite.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;


namespace I2CReadWrite.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public MainViewModel()
        {
            // Commands are built in the constructor, before Init, so bindings to them resolve at
            // once and SelectedModule's setter can raise CanExecuteChanged on them.
            InitCommands();
        }

        private void InitCommands()
        {
            ResetModuleCommand = new RelayCommand(ResetModuleExecute, CanResetModuleExecute);
            SetI2cSlaveAddressCommand = new RelayCommand(SetI2cSlaveAddressExecute, CanSetI2cSlaveAddressExecute);
            I2cReadCommand = new RelayCommand(I2cReadBytesExecute, CanI2cReadBytesExecute);
            I2cWriteCommand = new RelayCommand(I2cWriteBytesExecute, CanI2cWriteBytesExecute);
            I2cWriteThenReadCommand = new RelayCommand(I2cWriteThenReadExecute, CanI2cWriteThenReadExecute);
            ClearInfoTextCommand = new RelayCommand(ClearInfoTextExecute);
            CloseCommand = new RelayCommand(CloseApplicationExecute);
        }

        public void Init()
        {
            // Passing the handler at construction means any InfoText change the locator raises
            // from here on is appended to the log through MainViewModel_PropertyChanged.
            _moduleLocator = new ModuleLocator(MainViewModel_PropertyChanged);
            _moduleLocator.InitModuleLocator();

            // Only when at least one module was found; otherwise SelectedModule stays null and
            // every command except clear and close stays disabled.
            if (IsI2cModuleAvailable)
                SelectedModule = I2cModules[0];
        }

        #region Data Bindings

        #region InfoText

        /// <summary>
        /// Changed only through AppendInfoText and ClearInfoTextExecute, which raise the change
        /// notification themselves because this auto-property does not.
        /// </summary>
        public string InfoText { get; private set; } = string.Empty;

        #endregion

        #region I2c Slave Address

        public List<I2cModule> I2cModules
        {
            get { return _moduleLocator.I2cModules; }
        }

        public I2cModule SelectedModule
        {
            get
            {
                return _selectedModule;
            }

            set
            {
                // Returning early for the same module keeps the handler from being attached twice,
                // which would log each module error twice.
                if (_selectedModule == value)
                    return;

                // Detaching matters because the handler reads _selectedModule.ModuleInfoText, so
                // an event from an old module would otherwise log the new module's text.
                if (_selectedModule != null)
                    _selectedModule.PropertyChanged -= MainViewModel_PropertyChanged;

                _selectedModule = value;

                if (_selectedModule != null)
                    _selectedModule.PropertyChanged += MainViewModel_PropertyChanged;

                // Enable RelayCommand buttons
                ResetModuleCommand.RaiseCanExecuteChanged();
                SetI2cSlaveAddressCommand.RaiseCanExecuteChanged();
                I2cReadCommand.RaiseCanExecuteChanged();
                I2cWriteCommand.RaiseCanExecuteChanged();
                I2cWriteThenReadCommand.RaiseCanExecuteChanged();

                NotifyPropertyChanged("SelectedModule");
                // ModuleDescription is derived from the selected module, so its binding must be
                // told separately.
                NotifyPropertyChanged("ModuleDescription");
            }
        }

        private bool CanResetModuleExecute(object obj)
        {
            return _selectedModule != null;
        }

        private void ResetModuleExecute(object obj)
        {
            // On failure ResetModule has already set ModuleInfoText, which the handler logs, so
            // only success is reported here.
            if (_selectedModule.ResetModule())
            {
                AppendInfoText(string.Format("Reset board {0}, module {1}", _selectedModule.BoardIndex, _selectedModule.ModuleIndex));
            }            
        }

        private bool CanSetI2cSlaveAddressExecute(object obj)
        {
            return CanUseI2cModule;
        }
        
        private void SetI2cSlaveAddressExecute(object obj)
        {
            try
            {
                // Parsing throws FormatException for empty or non-hex text and OverflowException
                // above FFFFFFFF; the catch below turns either into a log line.
                uint slaveAddress = SetNewSlaveAddressValue();

                if (_selectedModule.SetSlaveAddress(slaveAddress))
                {
                    AppendInfoText(string.Format("Board {0}, module {1}, I2C slave address set to 0x{2:X}",
                                                _selectedModule.BoardIndex, _selectedModule.ModuleIndex, slaveAddress));
                }
            }
            catch (Exception e)
            {
                AppendInfoText("Error setting slave address:" + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Common for i2cRead, i2cWrite and i2cWriteThenRead
        /// </summary>
        private uint SetNewSlaveAddressValue()
        {
            // The text is read as bare hex digits without a 0x prefix; the history stores the
            // reformatted value, so '0a', 'A' and '00A' all become 'A' and share one entry.
            uint slaveAddress = UInt32.Parse(_newI2cAddress, NumberStyles.AllowHexSpecifier);
            string slaveAddressString = slaveAddress.ToString("X");

            if (!_i2cAddresses.Contains(slaveAddressString))
                _i2cAddresses.Add(slaveAddressString);

            // Selecting the normalized entry makes the combo box show the address just sent.
            SelectedI2cAddress = slaveAddressString;

            return slaveAddress;
        }

        public IEnumerable<string> I2cAddresses
        {
            get { return _i2cAddresses; }
        }

        public string SelectedI2cAddress
        {
            get
            {
                return _selectedI2cAddress;
            }

            set
            {
                if (_selectedI2cAddress != value)
                {
                    _selectedI2cAddress = value;
                    NotifyPropertyChanged("SelectedI2cAddress");
                }
            }
        }

        /// <summary>
        /// The box text reads back the selected history entry, while typed text goes to
        /// _newI2cAddress; null or empty input is ignored, so the last typed address stays in use.
        /// </summary>
        public string NewI2cAddress
        {
            get
            {
                return _selectedI2cAddress;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                    _newI2cAddress = value;
            }
        }

        #endregion

        #region Read/ write bytes

        #region i2cRead

        private bool CanI2cReadBytesExecute(object obj)
        {
            return _selectedModule != null;
        }

        private void I2cReadBytesExecute(object obj)
        {
            // The combo box index is zero-based, so index 0 requests 1 byte and index 3 requests
            // 4.
            if (_selectedModule.Read((uint)(_i2cReadNumBytesSelectedIndex + 1)))
                DisplayBytes("Read", _selectedModule.BytesRead);
        }

        private void DisplayBytes(string readOrWriteOperation, byte[] bytes)
        {
            // Builds one line such as 'Read 2 bytes: hex 0A FF' from {0x0A, 0xFF}: each byte
            // becomes two uppercase hex digits and a space, and TrimEnd drops the last space.
            string output = GetOperationDescription(readOrWriteOperation, bytes.Length);

            foreach (byte b in bytes)
            {
                output += string.Format("{0:X2} ", b);
            }

            AppendInfoText(output.TrimEnd());
        }

        private static string GetOperationDescription(string operation, int len)
        {
            // Singular only for exactly one byte; 0 or several give 'bytes:'.
            return operation + " " + len.ToString() + (len == 1 ? " byte:" : " bytes:") + " hex ";
        }

        public int I2cReadNumBytesSelectedIndex
        {
            get
            {
                return _i2cReadNumBytesSelectedIndex;
            }

            set
            {
                if (_i2cReadNumBytesSelectedIndex != value)
                {
                    _i2cReadNumBytesSelectedIndex = value;
                    NotifyPropertyChanged("I2cReadNumBytesSelectedIndex");
                }
            }
        }

        #endregion

        #region i2cWrite

        public IEnumerable<string> BytesToWrite
        {
            get { return _bytesToWrite; }
        }

        public string SelectedBytesToWrite
        {
            get
            {
                return _selectedBytesToWriteText;
            }

            set
            {
                if (_selectedBytesToWriteText != value)
                {
                    _selectedBytesToWriteText = value;
                    NotifyPropertyChanged("SelectedBytesToWrite");
                }
            }
        }

        /// <summary>
        /// Typed text is stored unchecked; the getter returns the selected history entry, so the
        /// box shows what was last written or picked.
        /// </summary>
        public string NewBytesToWrite
        {
            get
            {
                return _selectedBytesToWriteText;
            }

            set
            {
                _newBytesToWrite = value;
            }
        }

        private bool CanI2cWriteBytesExecute(object obj)
        {
            return _selectedModule != null;
        }

        private void I2cWriteBytesExecute(object obj)
        {
            // Trimming first means input of only spaces is reported as empty rather than parsed.
            string bytesToWrite = _newBytesToWrite.Trim();

            if (string.IsNullOrEmpty(bytesToWrite))
            {
                AppendInfoText("Please enter bytes to write.");
                return;
            }

            // Null means GetByteArrayToWrite has already logged the reason, so nothing more is
            // written.
            byte[] bytes = GetByteArrayToWrite(bytesToWrite);

            if (bytes != null)
                WriteBytesToModule(bytesToWrite, bytes);
        }

        private void WriteBytesToModule(string bytesToWrite, byte[] bytes)
        {
            // History is updated only after the driver accepts the write, so rejected input never
            // enters the list; the raw text is stored, so '1a 2b' and '1A 2B' become separate
            // entries.
            if (_selectedModule.Write(bytes))
            {
                UpdateBytesToWriteProperties(bytesToWrite);
                DisplayBytes("Wrote", bytes);
            }
        }

        private byte[] GetByteArrayToWrite(string bytesToWrite)
        {
            // Take care of multiple blanks between bytes         
            string[] hexBytes = bytesToWrite.Trim().Split(null as char[], StringSplitOptions.RemoveEmptyEntries);

            // The count is checked before parsing, so too many elements are rejected even if each
            // is valid hex.
            int len = hexBytes.Length;

            if (len == 0 || len > AdqCommon.MaxBytesReadWrite)
            {
                AppendInfoText(string.Format("Input error: {0} elements found. Only 1...{1} bytes can be written.", len, AdqCommon.MaxBytesReadWrite));
                return null;
            }

            byte[] bytes = new byte[len];

            for (int i = 0; i < len; i++)
            {
                // Each element must be hex without a 0x prefix and at most FF: '1A  2b 3' gives
                // {0x1A, 0x2B, 0x03}, while '100' overflows a byte and 'G1' is not hex, so either
                // stops the whole input at that element.
                bool err = !byte.TryParse(hexBytes[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out bytes[i]);

                if (err)
                {
                    AppendInfoText(string.Format("Error parsing element '{0}' as byte.", hexBytes[i]));
                    return null;
                }
            }

            return bytes;
        }

        private void UpdateBytesToWriteProperties(string bytesToWrite)
        {
            if (!_bytesToWrite.Contains(bytesToWrite))
                _bytesToWrite.Add(bytesToWrite);

            SelectedBytesToWrite = bytesToWrite;
        }       

        #endregion

        #region i2cWriteThenRead

        public IEnumerable<string> BytesToWriteBeforeRead
        {
            get { return _bytesToWriteBeforeRead; }
        }

        private bool CanI2cWriteThenReadExecute(object obj)
        {
            return _selectedModule != null;
        }

        private void I2cWriteThenReadExecute(object obj)
        {
            string bytesToWrite = _newBytesToWriteBeforeRead.Trim();

            if (string.IsNullOrEmpty(bytesToWrite))
            {
                AppendInfoText("Please enter bytes to write.");
                return;
            }

            byte[] bytes = GetByteArrayToWrite(bytesToWrite);

            // The && keeps the driver call from running when parsing failed; the read count is the
            // zero-based index plus one, as for a plain read.
            if (bytes != null && _selectedModule.WriteThenRead(bytes, (uint)(_i2cNumBytesToReadAfterWriteSelectedIndex + 1)))
            {
                UpdateBytesToWriteBeforeReadProperties(bytesToWrite);
                // Written bytes are logged before the bytes read back, which WriteThenRead left in
                // BytesRead.
                DisplayBytes("Wrote", bytes);
                DisplayBytes("Then read", _selectedModule.BytesRead);
            }
        }

        private void UpdateBytesToWriteBeforeReadProperties(string bytesToWrite)
        {
            if (!_bytesToWriteBeforeRead.Contains(bytesToWrite))
                _bytesToWriteBeforeRead.Add(bytesToWrite);

            SelectedBytesToWriteBeforeRead = bytesToWrite;
        }

        public string SelectedBytesToWriteBeforeRead
        {
            get
            {
                return _selectedBytesToWriteBeforeReadText;
            }

            set
            {
                if (_selectedBytesToWriteBeforeReadText != value)
                {
                    _selectedBytesToWriteBeforeReadText = value;
                    NotifyPropertyChanged("SelectedBytesToWriteBeforeRead");
                }
            }
        }

        public string NewBytesToWriteBeforeRead
        {
            get
            {
                return _selectedBytesToWriteBeforeReadText;
            }

            set
            {
                _newBytesToWriteBeforeRead = value;
            }
        }

        public int I2cNumBytesToReadAfterWriteSelectedIndex
        {
            get
            {
                return _i2cNumBytesToReadAfterWriteSelectedIndex;
            }

            set
            {
                if (_i2cNumBytesToReadAfterWriteSelectedIndex != value)
                {
                    _i2cNumBytesToReadAfterWriteSelectedIndex = value;
                    NotifyPropertyChanged("I2cNumBytesToReadAfterWriteSelectedIndex");
                }
            }
        }

        #endregion

        #endregion

        #region Module Info

        /// <summary>
        /// Reads through _moduleLocator, so it is valid only after Init.
        /// </summary>
        public bool IsI2cModuleAvailable
        {
            get { return _moduleLocator.I2cModules.Count > 0; }
        }

        /// <summary>
        /// Same condition as the other Can checks; the slave address command's enablement goes
        /// through it.
        /// </summary>
        public bool CanUseI2cModule
        {
            get { return _selectedModule != null; }
        }

        public string ModuleDescription
        {
            get
            {
                if (_selectedModule == null)
                    return string.Empty;

                return _selectedModule.Description;
            }
        }

        #endregion

        #region Commands

        public RelayCommand ResetModuleCommand { get; private set; }

        public RelayCommand SetI2cSlaveAddressCommand { get; private set; }

        public RelayCommand I2cReadCommand { get; private set; }

        public RelayCommand I2cWriteCommand { get; private set; }

        public RelayCommand I2cWriteThenReadCommand { get; private set; }

        public RelayCommand ClearInfoTextCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        #endregion

        #endregion

        #region Methods

        private void ClearInfoTextExecute(object obj)
        {
            InfoText = string.Empty;
            NotifyPropertyChanged("InfoText");
        }

        private void AppendInfoText(string text)
        {
            // A newline goes only between entries, so the log never starts with a blank line, also
            // after clearing.
            if (InfoText != string.Empty)
                InfoText += Environment.NewLine;

            // The timestamp uses the current culture's long time format.
            InfoText += "[" + DateTime.Now.ToLongTimeString() + "] " + text;
            NotifyPropertyChanged("InfoText");
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shared by the locator and the selected module; the property name tells which source
        /// changed, and its text is appended as it is.
        /// </summary>
        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InfoText")
                AppendInfoText(_moduleLocator.InfoText);
            else if (e.PropertyName == "ModuleInfoText")
                AppendInfoText(_selectedModule.ModuleInfoText);
        }

        private void CloseApplicationExecute(object obj)
        {
            // Closing the main window ends the application under WPF's default shutdown mode,
            // which App.xaml leaves unchanged.
            Application.Current.MainWindow.Close();
        }

        #endregion

        #region Private variables

        private ModuleLocator _moduleLocator;

        // I2C slave address
        private I2cModule _selectedModule;
        /// <summary>
        /// ObservableCollection lets bound combo boxes show added history entries without a
        /// property notification.
        /// </summary>
        private readonly ObservableCollection<string> _i2cAddresses = new ObservableCollection<string>();
        /// <summary>
        /// Starts empty, so setting an address before any input fails in UInt32.Parse and is logged
        /// by the caller's catch.
        /// </summary>
        private string _newI2cAddress = string.Empty;
        private string _selectedI2cAddress;

        // i2cRead
        private int _i2cReadNumBytesSelectedIndex;

        // i2cWrite
        private readonly ObservableCollection<string> _bytesToWrite = new ObservableCollection<string>();
        private string _newBytesToWrite = string.Empty;
        private string _selectedBytesToWriteText;

        // i2cWriteThenRead
        private readonly ObservableCollection<string> _bytesToWriteBeforeRead = new ObservableCollection<string>();
        private string _newBytesToWriteBeforeRead = string.Empty;
        private string _selectedBytesToWriteBeforeReadText;
        private int _i2cNumBytesToReadAfterWriteSelectedIndex;
        
        #endregion
    }
}
