/*
 * Category labels for debug output; several contain spaces, so code that filters or compares them
 * must use the exact text.
 */
namespace PELRERIO.Cards.Constants
{
    static class DebugCategories
    {
        public const string I2C = "I2C";
        public const string Exception = "Exception";
        public const string Sleep = "Sleep";
        public const string NewI2CBoard = "New I2C board";
        public const string NewADQModule = "New ADQ module";
        public const string FunctionCall = "Function call";
        public const string FunctionExit = "Function exit";
        public const string Networking = "Networking";
    }
}
