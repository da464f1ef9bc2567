using System;
using System.ComponentModel;
using System.Linq;

using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Path;
using PELRERIO.Utilities;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;

using static PELRERIO.Cards.Constants.GlobalEnums;

namespace PELRERIO.Cards
{
    public class ADQ_SCU_LC_BB_TA : I2CDevice
    {
        public enum BusSelect
        {
            [Description("None")]
            None,
            [Description("One")]
            One,
            [Description("Two")]
            Two,
            [Description("Three")]
            Three
        }

        public enum BusTest
        {
            [Description("TTL Test")]
            TTL,
            [Description("ADQ-Link Test")]
            ADQ_LINK
        }

        public enum BusTestVoltage
        {
            [Description("Disabled")]
            Disabled,
            [Description("5V Test")]
            Five_Volt,
            [Description("12V Test")]
            Twelve_Volt
        }

        public ADQ_UCM_X ADQ_UCM_X_A { get { return aDQ_UCM_X_A; } }
        public ADQ_UCM_X ADQ_UCM_X_B { get { return aDQ_UCM_X_B; } }

        // The addresses of the ADQ UCM.
        private ADQ_UCM_X aDQ_UCM_X_A = null;
        private ADQ_UCM_X aDQ_UCM_X_B = null;

        /// <summary>
        /// Constructs an ADQ SCU LC BB TA.
        /// </summary>
        /// <param name="aDQ_UCM_X_1">The ADQ UCM on the loose cannon bus 
        /// 0x72 or 0x7a.</param>
        /// <param name="aDQ_UCM_X_2">The ADQ UCM on the loose cannon bus
        /// the other one as aDQ_UCM_X_1 0x72 or 0x7a.</param>
        /// <exception cref="System.ArgumentException"/>
        /// <exception cref="System.NullReferenceException"/>
        public ADQ_SCU_LC_BB_TA(ADQ_UCM_X aDQ_UCM_X_1, ADQ_UCM_X aDQ_UCM_X_2)
        {
            Utilities.DebugManager.Debug.InfoWriteLine("ADQ SCU LC BB TA constructor.", "Function call");

            // Check that both UCM are plugged on the same bus.
            if (!aDQ_UCM_X_1.i2CModule.Equals(aDQ_UCM_X_2.i2CModule))
            {
                throw new ArgumentException($"The UCM boards " +
                    $"{nameof(aDQ_UCM_X_1)} and {nameof(aDQ_UCM_X_2)} have not the " +
                    $"same I2C module.");
            }
            i2CModule = aDQ_UCM_X_1.i2CModule;

            // Check that the UCM boards are on the same bus.
            I2CPath i2CPath_1 = aDQ_UCM_X_1.I2CPath;
            I2CPath i2CPath_2 = aDQ_UCM_X_2.I2CPath;
            if (i2CPath_1.Count() != i2CPath_2.Count() || i2CPath_1.Count() < 1)
            {
                throw new ArgumentException("At least one of the path from" +
                    " the ADQ UCM boards is invalid.");
            }
            i2CPath_1.RemoveLast();
            i2CPath_2.RemoveLast();
            if (!i2CPath_1.Equals(i2CPath_2))
            {
                throw new ArgumentException("The I2C paths of the ADQ UCM boards" +
                    " in the ADQ SCU LC BB TA constructor are invalid.");
            }

            Constants.Structures.ADQ_UCM.StructADQ_UCM data_1;
            Constants.Structures.ADQ_UCM.StructADQ_UCM data_2;
            try
            {
                // Read the used as
                ItemHeader header_1 = aDQ_UCM_X_1.BoardInformation.Find(x =>
                    x.Header.type == ItemHeader.ItemType.ADQ_UCM);
                ItemHeader header_2 = aDQ_UCM_X_2.BoardInformation.Find(x =>
                    x.Header.type == ItemHeader.ItemType.ADQ_UCM);

                data_1 = ((Constants.Structures.ADQ_UCM)header_1).Data;
                data_2 = ((Constants.Structures.ADQ_UCM)header_2).Data;
            }
            catch (Exception e)
            {
                throw new ArgumentException("Failed to load ADQ_UCM Header" +
                    " from ADQ UCM board.", e);
            }

            // Check the usedas of the ADQ UCM.
            if (data_1.usedAs == Constants.Structures.ADQ_UCM.UsedAs.ADQ_SCU_LC_BB_TA_A_Controller)
            {
                aDQ_UCM_X_A = aDQ_UCM_X_1;
            }
            else if (data_1.usedAs == Constants.Structures.ADQ_UCM.UsedAs.ADQ_SCU_LC_BB_TA_B_Controller)
            {
                aDQ_UCM_X_B = aDQ_UCM_X_1;
            }
            else
            {
                throw new ArgumentException($"The {nameof(aDQ_UCM_X_1)} has no " +
                    $"used as parameter.");
            }

            if (data_2.usedAs == Constants.Structures.ADQ_UCM.UsedAs.ADQ_SCU_LC_BB_TA_A_Controller)
            {
                if (aDQ_UCM_X_A != null)
                {
                    throw new ArgumentException($"{nameof(aDQ_UCM_X_2)} has the " +
                        $"same usedAs programmed as {nameof(aDQ_UCM_X_1)}");
                }
                aDQ_UCM_X_A = aDQ_UCM_X_2;
            }
            else if (data_2.usedAs == Constants.Structures.ADQ_UCM.UsedAs.ADQ_SCU_LC_BB_TA_B_Controller)
            {
                if (aDQ_UCM_X_B != null)
                {
                    throw new ArgumentException($"{nameof(aDQ_UCM_X_2)} has the " +
                        $"same usedAs programmed as {nameof(aDQ_UCM_X_1)}");
                }
                aDQ_UCM_X_B = aDQ_UCM_X_2;
            }
            else
            {
                throw new ArgumentException($"The {nameof(aDQ_UCM_X_2)} has no " +
                    $"used as parameter or the.");
            }

            Utilities.DebugManager.Debug.InfoWriteLine("ADQ LB UCM constructor.", "Function exit");
        }

