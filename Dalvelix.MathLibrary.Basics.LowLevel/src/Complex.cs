using System.Runtime.InteropServices;

namespace Dalvelix.MathLibrary.Basics
{
    /// <summary>
    /// A complex number laid out as Fortran's COMPLEX*16: real part, then imaginary part.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Complex
    {
        public double RealPart;
        public double ImaginaryPart;

        public Complex(double realPart, double imaginaryPart)
        {
            RealPart = realPart;
            ImaginaryPart = imaginaryPart;
        }
    }
}
