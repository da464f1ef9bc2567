/*
 * Shared helpers of the sample: model and module-type names, the default IRQ wait time-out and the
 * hex form of mask values (plain hex digits, as InputValidation.ValidateHexValue reads them back).
 */
using System.Collections.Generic;

namespace Interrupt.Utility
{
    public static class AdqCommon
    {
        public const uint DefaultIrqWaitTimeoutMilliseconds = 5000;

        private static readonly Dictionary<uint, string> _moduleTypeNames = new Dictionary<uint, string>
        {
            { 0x30002, "DIO" },
            { 0x30001, "DO" },
            { 0x30000, "DI" },
            { 0x30003, "Counter" },
            { 0x30004, "External Interrupt" },
            { 0x30005, "AI" },
            { 0x30006, "AO" },
            { 0x30007, "I2C" },
            { 0x30008, "PWM" },
            { 0x30009, "FIN" },
        };

        public static string GetModuleTypeName(uint moduleType)
        {
            if (!_moduleTypeNames.TryGetValue(moduleType, out string value))
            {
                value = string.Format("0x{0:X8}", moduleType);
            }

            return value;
        }

        public static string GetModelName(string boardName)
        {
            int startIndex = boardName.IndexOf("ADQ");
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            int endIndex = boardName.IndexOf(" ", startIndex);
            if (endIndex < 0)
            {
                endIndex = boardName.Length;
            }

            return boardName.Substring(startIndex, endIndex - startIndex);
        }

        public static string FormatHexValue(uint value)
        {
            return value.ToString("X");
        }
    }
}
