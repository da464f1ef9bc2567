/*
 * Wraps one digital output module, addressed by board and module index, and writes values to it
 * through the driver. The constructor sets identity, port width and maximum port value, builds a
 * display name and seeds default output patterns. WriteSingle sets the output direction where the
 * module type needs it, then writes. A nonzero driver result becomes text raised through
 * InfoTextChanged, so callers only see a bool.
 */
using System;
using System.Text;
using PELRERIO.Devices.Boards;
using DISingle.Utility;

namespace DOSingle.CYNOTEC
{
    public class DigitalModule
    {
        public DigitalModule(string boardName, uint boardIndex, uint moduleIndex, ref AdqDriver.ADQGeneralModuleInfo generalInfo, uint portWidthBits)
        {
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            ModuleType = generalInfo.ModuleType;
            Description = generalInfo.ModuleDescription;

            PortWidthBits = portWidthBits;
            MaxPortValue = GetMaxPortValue(portWidthBits);

            BuildModuleName(boardName);

            InitDefaultOutputValues(portWidthBits);
        }

        public event EventHandler<InfoTextChangedEventArgs> InfoTextChanged;

        public uint BoardIndex { get; }
        public uint ModuleIndex { get; }
        public uint ModuleType { get; }
        public string Description { get; }

        public uint PortWidthBits { get; }
        public uint MaxPortValue { get; }

        public string ModuleName { get; private set; }
        public uint OutputValue1 { get; set; }
        public uint OutputValue2 { get; set; }
        public uint OutputValue3 { get; set; }

        /// <summary>
        /// Gives the all-ones mask for the port width: for example, 8 bits gives (1 &lt;&lt; 8) - 1
        /// = 255. Widths of 32 or more are handled separately because C# masks a uint shift count
        /// to five bits, so 1u &lt;&lt; 32 would yield 1 and the mask 0.
        /// </summary>
        private uint GetMaxPortValue(uint widthBits)
        {
            if (widthBits >= 32)
            {
                return uint.MaxValue;
            }
            else
            {
                return (1u << (int)widthBits) - 1;
            }
        }

        public void BuildModuleName(string boardName)
        {
            ModuleName = $"{AdqCommon.GetModelName(boardName)}, Board {BoardIndex}, Module {ModuleIndex}, Type {AdqCommon.GetModuleTypeName(ModuleType)}, {PortWidthBits} Bit";
        }

        /// <summary>
        /// Seeds alternating bit patterns: for 8 bits OutputValue1 becomes 0x55 (bits 0, 2, 4, 6)
        /// and OutputValue2 becomes 0xAA (bits 1, 3, 5, 7). OutputValue3 stays 0.
        /// </summary>
        private void InitDefaultOutputValues(uint widthBits)
        {
            for (int i = 0; i < widthBits; i += 2)
            {
                OutputValue1 |= (1u << i);
            }

            for (int i = 1; i < widthBits; i += 2)
            {
                OutputValue2 |= (1u << i);
            }
        }

        /// <summary>
        /// Returns false without writing if the direction step fails; otherwise the value goes to
        /// the driver unchanged.
        /// </summary>
        public bool WriteSingle(uint value)
        {
            if (!SetDioDirectionToOutput())
            {
                return false;
            }

            uint res = AdqDriver.adqWriteSingle(BoardIndex, ModuleIndex, value);
            if (res != 0u)
            {
                SetFunctionErrorInfo(nameof(AdqDriver.adqWriteSingle), res);
            }

            return (res == 0u);
        }

        /// <summary>
        /// Only the one matching module type gets a direction call. For every other type, res stays
        /// 0 and the method reports success without touching the driver.
        /// </summary>
        private bool SetDioDirectionToOutput()
        {
            uint res = 0u;

            if (ModuleType == 196610u)
            {
                res = AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, 262145u);

                if (res != 0u)
                {
                    SetFunctionErrorInfo(nameof(AdqDriver.adqDIOSetDirection), res);
                }
            }

            return (res == 0u);
        }

        public bool ResetModule()
        {
            uint res = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);

            if (res != 0u)
            {
                SetFunctionErrorInfo(nameof(AdqDriver.adqResetModule), res);
            }

            return (res == 0u);
        }

        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append($"API-function {functionName} returned Error number: 0x{adqError:X}");

            UpdateInfoText(sb.ToString());
        }

        private void UpdateInfoText(string text)
        {
            InfoTextChangedEventArgs args = new InfoTextChangedEventArgs
            {
                InfoText = text
            };

            RaiseOnInfoTextChanged(args);
        }

        /// <summary>
        /// The message is dropped when nothing has subscribed, because the null-conditional invoke
        /// skips the call.
        /// </summary>
        protected virtual void RaiseOnInfoTextChanged(InfoTextChangedEventArgs e)
        {
            InfoTextChanged?.Invoke(this, e);
        }
    }
}
