/*
 * Coefficients of the quartic y = m1·x⁴ + m2·x³ + m3·x² + m4·x + t, with its evaluation and a
 * numeric inverse.
 */
using System;
using System.Globalization;

namespace PELRERIO.Cards.Constants.Structures
{
    public struct ADQ_Calibration_4MXT
    {
        public double m1;

        public double m2;

        public double m3;

        public double m4;

        public double t;

        public ADQ_Calibration_4MXT(double m1 = 1, double m2 = 1, double m3 = 1, double m4 = 1, double t = 0)
        {
            this.m1 = m1;
            this.m2 = m2;
            this.m3 = m3;
            this.m4 = m4;
            this.t = t;
        }

        public static double Calculate(double m1, double m2, double m3, double m4, double t, double x)
        {
            return m1 * Math.Pow(x, 4) + m2 * Math.Pow(x, 3) + m3 * Math.Pow(x, 2) + m4 * x + t;
        }

        /// <summary>
        /// Scans x from minX up to but excluding maxX in increments of step, and returns the
        /// sampled x whose value is closest to y. The step must be positive for the loop to end. If
        /// minX is not below maxX, nothing is sampled and 0 is returned. Example: with all m = 1, t
        /// = 0, y = 4, range 0 to 2 and step 1, x=0 gives 0 and x=1 gives 4, so 1 is returned.
        /// </summary>
        public static double CalculateX(double minX, double maxX, double step, double m1, double m2, double m3, double m4, double t, double y)
        {
            double closestX = 0;
            // Starting at infinity means the first sample is always accepted, unless that sample's
            // value is NaN.
            double closestY = double.PositiveInfinity;

            for(double targetX = minX; targetX < maxX; targetX += step)
            {
                double currentY = Calculate(m1, m2, m3, m4, t, targetX);
                
                // A strict comparison keeps the earliest x when two samples are equally close.
                if(Math.Abs(y - currentY) < Math.Abs(y - closestY))
                {
                    closestY = currentY;
                    closestX = targetX;
                }
            }

            return closestX;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:f6} * x^4 + {1:f6} * x^3 + {2:f6} * x^2 + {3:f6} * x + {4:f6}", m1, m2, m3, m4, t);
        }
    }
}
