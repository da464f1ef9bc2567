namespace PELRERIO.Cards.Constants
{
    static class ADQ_UCM_X_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte OUTPUT_INPUT = 0x60;
      
       /* Versions 1 of the card with LM75 temparature sensor */
        public const byte LM75A_Temperature_Version_1 = 0x4F;
      
       /* No adressing conflict with LM75 as I2C_mux is just after checking the card version */
        public const byte LM75A_Temperature = 0x48;
    }
}
