using System.Globalization;

namespace PELRERIO.Cards.Constants.Structures
{
    public struct ADQ_Calibration_MXT
    {
        public double m;

        public double t;

        public ADQ_Calibration_MXT(double m = 1, double t = 0)
        {
            this.m = m;
            this.t = t;
        }

        /// <summary>
        /// Calculates the x value
        /// </summary>
        /// <param name="x">Value of x</param>
        /// <returns>The calculated result</returns>
        public double Calculate(double x)
        {
            return Calculate(m, t, x);
        }

        /// <summary>
        /// Calculates the x value using the given linear coefficients
        /// </summary>
        /// <param name="m">m in y=mx+t</param>
        /// <param name="t">t in y=mx+t</param>
        /// <param name="x">x of the function</param>
        /// <returns>the result</returns>
        public static double Calculate(double m, double t, double x)
        {
            return m * x + t;
        }

        public static double CalculateX(double m, double t, double y)
        {
            return (y - t) / m;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:f6} * x + {1:f6}", m, t);
        }
    }
}