        /// <summary>
        /// Resets both UCMs.
        /// </summary>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void Reset()
        {
            aDQ_UCM_X_A.Reset();
            aDQ_UCM_X_B.Reset();
        }

        /// <summary>
        /// Sets analog input to main BB
        /// </summary>
        /// <param name="aIChannel">The analog input channel desired / A mask of the analog Input Channels.</param>
        /// <param name="mode">Choose to switch the channels off, on or on and exclusiv.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetAnalogInputToMainBus(ADQ_SCU_BB.AIChannel aIChannel, Mode mode)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOneA, out byte portTwoA, out byte portThreeA,
                out byte portFourA, out byte portFiveA);
            ADQ_UCM_X_B.GetPorts(out byte portOneB, out byte portTwoB, out byte portThreeB,
                out byte portFourB, out byte portFiveB);

            if (mode == Mode.OnExclusiv)
            {
                portTwoB = portTwoB.SetBit(6, false); // Ain00
                portTwoB = portTwoB.SetBit(4, false); // Ain01
                portTwoB = portTwoB.SetBit(2, false); // Ain02
                portTwoB = portTwoB.SetBit(0, false); // Ain03

                portOneB = portOneB.SetBit(6, false); // Ain04
                portOneB = portOneB.SetBit(4, false); // Ain05
                portOneB = portOneB.SetBit(2, false); // Ain06
                portOneB = portOneB.SetBit(0, false); // Ain07

                portTwoB = portTwoB.SetBit(1, false); // Ain08
                portTwoB = portTwoB.SetBit(3, false); // Ain09
                portTwoB = portTwoB.SetBit(5, false); // Ain10
                portTwoB = portTwoB.SetBit(7, false); // Ain11

                portThreeB = portThreeB.SetBit(1, false); // Ain12
                portThreeB = portThreeB.SetBit(3, false); // Ain13
                portThreeB = portThreeB.SetBit(2, false); // Ain14
                portThreeB = portThreeB.SetBit(0, false); // Ain15

                portThreeA = portThreeA.SetBit(5, false); // Ain16
                portThreeA = portThreeA.SetBit(7, false); // Ain17
                portFourA = portFourA.SetBit(1, false); // Ain18
                portFourA = portFourA.SetBit(3, false); // Ain19
                portFourA = portFourA.SetBit(5, false); // Ain20
                portFourA = portFourA.SetBit(7, false); // Ain21

                portFiveA = portFiveA.SetBit(1, false); // Ain22
                portFiveA = portFiveA.SetBit(3, false); // Ain23
                portFiveA = portFiveA.SetBit(2, false); // Ain24
                portFiveA = portFiveA.SetBit(0, false); // Ain25

                portFourA = portFourA.SetBit(6, false); // Ain26
                portFourA = portFourA.SetBit(4, false); // Ain27
                portFourA = portFourA.SetBit(2, false); // Ain28
                portFourA = portFourA.SetBit(0, false); // Ain29

                portThreeA = portThreeA.SetBit(6, false); // Ain30
                portThreeA = portThreeA.SetBit(4, false); // Ain31

                mode = Mode.On;
            }

