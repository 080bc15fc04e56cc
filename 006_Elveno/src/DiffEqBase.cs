/*
 * Keeps up to six user functions for a differential-equation solver, with a DiffEqDelegate for
 * each. Each delegate is built by DiffEqFunc.Delegate, using a vector length taken from one of
 * three dimension properties. Setting m_NvarDims rebuilds the derivs, jacobn and score delegates,
 * m_N1Dims rebuilds load2, and m_N2Dims rebuilds load and load1, so a count must be set before its
 * delegates can be called. CheckDimensions works out result dimensions, fmin reduces a shooting
 * residual to one number, and findNvar sizes the system by probing the load delegate.
 */
using Elveno;
using Mcd;
using Microsoft.VisualC;
using Mpl.Run;
using System;
using System.Runtime.CompilerServices;

internal partial class DiffEqBase
{
    /// <summary>
    /// Selects the routine fmin runs; fmin accepts only SHOOT and SHOOTF.
    /// </summary>
    public enum FuncEnum
    {
        STIFF = 0,
        STIFBS = 1,
        BSSTEP = 2,
        RKQS = 3,
        SHOOT = 4,
        SHOOTF = 5
    }

    private Function m_DerivsFunction;

    private Function m_JacobnFunction;

    private Function m_LoadFunction;

    private Function m_Load1Function;

    private Function m_Load2Function;

    private Function m_ScoreFunction;

    private DiffEqDelegate m_DerivsDelegate;

    private DiffEqDelegate m_JacobnDelegate;

    private DiffEqDelegate m_LoadDelegate;

    private DiffEqDelegate m_Load1Delegate;

    private DiffEqDelegate m_Load2Delegate;

    private DiffEqDelegate m_ScoreDelegate;

    private int mm_NvarDims;

    private int mm_N1Dims;

    private int mm_N2Dims;

    private int m_ScoreReturnDims;

    private int m_nvar;

    private double m_x1;

    private double m_x2;

    public int error_param_no;

    /// <summary>
    /// Each set replaces the delegates with new ones of the given length. A function left null
    /// keeps its delegate as it was, which is null from construction.
    /// </summary>
    private int m_NvarDims
    {
        get
        {
            return mm_NvarDims;
        }
        set
        {
            mm_NvarDims = value;
            Function derivsFunction = m_DerivsFunction;
            if (derivsFunction != null)
            {
                m_DerivsDelegate = DiffEqFunc.Delegate(derivsFunction, value);
            }
            Function jacobnFunction = m_JacobnFunction;
            if (jacobnFunction != null)
            {
                m_JacobnDelegate = DiffEqFunc.Delegate(jacobnFunction, value);
            }
            Function scoreFunction = m_ScoreFunction;
            if (scoreFunction != null)
            {
                m_ScoreDelegate = DiffEqFunc.Delegate(scoreFunction, value);
            }
        }
    }

    private int m_N1Dims
    {
        get
        {
            return mm_N1Dims;
        }
        set
        {
            mm_N1Dims = value;
            Function load2Function = m_Load2Function;
            if (load2Function != null)
            {
                m_Load2Delegate = DiffEqFunc.Delegate(load2Function, value);
            }
        }
    }

    private int m_N2Dims
    {
        get
        {
            return mm_N2Dims;
        }
        set
        {
            mm_N2Dims = value;
            Function loadFunction = m_LoadFunction;
            if (loadFunction != null)
            {
                m_LoadDelegate = DiffEqFunc.Delegate(loadFunction, value);
            }
            Function load1Function = m_Load1Function;
            if (load1Function != null)
            {
                m_Load1Delegate = DiffEqFunc.Delegate(load1Function, value);
            }
        }
    }

