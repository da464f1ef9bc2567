namespace PELRERIO.Cards.Constants
{
    internal class ADQ_LB_BB_UCM_TA_Addresses
    {
        /// <summary>
        /// I2C address of the INA228 
        /// </summary>
        public const byte INA226_1 = 0x40;

        public const byte INA226_2 = 0x41;

        public const byte MUX_INAs = 0x04;

        public const byte MUX_EEPROM = 0x01;

        /// <summary>
        /// The bit in P4 where the OC A is connected to 
        /// </summary>
        public const byte OPEN_COLLECTOR_A_P4_BIT = 1;

        /// <summary>
        /// The bit in P4 where the OC B is connected to
        /// </summary>
        public const byte OPEN_COLLECTOR_B_P4_BIT = 2;

        /// <summary>
        /// The bit in P4 where the LED 1 of the CDI module cage is connected to
        /// </summary>
        public const byte LED1_P4_BIT = 4;

        /// <summary>
        /// The bit in P4 where the LED 2 of the CDI module cage is connected to
        /// </summary>
        public const byte LED2_P4_BIT = 8;
    }
}
