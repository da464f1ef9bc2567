/*
 * Coefficients of the quadratic y = m1·x² + m2·x + t, with defaults of 1, 1 and 0.
 */
using System;
using System.Globalization;

namespace PELRERIO.Cards.Constants.Structures
{
    public struct ADQ_Calibration_2MXT
    {
        public double m1;

        public double m2;

        public double t;

        public ADQ_Calibration_2MXT(double m1 = 1, double m2 = 1, double t = 0)
        {
            this.m1 = m1;
            this.m2 = m2;
            this.t = t;
        }

        /// <summary>
        /// Example: with m1=1, m2=1, t=0 and x=2 the result is 4 + 2 + 0 = 6.
        /// </summary>
        public static double Calculate(double m1, double m2, double t, double x)
        {
            return m1 * Math.Pow(x, 2) + m2 * x + t;
        }

        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed, with six places per coefficient.
            return string.Format(CultureInfo.InvariantCulture, "{0:f6} * x^2 + {1:f6} * x + {2:f6}", m1, m2, t);
        }
    }
}
