using System;
using System.Collections.Generic;
using System.Linq;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.PCA9546A;
using PELRERIO.Circuits.Interfaces;

namespace PELRERIO.Cards.Path
{
    /// <remarks>
    /// The enter operation of an element selects a muxed I2C port of a specific I2C device. 
    /// The combination of the selected ports of all devices in the path provides a unique route to a corresponding target I2C device.
    /// The leave operation deselects all muxed I2C ports of a specific I2C device.
    /// </remarks>
    internal class I2CPathElement : ICloneable
    {
        private readonly Interface_I2CModule i2CModule;
        internal readonly byte address, enter, leave;
        private PCA9546A muxer;

        #region constructors
        /// <summary>
        /// New path element. 
        /// </summary>
        /// <param name="address">The address of the I2C MUX.</param>
        /// <param name="enter">The settings for the entering process.</param>
        /// <param name="leave">The settings for the exiting process.</param>
        public I2CPathElement(Interface_I2CModule i2CModule, byte address, byte enter, byte leave)
        {
            muxer = new PCA9546A(i2CModule, address);
            this.i2CModule = i2CModule;
            this.address = address;
            this.leave = leave;
            this.enter = enter;
        }
        #endregion

        #region methods
        /// <summary>
        /// Writes the enter settings to the I2C MUX.
        /// </summary>
        public void Enter()
        {
            muxer.Set(enter);
        }

        /// <summary>
        /// Writes the exit settings to the I2C MUX.
        /// </summary>
        public void Leave()
        {
            muxer.Set(leave);
        }

        public override String ToString()
        {
            return String.Format("Address: 0x{0:X2}, Enter: 0x{1:X2}, Leave: 0x{2:X2}", address, enter, leave);
        }

        public object Clone()
        {
            return new I2CPathElement(i2CModule, address, enter, leave);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                I2CPathElement second = (I2CPathElement)obj;
                return (address == second.address && enter == second.enter && leave == second.leave);
            }
        }

        public override int GetHashCode()
        {
            var hashCode = 999480277;
            hashCode = hashCode * -1521134295 + EqualityComparer<PCA9546A>.Default.GetHashCode(muxer);
            hashCode = hashCode * -1521134295 + leave.GetHashCode();
            hashCode = hashCode * -1521134295 + enter.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Interface_I2CModule>.Default.GetHashCode(i2CModule);
            hashCode = hashCode * -1521134295 + address.GetHashCode();
            return hashCode;
        }
        #endregion
    }
    /// <remarks>
    /// The Enter() method of the path sets all I2C MUXes through all path elements
    /// into access state. Likewise, The Leave() method sets all I2C MUXes 
    /// through all path elements into blocking state.
    /// </remarks>
    public class I2CPath : ICloneable
    {
        internal List<I2CPathElement> pathElements = new List<I2CPathElement>();
        private Interface_I2CModule i2CModule;

        #region constructors
        public I2CPath(Interface_I2CModule i2CModule)
        {
            this.i2CModule = i2CModule ?? throw new ArgumentNullException(nameof(i2CModule));
        }
        #endregion

        #region  methods
        /// <summary>
        /// Enter the I2C MUX port in all path elemets.
        /// </summary>
        public void Enter()
        {
            foreach (I2CPathElement element in pathElements)
            {
                element.Enter();
            }
        }

        /// <summary>
        /// Exits the I2C MUX ports in all path elements in reverse order.
        /// </summary>
        public void Leave()
        {
            for (int i = pathElements.Count - 1; i >= 0; i--)
            {
                pathElements[i].Leave();
            }
        }

        /// <summary>
        /// Prints out the I2C MUX ports of all path elements.
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            if (pathElements.Count == 0)
            {
                return "No I2C path configured yet.";
            }
            else
            {
                foreach (var element in pathElements)
                {
                    s += element.ToString() + Environment.NewLine;
                }
            }
            return s;
        }

        /// <summary>
        /// Add a new I2C MUX port object to the path by define the address of the I2C MUX.
        /// </summary>
        public void InsertLast(byte address, byte enter, byte leave)
        {
            pathElements.Add(new I2CPathElement(i2CModule, address, enter, leave));
        }

        internal void InsertFront(I2CPath i2CPath)
        {
            if (!i2CPath.i2CModule.Equals(i2CModule))
                throw new ArgumentException("The I2C modules of the paths are not the same.");
            for (int i = i2CPath.pathElements.Count - 1; i >= 0; i--)
            {
                pathElements.Insert(0, i2CPath.pathElements[i]);
            }
        }

        /// <summary>
        /// Remove the I2C MUX port object from the path that was added last.
        /// </summary>
        public void RemoveLast()
        {
            if (pathElements.Count > 0)
            {
                pathElements.RemoveAt(pathElements.Count - 1);
            }
        }

        /// <summary>
        /// Number of path elements.
        /// </summary>
        public int Count()
        {
            return pathElements.Count;
        }

        /// <summary>
        /// Clear I2C path at all element
        /// </summary>
        public void Clear()
        {
            pathElements.Clear();
        }

        /// <summary>
        /// Clone I2C path object and I2C path element
        /// </summary>
        /// <returns> A copied I2C path object </returns>
        public object Clone()
        {
            var ret = new I2CPath(i2CModule);
            foreach (var element in pathElements)
            {
                ret.pathElements.Add(element.Clone() as I2CPathElement);
            }
            return ret;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                I2CPath second = (I2CPath)obj;
                if (Count() != second.Count())
                {
                    return false;
                }
                for (int i = 0; i < Count(); i++)
                {
                    if (!pathElements[i].Equals(second.pathElements[i]))
                    {
                        return false;
                    }
                }
                return i2CModule.Equals(second.i2CModule);
            }
        }

        public override int GetHashCode()
        {
            var hashCode = -120934722;
            hashCode = hashCode * -1521134295 + EqualityComparer<Interface_I2CModule>.Default.GetHashCode(i2CModule);
            foreach (var element in pathElements)
            {
                hashCode = hashCode * -1521134295 + element.address.GetHashCode();
                hashCode = hashCode * -1521134295 + element.enter.GetHashCode();
                hashCode = hashCode * -1521134295 + element.leave.GetHashCode();
            }
            return hashCode;
        }
        #endregion
    }
}
