using Dalvelix.MathLibrary.Basics.BLAS;

namespace Dalvelix.MathLibrary.Basics.LowLevel.BLAS
{
    /// <summary>
    /// Matrix multiplication c = alpha*op(a)*op(b) + beta*c of column major matrices.
    /// </summary>
    public interface ILevel3LinearAlgebra
    {
        void dgemm(int m, int n, int k, double alpha, double[] a, double[] b, double beta, double[] c);

        void dgemm(int m, int n, int k, double alpha, double[] a, MatrixTransposeState transA, double[] b, MatrixTransposeState transB, double beta, double[] c);
    }
}