    public DiffEqBase(Function DerivsFunction, Function JacobnFunction, Function LoadFunction, Function Load1Function, Function Load2Function, Function ScoreFunction)
    {
        m_DerivsFunction = DerivsFunction;
        m_JacobnFunction = JacobnFunction;
        m_LoadFunction = LoadFunction;
        m_Load1Function = Load1Function;
        m_Load2Function = Load2Function;
        m_ScoreFunction = ScoreFunction;
        // Only the backing fields are written here, so the dimension setters do not run and no
        // delegate exists yet.
        mm_NvarDims = -1;
        mm_N1Dims = -1;
        mm_N2Dims = -1;
        m_ScoreReturnDims = -1;
        m_nvar = -1;
        m_x1 = -1.0;
        m_x2 = -1.0;
        error_param_no = 0;
    }

    /// <summary>
    /// Requires x1 and x2 to share a dimension and builds the result's column dimension from that
    /// shared dimension and y's column dimensions from ColDimensionArray(0).
    /// </summary>
    public MatDim CheckDimensions(NumVal x1, NumVal x2, MatVal y)
    {
        Dim dim = x1.m_dim;
        Dim dim2 = x2.m_dim;
        // Dim.Eq is called only when the two dimensions are not already equal.
        Dim dim3 = ((dim != dim2) ? Dim.Eq(dim, dim2, 3u) : dim);
        MatDim matDim = MatDim.make(y);
        return MatDim.makeColDimension(dim3, matDim.ColDimensionArray(0), 0);
    }

    public MatDim CheckDimensions(NumVal x1, NumVal x2, NumVal y)
    {
        Dim dim2 = x2.m_dim;
        Dim dim = x1.m_dim;
        Dim dim3 = ((dim != dim2) ? Dim.Eq(dim, dim2, 3u) : dim);
        // For a scalar y, the second entry is y's dimension multiplied by the x dimension.
        return MatDim.makeColDimension(dim3, Dim.Mult(((DimVal)y).m_dim, dim3), 0);
    }

    /// <summary>
    /// Runs shootf or shoot, then sets pfret to half the sum of squares of px1[1..n], where n =
    /// *pn1.
    /// </summary>
    public unsafe void fmin(EfiCallContext* cx, double* pf, double* pfret, FuncEnum fn, int* pn1, double* px1, int* pn2, double* px2, int* pn3, int* pn4, double* px3, double** pp, double* peps)
    {
        int num = 1;
        double num2 = 0.0;
        if (fn == FuncEnum.SHOOTF)
        {
            shootf(cx, *pn1, pf, px1, pn2, px2, pn3, pn4, px3, pp, peps);
        }
        else if (fn == FuncEnum.SHOOT)
        {
            shoot(cx, *pn1, pf, px1, pn3, pn4, px3, pp, peps);
        }
        else
        {
            // Any other routine raises an error, and pfret is left unwritten.
            AppException.Raise("invalid FuncEnum passed to fdjac", uint.MaxValue);
            return;
        }
        // Indexing is 1-based and px1[0] is skipped, so px1 needs n+1 slots. Example: n=2,
        // px1[1]=3, px1[2]=4 gives pfret = 0.5*(9+16) = 12.5; n=0 gives 0.
        int num3 = *pn1;
        if (1 <= num3)
        {
            do
            {
                double num4 = px1[num];
                num2 = num4 * num4 + num2;
                num++;
            }
            while (num <= num3);
        }
        *pfret = num2 * 0.5;
    }

    /// <summary>
    /// Calls the load delegate once at (x, y) and reads the system size from its result: a scalar
    /// gives 1, a matrix gives its row count, and anything else raises "nvar finder failed".
    /// m_LoadDelegate exists only after m_N2Dims has been set while a load function is held.
    /// </summary>
    public unsafe void findNvar(EfiCallContext* cx, double x, double* y, ref int nres)
    {
        MatVal matVal;
        object obj = m_LoadDelegate(x, y);
        if (!(obj is NumVal))
        {
            matVal = obj as MatVal;
        }
        else
        {
            nres = 1;
            return;
        }
        if (matVal != null)
        {
            nres = matVal.Rows;
        }
        else
        {
            AppException.Raise("nvar finder failed", uint.MaxValue);
        }
    }
}
