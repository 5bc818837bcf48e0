using Dalvelix.MathLibrary.Basics.LowLevel.BLAS;
using Dalvelix.MathLibrary.Basics.LowLevel.LaPack;
using Dalvelix.MathLibrary.Basics.LowLevel.MKL;

namespace Dalvelix.MathLibrary.Basics.LowLevel
{
    /// <summary>
    /// Hands out the wrappers of the native BLAS and LAPACK libraries.
    /// </summary>
    public static class LowLevelMathLibrary
    {
        public static readonly ILapack Lapack = new Lapack_3_4();

        public static readonly Level1_BLAS Level1BLAS = new Level1_BLAS_mkl_10_2();

        public static readonly ILevel3LinearAlgebra Level3BLAS = new Level3_CBLAS();
    }
}
