/*
 * Holds the displayed temperature of a board's LM75A sensor and lets callers enter and leave the
 * I2C path that reaches it.
 */
using System;
using PELRERIO.Circuits.Chips.LM75A;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class CDI_BoardTempModel : NotifyPropertyChanged
    {
        public CDI_BoardTempModel(LM75A chiplM75A, PELRERIO.Cards.Path.I2CPath i2cPath = null)
        {
            this.ChipLM75A = chiplM75A;
            this.i2cPath = i2cPath;
            this.Stream = true;
        }
        public LM75A ChipLM75A { get; private set; }
        private PELRERIO.Cards.Path.I2CPath i2cPath { get; set; }
        private double temp =0d;
        public int MILLISECONDS_IDLE_TIME = 2000;
        public String Temp
        {
            // Formats with one decimal place, so 23.46 shows as "23.5".
            get => String.Format("{0:0.0}", temp);
            set
            {
                // Text that does not parse sets temp to 0, and the change is announced either way.
                Double.TryParse(value, out temp);
                OnPropertyChanged("Temp");
            }
        }
        private bool stream = false;
        public bool Stream
        {
            get => stream;
            private set
            {
                stream = value;
            }
        }
        public void EnterPath()
        {
            // There is no null check here, so the model must have been built with a path.
            this.i2cPath.Enter();
        }
        public void LeavePath()
        {
            this.i2cPath.Leave();
        }
    }
}
