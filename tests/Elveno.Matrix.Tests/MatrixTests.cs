/*
 * Checks Matrix and Affine routines on small matrices. M takes elements row by row and Re reads
 * the real part of one element. Tests cover units carried through determinant and inverse,
 * Cholesky factors, eigenvectors, unit and singularity errors, Match, feet-and-inch strings and
 * sorting.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class MatrixTests
{
    static readonly Dim L = Dim.Parse("V{Length 60000}");

    // A rows x cols matrix from its elements listed row by row.
    static MatVal M(int rows, int cols, params double[] rowMajor)
    {
        MatVal m = new MatVal(rows, cols);
        for (int i = 0; i < rowMajor.Length; i++) m.set(i / cols, i % cols, new NumVal(rowMajor[i]));
        return m;
    }

    static double Re(MatVal m, int r, int c) { return ((NumVal)m.get(r, c)).Data.rp; }

    [Fact]
    public void InverseAndDeterminantCarryUnits()
    {
        // dv gives the whole matrix Length units. det = 4*6 - 7*2 = 10 in Length squared, and the
        // inverse is (1/10)[[6, -7], [-2, 4]] in Length^-1.
        MatVal a = M(2, 2, 4, 7, 2, 6).dv(L);
        NumVal d = (NumVal)Matrix.det_f(a);
        Assert.Equal(10.0, d.Data.rp, 12);
        Assert.Same(Dim.Pwr(L, 2), d.m_dim);
        MatVal inv = (MatVal)Matrix.inv(a);
        Assert.Same(Dim.Pwr(L, -1), inv.m_dim);
        Assert.Equal(0.6, Re(inv, 0, 0), 12);
        Assert.Equal(-0.7, Re(inv, 0, 1), 12);
        Assert.Equal(-0.2, Re(inv, 1, 0), 12);
        Assert.Equal(0.4, Re(inv, 1, 1), 12);
    }

    [Fact]
    public void CholeskyFactorsASymmetricPositiveDefiniteMatrix()
    {
        // [[4, 2], [2, 3]] = L L^T with L = [[2, 0], [1, sqrt 2]].
        MatVal l = (MatVal)Matrix.cholesky(M(2, 2, 4, 2, 2, 3));
        Assert.Equal(2.0, Re(l, 0, 0), 12);
        Assert.Equal(0.0, Re(l, 0, 1), 12);
        Assert.Equal(1.0, Re(l, 1, 0), 12);
        Assert.Equal(Math.Sqrt(2.0), Re(l, 1, 1), 12);
    }

    [Fact]
    public void EigenvectorOfAKnownEigenvalue()
    {
        // [[2, 1], [1, 2]] has eigenvalue 3 with unit eigenvector (1, 1)/sqrt 2.
        MatVal v = (MatVal)Matrix.eigenvec(M(2, 2, 2, 1, 1, 2), new NumVal(3.0));
        Assert.Equal(Math.Sqrt(0.5), Re(v, 0, 0), 8);
        Assert.Equal(Math.Sqrt(0.5), Re(v, 1, 0), 8);
    }

    [Fact]
    public void ProductOfMatricesWhoseUnitsDoNotCancelRaises()
    {
        // Row 0 carries Length and row 1 carries none, and multiplying even by the identity
        // raises.
        MatVal b = M(2, 2, 0, 0, 3, 4);
        b.set(0, 0, new NumVal(1, 0, L));
        b.set(0, 1, new NumVal(2, 0, L));
        AppException e = Assert.Throws<AppException>(() => Matrix.mult(M(2, 2, 1, 0, 0, 1), b));
        Assert.Equal("matrix unit mismatch", e.Message);
    }

    [Fact]
    public void SingularMatrixHasNoInverse()
    {
        AppException e = Assert.Throws<AppException>(() => Matrix.inv(M(2, 2, 1, 2, 2, 4)));
        Assert.Equal("singularity", e.Message);
    }

    [Fact]
    public void MatchFindsEveryIndexFromOrigin()
    {
        // With origin 1, the value 3 sits at positions 2 and 4. With origin 0 and "gt" 9, nothing
        // matches and the call raises.
        MatVal r = (MatVal)Matrix.Match(1, 0.0, new NumVal(3.0), M(4, 1, 1, 3, 5, 3), null);
        Assert.Equal(2, r.Rows);
        Assert.Equal(2.0, Re(r, 0, 0));
        Assert.Equal(4.0, Re(r, 1, 0));
        AppException e = Assert.Throws<AppException>(() => Matrix.Match(0, 0.0, new NumVal(9.0), M(2, 1, 1, 3), new StrVal("gt")));
        Assert.Equal("no matching values found", e.Message);
    }

    [Fact]
    public void FeetInchesFractionRoundTrips()
    {
        // 5 ft 3-1/2 in = 63.5 in, and 63.5 * 0.0254 m = 1.6129 m. FIF_inverse prints that value
        // back in the same form.
        NumVal x = (NumVal)Affine.FIF(new StrVal("5' 3-1/2\""), null, null);
        Assert.Equal(1.6129, x.Data.rp, 10);
        Assert.Equal("5' 3-1/2\"", ((StrVal)Affine.FIF_inverse(x)).m_string);
    }

    [Fact]
    public void SortIsAscending()
    {
        MatVal s = (MatVal)Matrix.sort(M(4, 1, 3, 1, 4, 2));
        for (int i = 0; i < 4; i++) Assert.Equal(i + 1.0, Re(s, i, 0));
    }
}
