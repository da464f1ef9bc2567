/*
 * Holds a 64-bit serial number and a validity flag for each of three ports, named two, four and
 * eight. Every setter stores its value and passes the property's name to OnPropertyChanged. Serial
 * and flag are separate properties, so setting SNPortTwo leaves IsPortTwoValid unchanged, and a
 * serial of zero is still just a value.
 */
using System;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Models
{
    public class ADQ_UCM_00_A_Model : NotifyPropertyChanged
    {
        private UInt64 snPortTwo;
        public UInt64 SNPortTwo
        {
            get { return snPortTwo; }
            set { snPortTwo = value; OnPropertyChanged("SNPortTwo"); }
        }

        private UInt64 snPortFour;
        public UInt64 SNPortFour
        {
            get { return snPortFour; }
            set { snPortFour = value; OnPropertyChanged("SNPortFour"); }
        }


        private UInt64 snPortEight;
        public UInt64 SNPortEight
        {
            get { return snPortEight; }
            set { snPortEight = value; OnPropertyChanged("SNPortEight"); }
        }

        /// <summary>
        /// Starts false, like the other two flags, until a caller sets it, whatever the matching
        /// serial holds.
        /// </summary>
        private bool isPortTwoValid;
        public bool IsPortTwoValid
        {
            get { return isPortTwoValid; }
            set { isPortTwoValid = value; OnPropertyChanged("IsPortTwoValid"); }
        }

        private bool isPortFourValid;
        public bool IsPortFourValid
        {
            get { return isPortFourValid; }
            set { isPortFourValid = value; OnPropertyChanged("IsPortFourValid"); }
        }

        private bool isPortEightValid;
        public bool IsPortEightValid
        {
            get { return isPortEightValid; }
            set { isPortEightValid = value; OnPropertyChanged("IsPortEightValid"); }
        }
    }
}