            if (mode == Mode.On)
            {
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch00))
                    portTwoB = portTwoB.SetBit(6, true); // Ain00
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch01))
                    portTwoB = portTwoB.SetBit(4, true); // Ain01
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch02))
                    portTwoB = portTwoB.SetBit(2, true); // Ain02
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch03))
                    portTwoB = portTwoB.SetBit(0, true); // Ain03

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch04))
                    portOneB = portOneB.SetBit(6, true); // Ain04
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch05))
                    portOneB = portOneB.SetBit(4, true); // Ain05
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch06))
                    portOneB = portOneB.SetBit(2, true); // Ain06
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch07))
                    portOneB = portOneB.SetBit(0, true); // Ain07

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch08))
                    portTwoB = portTwoB.SetBit(1, true); // Ain08
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch09))
                    portTwoB = portTwoB.SetBit(3, true); // Ain09
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch10))
                    portTwoB = portTwoB.SetBit(5, true); // Ain10
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch11))
                    portTwoB = portTwoB.SetBit(7, true); // Ain11

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch12))
                    portThreeB = portThreeB.SetBit(1, true); // Ain12
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch13))
                    portThreeB = portThreeB.SetBit(3, true); // Ain13
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch14))
                    portThreeB = portThreeB.SetBit(2, true); // Ain14
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch15))
                    portThreeB = portThreeB.SetBit(0, true); // Ain15

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch16))
                    portThreeA = portThreeA.SetBit(5, true); // Ain16
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch17))
                    portThreeA = portThreeA.SetBit(7, true); // Ain17

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch18))
                    portFourA = portFourA.SetBit(1, true); // Ain18
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch19))
                    portFourA = portFourA.SetBit(3, true); // Ain19
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch20))
                    portFourA = portFourA.SetBit(5, true); // Ain20
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch21))
                    portFourA = portFourA.SetBit(7, true); // Ain21

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch22))
                    portFiveA = portFiveA.SetBit(1, true); // Ain22
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch23))
                    portFiveA = portFiveA.SetBit(3, true); // Ain23
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch24))
                    portFiveA = portFiveA.SetBit(2, true); // Ain24
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch25))
                    portFiveA = portFiveA.SetBit(0, true); // Ain25

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch26))
                    portFourA = portFourA.SetBit(6, true); // Ain26
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch27))
                    portFourA = portFourA.SetBit(4, true); // Ain27
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch28))
                    portFourA = portFourA.SetBit(2, true); // Ain28
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch29))
                    portFourA = portFourA.SetBit(0, true); // Ain29

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch30))
                    portThreeA = portThreeA.SetBit(6, true); // Ain30
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch31))
                    portThreeA = portThreeA.SetBit(4, true); // Ain31
            }
            else if (mode == Mode.Off)
            {
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch00))
                    portTwoB = portTwoB.SetBit(6, false); // Ain00
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch01))
                    portTwoB = portTwoB.SetBit(4, false); // Ain01
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch02))
                    portTwoB = portTwoB.SetBit(2, false); // Ain02
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch03))
                    portTwoB = portTwoB.SetBit(0, false); // Ain03

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch04))
                    portOneB = portOneB.SetBit(6, false); // Ain04
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch05))
                    portOneB = portOneB.SetBit(4, false); // Ain05
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch06))
                    portOneB = portOneB.SetBit(2, false); // Ain06
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch07))
                    portOneB = portOneB.SetBit(0, false); // Ain07

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch08))
                    portTwoB = portTwoB.SetBit(1, false); // Ain08
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch09))
                    portTwoB = portTwoB.SetBit(3, false); // Ain09
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch10))
                    portTwoB = portTwoB.SetBit(5, false); // Ain10
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch11))
                    portTwoB = portTwoB.SetBit(7, false); // Ain11

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch12))
                    portThreeB = portThreeB.SetBit(1, false); // Ain12
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch13))
                    portThreeB = portThreeB.SetBit(3, false); // Ain13
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch14))
                    portThreeB = portThreeB.SetBit(2, false); // Ain14
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch15))
                    portThreeB = portThreeB.SetBit(0, false); // Ain15

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch16))
                    portThreeA = portThreeA.SetBit(5, false); // Ain16
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch17))
                    portThreeA = portThreeA.SetBit(7, false); // Ain17

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch18))
                    portFourA = portFourA.SetBit(1, false); // Ain18
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch19))
                    portFourA = portFourA.SetBit(3, false); // Ain19
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch20))
                    portFourA = portFourA.SetBit(5, false); // Ain20
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch21))
                    portFourA = portFourA.SetBit(7, false); // Ain21

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch22))
                    portFiveA = portFiveA.SetBit(1, false); // Ain22
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch23))
                    portFiveA = portFiveA.SetBit(3, false); // Ain23
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch24))
                    portFiveA = portFiveA.SetBit(2, false); // Ain24
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch25))
                    portFiveA = portFiveA.SetBit(0, false); // Ain25

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch26))
                    portFourA = portFourA.SetBit(6, false); // Ain26
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch27))
                    portFourA = portFourA.SetBit(4, false); // Ain27
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch28))
                    portFourA = portFourA.SetBit(2, false); // Ain28
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch29))
                    portFourA = portFourA.SetBit(0, false); // Ain29

                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch30))
                    portThreeA = portThreeA.SetBit(6, false); // Ain30
                if (aIChannel.HasFlag(ADQ_SCU_BB.AIChannel.Ch31))
                    portThreeA = portThreeA.SetBit(4, false); // Ain31
            }

            ADQ_UCM_X_A.SetPorts(portOneA, portTwoA, portThreeA, portFourA, portFiveA);
            ADQ_UCM_X_B.SetPorts(portOneB, portTwoB, portThreeB, portFourB, portFiveB);
        }

        /// <summary>
        /// Gets the analog input on the main bus.
        /// </summary>
        /// <param name="aIChannel">The analog input channel desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetAnalogInputToMainBus(out ADQ_SCU_BB.AIChannel aIChannel)
        {
            aIChannel = ADQ_SCU_BB.AIChannel.None;

            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOneA, out byte portTwoA, out byte portThreeA,
                out byte portFourA, out byte portFiveA);
            ADQ_UCM_X_B.GetPorts(out byte portOneB, out byte portTwoB, out byte portThreeB,
                out byte portFourB, out byte portFiveB);

            aIChannel |= portTwoB.GetBit(6) ? ADQ_SCU_BB.AIChannel.Ch00 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portTwoB.GetBit(4) ? ADQ_SCU_BB.AIChannel.Ch01 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portTwoB.GetBit(2) ? ADQ_SCU_BB.AIChannel.Ch02 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portTwoB.GetBit(0) ? ADQ_SCU_BB.AIChannel.Ch03 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portOneB.GetBit(6) ? ADQ_SCU_BB.AIChannel.Ch04 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portOneB.GetBit(4) ? ADQ_SCU_BB.AIChannel.Ch05 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portOneB.GetBit(2) ? ADQ_SCU_BB.AIChannel.Ch06 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portOneB.GetBit(0) ? ADQ_SCU_BB.AIChannel.Ch07 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portTwoB.GetBit(1) ? ADQ_SCU_BB.AIChannel.Ch08 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portTwoB.GetBit(3) ? ADQ_SCU_BB.AIChannel.Ch09 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portTwoB.GetBit(5) ? ADQ_SCU_BB.AIChannel.Ch10 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portTwoB.GetBit(7) ? ADQ_SCU_BB.AIChannel.Ch11 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portThreeB.GetBit(1) ? ADQ_SCU_BB.AIChannel.Ch12 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portThreeB.GetBit(3) ? ADQ_SCU_BB.AIChannel.Ch13 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portThreeB.GetBit(2) ? ADQ_SCU_BB.AIChannel.Ch14 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portThreeB.GetBit(0) ? ADQ_SCU_BB.AIChannel.Ch15 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portThreeA.GetBit(5) ? ADQ_SCU_BB.AIChannel.Ch16 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portThreeA.GetBit(7) ? ADQ_SCU_BB.AIChannel.Ch17 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portFourA.GetBit(1) ? ADQ_SCU_BB.AIChannel.Ch18 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFourA.GetBit(3) ? ADQ_SCU_BB.AIChannel.Ch19 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFourA.GetBit(5) ? ADQ_SCU_BB.AIChannel.Ch20 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFourA.GetBit(7) ? ADQ_SCU_BB.AIChannel.Ch21 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portFiveA.GetBit(1) ? ADQ_SCU_BB.AIChannel.Ch22 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFiveA.GetBit(3) ? ADQ_SCU_BB.AIChannel.Ch23 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFiveA.GetBit(2) ? ADQ_SCU_BB.AIChannel.Ch24 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFiveA.GetBit(0) ? ADQ_SCU_BB.AIChannel.Ch25 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portFourA.GetBit(6) ? ADQ_SCU_BB.AIChannel.Ch26 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFourA.GetBit(4) ? ADQ_SCU_BB.AIChannel.Ch27 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFourA.GetBit(2) ? ADQ_SCU_BB.AIChannel.Ch28 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portFourA.GetBit(0) ? ADQ_SCU_BB.AIChannel.Ch29 : ADQ_SCU_BB.AIChannel.None;

            aIChannel |= portThreeA.GetBit(6) ? ADQ_SCU_BB.AIChannel.Ch30 : ADQ_SCU_BB.AIChannel.None;
            aIChannel |= portThreeA.GetBit(4) ? ADQ_SCU_BB.AIChannel.Ch31 : ADQ_SCU_BB.AIChannel.None;
        }

        /// <summary>
        /// Sets analog output to main bus.
        /// </summary>
        /// <param name="aOChannel">The analog input output desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetAnalogOutputToMainBus(ADQ_SCU_BB.AOChannel aOChannel, Mode mode)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOneA, out byte portTwoA, out byte portThreeA,
                out byte portFourA, out byte portFiveA);

            if (mode == Mode.Off || mode == Mode.OnExclusiv)
            {
                portFiveA = portFiveA.SetBit(7, false);
                ADQ_UCM_X_A.SetPort(PCA9698.Port.Four, portFiveA);
            }

            if (mode == Mode.OnExclusiv)
            {
                // Turn PortOne, PortTwo and PortThree off
                portTwoA = portTwoA.SetBit(7, false);
                portThreeA = portThreeA.SetBit(1, false);
                portThreeA = portThreeA.SetBit(3, false);
                portThreeA = portThreeA.SetBit(2, false);
                portThreeA = portThreeA.SetBit(0, false);

                portTwoA = portTwoA.SetBit(6, false);
                portTwoA = portTwoA.SetBit(4, false);
                portTwoA = portTwoA.SetBit(2, false);

                mode = Mode.On;
            }

            // Set the mask as desired
            if (mode == Mode.On)
            {
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch00))
                    portTwoA = portTwoA.SetBit(7, true); // Aout00
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch01))
                    portThreeA = portThreeA.SetBit(1, true); // Aout01
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch02))
                    portThreeA = portThreeA.SetBit(3, true); // Aout02
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch03))
                    portThreeA = portThreeA.SetBit(2, true); // Aout03
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch04))
                    portThreeA = portThreeA.SetBit(0, true); // Aout04
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch05))
                    portTwoA = portTwoA.SetBit(6, true); // Aout05
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch06))
                    portTwoA = portTwoA.SetBit(4, true); // Aout06
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch07))
                    portTwoA = portTwoA.SetBit(2, true); // Aout07
            }
            else if (mode == Mode.Off)
            {
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch00))
                    portTwoA = portTwoA.SetBit(7, false); // Aout00
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch01))
                    portThreeA = portThreeA.SetBit(1, false); // Aout01
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch02))
                    portThreeA = portThreeA.SetBit(3, false); // Aout02
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch03))
                    portThreeA = portThreeA.SetBit(2, false); // Aout03
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch04))
                    portThreeA = portThreeA.SetBit(0, false); // Aout04
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch05))
                    portTwoA = portTwoA.SetBit(6, false); // Aout05
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch06))
                    portTwoA = portTwoA.SetBit(4, false); // Aout06
                if (aOChannel.HasFlag(ADQ_SCU_BB.AOChannel.Ch07))
                    portTwoA = portTwoA.SetBit(2, false); // Aout07
            }

            ADQ_UCM_X_A.SetPorts(portOneA, portTwoA, portThreeA, portFourA, portFiveA);
        }

        /// <summary>
        /// Gets the analog outputs of the main bus.
        /// </summary>
        /// <param name="aOChannel">The analog input output desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetAnalogOutputToMainBus(out ADQ_SCU_BB.AOChannel aOChannel)
        {
            aOChannel = ADQ_SCU_BB.AOChannel.None;

            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOneA, out byte portTwoA, out byte portThreeA,
                out byte portFourA, out byte portFiveA);

            aOChannel |= portTwoA.GetBit(7) ? ADQ_SCU_BB.AOChannel.Ch00 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portThreeA.GetBit(1) ? ADQ_SCU_BB.AOChannel.Ch01 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portThreeA.GetBit(3) ? ADQ_SCU_BB.AOChannel.Ch02 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portThreeA.GetBit(2) ? ADQ_SCU_BB.AOChannel.Ch03 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portThreeA.GetBit(0) ? ADQ_SCU_BB.AOChannel.Ch04 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portTwoA.GetBit(6) ? ADQ_SCU_BB.AOChannel.Ch05 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portTwoA.GetBit(4) ? ADQ_SCU_BB.AOChannel.Ch06 : ADQ_SCU_BB.AOChannel.None;
            aOChannel |= portTwoA.GetBit(2) ? ADQ_SCU_BB.AOChannel.Ch07 : ADQ_SCU_BB.AOChannel.None;
        }

        /// <summary>
        /// Sets BNC to ADJ
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetBNCToADJ(RelayValue relayValue)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portTwo, out byte portThree, out byte portFour,
                out byte portFive, out byte portSix);
            portSix = portSix.SetBit(5, relayValue == RelayValue.On);

            ADQ_UCM_X_A.SetPort(PCA9698.Port.Four, portSix);
        }

        /// <summary>
        /// Gets BNC to ADJ.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetBNCToADJ(out RelayValue relayValue)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.

            ADQ_UCM_X_A.GetPorts(out byte portTwo, out byte portThree, out byte portFour,
                out byte portFive, out byte portSix);

            relayValue = portSix.GetBit(5) ? RelayValue.On : RelayValue.Off;
        }

        /// <summary>
        /// Set BNC to EXT.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetBNCToEXT(RelayValue relayValue)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            if (relayValue == RelayValue.On)
            {
                portTwo = portTwo.SetBit(7, false);
                portThree = portThree.SetBit(1, false);
                portThree = portThree.SetBit(3, false);
                portThree = portThree.SetBit(2, false);
                portThree = portThree.SetBit(0, false);
                portTwo = portTwo.SetBit(6, false);
                portTwo = portTwo.SetBit(4, false);
                portTwo = portTwo.SetBit(2, false);

                ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);
            }

            portFive = portFive.SetBit(7, relayValue == RelayValue.On);

            ADQ_UCM_X_A.SetPort(PCA9698.Port.Four, portFive);
        }

        /// <summary>
        /// Gets BNC to EXT.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetBNCToEXT(out RelayValue relayValue)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portTwo, out byte portThree, out byte portFour,
                out byte portFive, out byte portSix);

            relayValue = portSix.GetBit(7) ? RelayValue.On : RelayValue.Off;
        }

        /// <summary>
        /// Sets the temperature to BNC connector.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetTempToBNC(RelayValue relayValue)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            portOne = portOne.SetBit(0, relayValue == RelayValue.On);

            if (relayValue == RelayValue.On)
            {
                // Set AnalogInput/Reverse-Switch off
                portFive = portFive.SetBit(6, false);

                // Set ADC-Out off
                portTwo = portTwo.SetBit(0, false);

                // Set FIN off
                portOne = portOne.SetBit(2, false);

                // Set AnalogOutput/Reverse-Switch off
                portFive = portFive.SetBit(4, false);

                // Set FOUT off
                portOne = portOne.SetBit(4, false);

                // Set PWM-CNTR Off
                portOne = portOne.SetBit(6, false);
            }

            ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);
        }

        /// <summary>
        /// Gets the temperature and BNC state.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetTempToBNC(out RelayValue relayValue)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            relayValue = portOne.GetBit(0) ? RelayValue.On : RelayValue.Off;
        }

        /// <summary>
        /// Sets PWM CNTR to FIN.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetPWMCNTRToFIN(RelayValue relayValue)
        {
            // PortZero, PortOne and PortTwo refer to the front uc.
            // PortThree, PortFour, PortFive refer to the rear uc.
            ADQ_UCM_X_B.GetPorts(out byte portZero, out byte portOne, out byte portTwo,
                out byte portThree, out byte portFour);

            portZero = portZero.SetBit(1, relayValue == RelayValue.On);

            ADQ_UCM_X_B.SetPort(PCA9698.Port.Zero, portZero);
        }

        /// <summary>
        /// Gets PWM CNTR to FIN.
        /// </summary>
        /// <param name="relayValue">The relay value desired.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetPWMCNTRToFin(out RelayValue relayValue)
        {
            // PortZero, PortOne and PortTwo refer to the front uc.
            // PortThree, PortFour, PortFive refer to the rear uc.
            ADQ_UCM_X_B.GetPorts(out byte portZero, out byte portOne, out byte portTwo,
                out byte portThree, out byte portFour);

            relayValue = portZero.GetBit(1) ? RelayValue.On : RelayValue.Off;
        }

        /// <summary>
        /// Sets the connection voltage to I2C link.
        /// </summary>
        /// <param name="busSelect">The select of the BB.</param>
        /// <param name="voltage">The voltage.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetConnectionVoltageToI2CLink(BusSelect busSelect, BusTestVoltage voltage)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            if (busSelect != BusSelect.None || voltage != BusTestVoltage.Disabled)
            {
                // Disable ADC-In on port one.
                portOne = portOne.SetBit(0, false);
            }

            // Disable the three connections.
            portFive = portFive.SetBit(6, false);
            portTwo = portTwo.SetBit(0, false);
            portOne = portOne.SetBit(2, false);
            portFive = portFive.SetBit(4, false);
            portOne = portOne.SetBit(4, false);
            portOne = portOne.SetBit(6, false);

            ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);

            if (busSelect == BusSelect.None || voltage == BusTestVoltage.Disabled)
            {
                ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);
                return;
            }

            if (voltage == BusTestVoltage.Five_Volt)
            {
                if (busSelect == BusSelect.One)
                {
                    portFive = portFive.SetBit(6, true);
                }
                else if (busSelect == BusSelect.Two)
                {
                    portTwo = portTwo.SetBit(0, true);
                }
                else if (busSelect == BusSelect.Three)
                {
                    portOne = portOne.SetBit(2, true);
                }
            }
            else if (voltage == BusTestVoltage.Twelve_Volt)
            {
                if (busSelect == BusSelect.One)
                {
                    portFive = portFive.SetBit(4, true);
                }
                else if (busSelect == BusSelect.Two)
                {
                    portOne = portOne.SetBit(4, true);
                }
                else if (busSelect == BusSelect.Three)
                {
                    portOne = portOne.SetBit(6, true);
                }
            }

            ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);
        }

        /// <summary>
        /// Gets the connection voltage to I2C link.
        /// </summary>
        /// <param name="busSelect">The select of the BB.</param>
        /// <param name="voltage">The voltage.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetConnectionVoltageToI2CLink(out BusSelect busSelect, out BusTestVoltage voltage)
        {
            busSelect = BusSelect.None;
            voltage = BusTestVoltage.Disabled;

            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.

            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            bool oFive = portFive.GetBit(6);
            if (oFive)
            {
                busSelect = BusSelect.One;
                voltage = BusTestVoltage.Five_Volt;
            }

            bool oSix = portTwo.GetBit(0);
            if (oSix)
            {
                busSelect = BusSelect.Two;
                voltage = BusTestVoltage.Five_Volt;
            }

            bool oSeven = portOne.GetBit(2);
            if (oSeven)
            {
                busSelect = BusSelect.Three;
                voltage = BusTestVoltage.Five_Volt;
            }

            bool tFive = portFive.GetBit(4);
            if (tFive)
            {
                busSelect = BusSelect.One;
                voltage = BusTestVoltage.Twelve_Volt;
            }

            bool tSix = portOne.GetBit(4);
            if (tSix)
            {
                busSelect = BusSelect.Two;
                voltage = BusTestVoltage.Twelve_Volt;
            }

            bool tSeven = portOne.GetBit(6);
            if (tSeven)
            {
                busSelect = BusSelect.Three;
                voltage = BusTestVoltage.Twelve_Volt;
            }

            bool[] test = new bool[] { oFive, oSix, oSeven, tFive, tSix, tSeven };
            if (test.Count(c => c) > 1)
            {
                throw new AdqDriverException("Invalid state of voltage" +
                    " connection to I2C Link.");
            }
        }

        /// <summary>
        /// Sets the bus to UCM.
        /// </summary>
        /// <param name="busSelect">The select of the BB.</param>
        /// <param name="busTest">The type of test.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void SetBusToUCM(BusSelect busSelect, BusTest busTest)
        {
            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.
            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            // Switch turn BB to disconnected.
            portOne = portOne.SetBit(1, false);
            portTwo = portTwo.SetBit(5, false);
            portTwo = portTwo.SetBit(1, false);
            portOne = portOne.SetBit(5, false);
            portTwo = portTwo.SetBit(3, false);
            portOne = portOne.SetBit(7, false);
            portOne = portOne.SetBit(3, false);

            if (busSelect == BusSelect.None)
            {
                ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);
                return;
            }

            if (busTest == BusTest.TTL)
            {
                portOne = portOne.SetBit(1, false);
                if (busSelect == BusSelect.One)
                {
                    portTwo = portTwo.SetBit(5, true);
                }
                else if (busSelect == BusSelect.Two)
                {
                    portTwo = portTwo.SetBit(1, true);
                }
                else if (busSelect == BusSelect.Three)
                {
                    portOne = portOne.SetBit(5, true);
                }
            }
            else if (busTest == BusTest.ADQ_LINK)
            {
                portOne = portOne.SetBit(1, true);
                if (busSelect == BusSelect.One)
                {
                    portTwo = portTwo.SetBit(3, true);
                }
                else if (busSelect == BusSelect.Two)
                {
                    portOne = portOne.SetBit(7, true);
                }
                else if (busSelect == BusSelect.Three)
                {
                    portOne = portOne.SetBit(3, true);
                }
            }

            ADQ_UCM_X_A.SetPorts(portOne, portTwo, portThree, portFour, portFive);
        }

        /// <summary>
        /// Gets the bus to UCM.
        /// </summary>
        /// <param name="busSelect">The select of the BB.</param>
        /// <param name="busTest">The type of test.</param>
        /// <exception cref="Exceptions.AdqDriverException"/>
        public void GetBusToUCM(out BusSelect busSelect, out BusTest busTest)
        {
            busSelect = BusSelect.None;

            // PortOne, PortTwo and PortThree refer to the front uc.
            // PortFour, PortFive and PortSix refer to the rear uc.

            ADQ_UCM_X_A.GetPorts(out byte portOne, out byte portTwo, out byte portThree,
                out byte portFour, out byte portFive);

            busTest = portOne.GetBit(1) ? BusTest.ADQ_LINK : BusTest.TTL;

            bool ocOne = portTwo.GetBit(5);
            if (ocOne)
            {
                busSelect = BusSelect.One;
            }

            bool ocTwo = portTwo.GetBit(1);
            if (ocTwo)
            {
                busSelect = BusSelect.Two;
            }

            bool ocThree = portOne.GetBit(5);
            if (ocThree)
            {
                busSelect = BusSelect.Three;
            }

            bool acOne = portTwo.GetBit(3);
            if (acOne)
            {
                busSelect = BusSelect.One;
            }

            bool acTwo = portOne.GetBit(7);
            if (acTwo)
            {
                busSelect = BusSelect.Two;
            }

            bool acThree = portOne.GetBit(3);
            if (acThree)
            {
                busSelect = BusSelect.Three;
            }

            bool[] test = new bool[] { ocOne, ocTwo, ocThree, acOne, acTwo, acThree };
            if (test.Count(c=> c) > 1)
            {
                throw new AdqDriverException("Invalid state of TTL/ADQ-Link" +
                    " connection to UCM.");
            }
        }
    }
}
