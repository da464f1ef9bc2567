/*
 * Defines string constants, visible only inside this assembly, that name debug categories; several
 * values contain spaces and differ from their member names.
 */
namespace PELRERIO.Cards.Constants
{
    internal static class DebugCategories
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
