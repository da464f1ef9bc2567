/*
 * Shared helpers of the sample: the short model name of a board and the largest I2C transfer.
 */
namespace I2CReadWrite.Utility
{
    public static class AdqCommon
    {
        /// <summary>
        /// Largest number of bytes one read or write transfers (the I2C module's buffer size).
        /// </summary>
        public const int MaxBytesReadWrite = 16;

        /// <summary>
        /// Returns the text from "ADQ" up to the next space, e.g. "ADQ-22" from "ALL ADQ-22 PCIe".
        /// </summary>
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
    }
}
