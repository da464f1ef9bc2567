/*
 * Selects one of four sources of a TMUX7209 through PCA9698 pins: two address pins, A0 and A1,
 * pick the source, and a third pin enables the device. All states are set and read back through
 * the expander, so the getters report the expander pins.
 */
using System.Collections.Generic;
using PELRERIO.Circuits.Chips.PCA9698;

namespace PELRERIO.Circuits.Chips.TMUX7209
{
    class TMUX7209_PCA9698
    {
        /// <summary>
        /// A0_PIN and A1_PIN must differ, because SetSourcePin uses them as dictionary keys and a
        /// duplicate key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        internal readonly struct PinAssignment 
        {
            public readonly PCA9698.PCA9698.Pin ENABLE_PIN;
            public readonly PCA9698.PCA9698.Pin A0_PIN;
            public readonly PCA9698.PCA9698.Pin A1_PIN;

            public PinAssignment(PCA9698.PCA9698.Pin eNABLE_PIN, PCA9698.PCA9698.Pin a0_PIN, PCA9698.PCA9698.Pin a1_PIN)
            {
                ENABLE_PIN = eNABLE_PIN;
                A0_PIN = a0_PIN;
                A1_PIN = a1_PIN;
            }
        }
        
        private readonly PCA9698.PCA9698 _40BitChip;
        private readonly PinAssignment pinAssignment;

        public TMUX7209_PCA9698(PCA9698.PCA9698 pca, PinAssignment pinAssignment)
        {
            _40BitChip = pca;
            this.pinAssignment = pinAssignment;
        }

        public enum SourcePin : byte
        {
            S1x = 0,
            S2x = 1, 
            S3x = 2,
            S4x = 3,
        }

        /// <summary>
        /// The enum value is the binary address, with bit 0 driving A0 and bit 1 driving A1; for
        /// example, S3x = 2 sets A0 false and A1 true. Both pins go to TogglePins in one call, and
        /// a value outside 0..3 throws before anything is written.
        /// </summary>
        public void SetSourcePin(SourcePin pin)
        {
            var dpoList = new Dictionary<PCA9698.PCA9698.Pin, bool>();
            switch (pin)
            {
                case SourcePin.S1x:
                    dpoList.Add(pinAssignment.A0_PIN, false);
                    dpoList.Add(pinAssignment.A1_PIN, false);
                    break;
                case SourcePin.S2x:
                    dpoList.Add(pinAssignment.A0_PIN, true);
                    dpoList.Add(pinAssignment.A1_PIN, false);
                    break;
                case SourcePin.S3x:
                    dpoList.Add(pinAssignment.A0_PIN, false);
                    dpoList.Add(pinAssignment.A1_PIN, true);
                    break;
                case SourcePin.S4x:
                    dpoList.Add(pinAssignment.A0_PIN, true);
                    dpoList.Add(pinAssignment.A1_PIN, true);
                    break;
                default:
                    throw new System.ArgumentException("Invalid Enum Value " + pin.ToString());
            }

            _40BitChip.TogglePins(dpoList);
        } 

        public SourcePin GetCurrentSourcePin()
        {
            var pinA0 = pinAssignment.A0_PIN;
            var pinA1 = pinAssignment.A1_PIN;
            var pinList = _40BitChip.GetPinsToggled(new PCA9698.PCA9698.Pin[] {pinA0, pinA1});
            var a0 = pinList[pinA0];
            var a1 = pinList[pinA1];

            // The reverse of SetSourcePin; the only remaining case, both pins true, returns S4x.
            if (!a1 && !a0) return SourcePin.S1x;
            if (!a1 && a0) return SourcePin.S2x;
            if (a1 && !a0) return SourcePin.S3x;
            return SourcePin.S4x;
        }

        public void SetEnabled(bool enabled)
        {
            _40BitChip.TogglePin(pinAssignment.ENABLE_PIN, enabled);
        }

        public bool GetEnabled()
        {
            return _40BitChip.GetPinToggled(pinAssignment.ENABLE_PIN);
        }
    }
}
