/*
 * Model of one ADQ-61 board (written from its callers): the board and the last DI and DO bytes.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_61_Model : NotifyPropertyChanged
    {
        public ADQ_61 ADQ_61 { get; }

        private byte valueDI;
        public byte ValueDI { get => valueDI; set { valueDI = value; OnPropertyChanged(nameof(ValueDI)); } }

        private byte valueDO;
        public byte ValueDO { get => valueDO; set { valueDO = value; OnPropertyChanged(nameof(ValueDO)); } }

        public ADQ_61_Model(ADQ_61 aDQ_61)
        {
            ADQ_61 = aDQ_61;
        }
    }
}
