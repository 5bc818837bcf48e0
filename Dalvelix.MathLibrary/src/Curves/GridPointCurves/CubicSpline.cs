/*
 * Holds the grid data and per-interval coefficients of a piecewise cubic, and evaluates the cubic,
 * its slope and its integral. StoreGridPoints keeps the caller's label and value array references.
 * GetCoefficientsReferences hands out the coefficient arrays for the caller to fill, so the order
 * of calls is store, get references, fill, then evaluate. On interval i the curve is y[i] +
 * t*(B[i] + t*(C[i] + t*D[i])), where t = x - label[i].
 */
using Dalvelix.BasicComponents;


namespace Dalvelix.MathLibrary.Curves.GridPointCurves
{
    internal class CubicSpline : IOperable
    {
        internal CubicSpline() { }


        public bool IsOperable
        {
            get
            {
                // Operable once grid data is stored and B has room for one coefficient per
                // interval; the C and D arrays are not checked here.
                return (m_DoubleLabels != null) &&
                        (m_Values != null) &&
                        (m_CoefficientsB != null) &&
                        !(m_CoefficientsB.Length < m_GridPointCount - 1);
            }
        }

        public int Count
        {
            get { return m_GridPointCount; }
        }


        public void StoreGridPoints(double[] doubleLabels, double[] values, int gridPointCount)
        {
            m_DoubleLabels = doubleLabels;
            m_Values = values;
            m_GridPointCount = gridPointCount;
        }

        public void GetCoefficientsReferences(out double[] coefficientsB, out double[] coefficientsC, out double[] coefficientsD)
        {
            int numberOfIntervals = m_GridPointCount - 1;
            // C needs n entries for the solve, since ReInitialize writes C[n-1].
            ArrayMemoryPool.Realloc(ref m_CoefficientsB, numberOfIntervals, 5);
            ArrayMemoryPool.Realloc(ref m_CoefficientsC, m_GridPointCount, 5);
            ArrayMemoryPool.Realloc(ref m_CoefficientsD, numberOfIntervals, 5);
            coefficientsB = m_CoefficientsB;
            coefficientsC = m_CoefficientsC;
            coefficientsD = m_CoefficientsD;
        }

        public double GetValue(double pointToEvaluate, int leftGridIndex)
        {
            // The caller chooses the interval and there is no range check, so a point outside it
            // is evaluated on that interval's cubic.
            double pointToEvaluatePart = (pointToEvaluate - m_DoubleLabels[leftGridIndex]);
            return m_Values[leftGridIndex] + pointToEvaluatePart * (m_CoefficientsB[leftGridIndex] + pointToEvaluatePart * (m_CoefficientsC[leftGridIndex] + pointToEvaluatePart * m_CoefficientsD[leftGridIndex]));
        }

        public double GetDerivative(double pointToEvaluate, int nonLastLeftGridIndex)
        {
            double pointToEvaluatePart = (pointToEvaluate - m_DoubleLabels[nonLastLeftGridIndex]);
            // The derivative of the interval cubic, B + 2*C*t + 3*D*t^2, written in Horner form.
            return m_CoefficientsB[nonLastLeftGridIndex] + pointToEvaluatePart * (2 * m_CoefficientsC[nonLastLeftGridIndex] + pointToEvaluatePart * 3 * m_CoefficientsD[nonLastLeftGridIndex]);
        }

        public double GetIntegral(double lowerBound, double upperBound, int nonLastLeftGridIndex)
        {
            double integral = 0;
            double leftGridPoint = m_DoubleLabels[nonLastLeftGridIndex];
            double rightGridPoint = m_DoubleLabels[nonLastLeftGridIndex + 1];

            // Whole intervals up to the last grid point not beyond upperBound are added as
            // antiderivative differences, and the start moves to the next grid point; the last
            // interval is left to the partial step below.
            while (nonLastLeftGridIndex < m_GridPointCount - 2 && m_DoubleLabels[nonLastLeftGridIndex + 1] <= upperBound)
            {
                double currentPart = rightGridPoint - leftGridPoint;
                // The antiderivative of the interval cubic from its left grid point is F(t) = t*(y
                // + t*(B/2 + t*(C/3 + t*D/4))); here it is taken at the full width h.
                integral += currentPart * (m_Values[nonLastLeftGridIndex] + currentPart * (m_CoefficientsB[nonLastLeftGridIndex] / 2 + currentPart * (m_CoefficientsC[nonLastLeftGridIndex] / 3 + currentPart * m_CoefficientsD[nonLastLeftGridIndex] / 4)));

                currentPart = lowerBound - leftGridPoint;
                // Subtracts F at the start of the range. After the first pass lowerBound equals
                // the left grid point, so this term is zero.
                integral -= currentPart * (m_Values[nonLastLeftGridIndex] + currentPart * (m_CoefficientsB[nonLastLeftGridIndex] / 2 + currentPart * (m_CoefficientsC[nonLastLeftGridIndex] / 3 + currentPart * m_CoefficientsD[nonLastLeftGridIndex] / 4)));

                lowerBound = m_DoubleLabels[nonLastLeftGridIndex + 1];
                ++nonLastLeftGridIndex;
                leftGridPoint = lowerBound;
                rightGridPoint = m_DoubleLabels[nonLastLeftGridIndex + 1];
            }
            // Example with labels 0, 1, 2, bounds 0.5 to 1.5 and start index 0: the loop adds
            // F0(1) - F0(0.5) and moves to index 1, then this step adds F1(0.5) - F1(0).
            double pointToEvaluatePart = upperBound - leftGridPoint;
            integral += pointToEvaluatePart * (m_Values[nonLastLeftGridIndex] + pointToEvaluatePart * (m_CoefficientsB[nonLastLeftGridIndex] / 2 + pointToEvaluatePart * (m_CoefficientsC[nonLastLeftGridIndex] / 3 + pointToEvaluatePart * m_CoefficientsD[nonLastLeftGridIndex] / 4)));
            pointToEvaluatePart = lowerBound - leftGridPoint;
            return integral - pointToEvaluatePart * (m_Values[nonLastLeftGridIndex] + pointToEvaluatePart * (m_CoefficientsB[nonLastLeftGridIndex] / 2 + pointToEvaluatePart * (m_CoefficientsC[nonLastLeftGridIndex] / 3 + pointToEvaluatePart * m_CoefficientsD[nonLastLeftGridIndex] / 4)));
        }


        /// <summary>
        /// The coefficient arrays come from ArrayMemoryPool as requested in
        /// GetCoefficientsReferences: B and D get one entry per interval, C one per grid point.
        /// </summary>
        private double[] m_DoubleLabels;
        private double[] m_Values;
        private int m_GridPointCount;
        private double[] m_CoefficientsB;
        private double[] m_CoefficientsC;
        private double[] m_CoefficientsD;
    }
}
