using System.Globalization;

namespace Interrupt.Utility
{
    public static class InputValidation
    {
        /// <summary>
        /// Reads hex digits without a 0x prefix (e.g. "1F"); returns an empty string when valid,
        /// otherwise the message to show.
        /// </summary>
        public static string ValidateHexValue(string textValue, out uint value)
        {
            value = 0;
            if (string.IsNullOrEmpty(textValue))
            {
                return "The value cannot be empty";
            }

            if (!uint.TryParse(textValue, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                return "The entered text \"" + textValue + "\" is not a valid hex number";
            }

            return string.Empty;
        }
    }
}
