/*
 * Entry points that sort optional arguments for the ODE and PDE solvers and forward them to
 * Module1. stateSpace, the odepack variants (LSODA, LSODE, Adams), radau5 and the mass-matrix
 * odepackmj calls place their optional jacobian, mass matrix and option values by position and
 * type. pdeinterp interpolates bilinearly within a grid of samples. The numol helpers decode a
 * boundary-condition matrix whose third column gives each row's type as "D", "N" or "NA".
 */
using Elveno;
using Mcd;
using Mpl.Run;
using System;

namespace Elveno
{
    public partial struct DiffEq
    {
        /// <summary>
        /// opt1 and opt2 must be given together; supplying only opt1 raises too_few_arguments. Both
        /// are cast to Function, so a non-function argument is passed on as null.
        /// </summary>
        public static object stateSpace(double __unnamed000, object __unnamed001, object __unnamed002, object __unnamed003, object __unnamed004, Function __unnamed005, object opt1, object opt2)
        {
            Function function = null;
            Function function2 = null;
            if (opt1 != null)
            {
                if (opt2 == null)
                {
                    AppException.Raise("too_few_arguments\t7\t6", uint.MaxValue);
                }
                function2 = opt1 as Function;
                function = opt2 as Function;
            }
            return global::Module1.statespace(__unnamed000, __unnamed001, __unnamed002, __unnamed003, __unnamed004, __unnamed005, function2, function, ODEPACK_ALGO.ODEPACK_ALGO_STATESPACE);
        }

        /// <summary>
        /// Sorts up to three optional arguments into a jacobian function, a square matrix and a
        /// further value. With three, they map in order. With two, a leading function keeps its
        /// place, and the second argument goes to the matrix slot only if sp yields a square
        /// matrix, otherwise to the last slot; a leading non-function fills the matrix and last
        /// slots in order. A lone argument is the jacobian if it is a Function, otherwise it is
        /// placed by the same squareness test. Example: (jac, 3×3 M) gives function=jac, obj=M;
        /// (jac, 3×2 A) gives obj2=A.
        /// </summary>
        public static object radau5(object __unnamed000, object __unnamed001, object __unnamed002, object __unnamed003, Function __unnamed004, object opt1, object opt2, object opt3)
        {
            Function function = null;
            object obj = null;
            object obj2 = null;
            MatVal outMat = null;
            // A non-null opt3 selects the three-argument mapping even when opt2 is null.
            if (opt3 != null)
            {
                function = opt1 as Function;
                obj = opt2;
                obj2 = opt3;
            }
            else if (opt2 != null)
            {
                function = opt1 as Function;
                if (function != null)
                {
                    if (global::Module1.sp(opt2, ref outMat) && outMat.Rows == outMat.Cols)
                    {
                        obj = opt2;
                    }

                    else
                    {
                        obj2 = opt2;
                    }
                }
                else
                {
                    obj = opt1;
                    obj2 = opt2;
                }
            }
            else if (opt1 != null)
            {
                function = opt1 as Function;
                if (function == null)
                {
                    if (global::Module1.sp(opt1, ref outMat) && outMat.Rows == outMat.Cols)
                    {
                        obj = opt1;
                    }

                    else
                    {
                        obj2 = opt1;
                    }
                }
            }
            return global::Module1.radau5J(__unnamed000, __unnamed001, __unnamed002, __unnamed003, __unnamed004, function, obj, obj2);
        }

        /// <summary>
        /// Wraps a in a NumVal and passes it as the options value, unless it converts to a
        /// Function; in that case it fills the jacobian slot instead.
        /// </summary>
        public static object _dlsoda(double a, object c, object d, object f, object i, Function j)
        {
            Function function = null;
            object obj = new NumVal(a);
            object obj2 = null;
            if (obj != null)
            {
                function = obj as Function;
                if (function == null)
                {
                    obj2 = obj;
                }
            }
            return global::Module1.odepack(c, d, f, i, j, function, obj2, ODEPACK_ALGO.ODEPACK_ALGO_LSODA);
        }

        /// <summary>
        /// Forwards with no jacobian and j as the options value, using the LSODE Adams algorithm.
        /// </summary>
        public static object adams(object a, object c, object d, object f, Function i, object j)
        {
            return global::Module1.odepack(a, c, d, f, i, null, j, ODEPACK_ALGO.ODEPACK_ALGO_LSODE_ADAMS_IN_STIFF);
        }

        /// <summary>
        /// With both optionals, opt1 is the jacobian (null if it is not a Function) and opt2 is the
        /// options. With only opt1, it is the jacobian when it is a Function and the options
        /// otherwise.
        /// </summary>
        public static object dlsoda(object __unnamed000, object __unnamed001, object __unnamed002, object __unnamed003, Function __unnamed004, object opt1, object opt2)
        {
            Function function = null;
            object obj = null;
            if (opt2 != null)
            {
                function = opt1 as Function;
                obj = opt2;
            }
            else if (opt1 != null)
            {
                function = opt1 as Function;
                if (function == null)
                {
                    obj = opt1;
                }
            }
            return global::Module1.odepack(__unnamed000, __unnamed001, __unnamed002, __unnamed003, __unnamed004, function, obj, ODEPACK_ALGO.ODEPACK_ALGO_LSODA);
        }

        /// <summary>
        /// Sorts its arguments the same way as dlsoda, but runs the LSODE algorithm.
        /// </summary>
        public static object dlsode(object __unnamed000, object __unnamed001, object __unnamed002, object __unnamed003, Function __unnamed004, object opt1, object opt2)
        {
            Function function = null;
            object obj = null;
            if (opt2 != null)
            {
                function = opt1 as Function;
                obj = opt2;
            }
            else if (opt1 != null)
            {
                function = opt1 as Function;
                if (function == null)
                {
                    obj = opt1;
                }
            }
            return global::Module1.odepack(__unnamed000, __unnamed001, __unnamed002, __unnamed003, __unnamed004, function, obj, ODEPACK_ALGO.ODEPACK_ALGO_LSODE);
        }

        /// <summary>
        /// Mass-matrix form that passes null in place of odepackmj's third function argument.
        /// </summary>
        public static object odepackM(object a, object c, object d, object f, object i, Function j, Function m, object n)
        {
            return global::Module1.odepackmj(a, c, d, f, i, j, m, null, n);
        }

        public static object odepackMJ(object a, object c, object d, object f, object i, Function j, Function m, Function n, object p)
        {
            return global::Module1.odepackmj(a, c, d, f, i, j, m, n, p);
        }

        /// <summary>
        /// Bilinear interpolation on grid i, whose rows sample x evenly from a to c and whose
        /// columns sample y evenly from d to f. (j, m) is the query point; j must match a's
        /// dimension and m must match d's. The grid needs at least two rows and two columns for
        /// each step to be defined.
        /// </summary>
        public static object pdeinterp(object a, object c, object d, object f, object i, object j, object m)
        {
            Dim.Eq(DimVal.DimOf(a), DimVal.DimOf(j), 1u);
            Dim.Eq(DimVal.DimOf(d), DimVal.DimOf(m), 2u);
            MatVal matVal = i as MatVal;
            double rp = (j as NumVal).Data.rp;
            double rp2 = (m as NumVal).Data.rp;
            double rp3 = (a as NumVal).Data.rp;
            double rp4 = (c as NumVal).Data.rp;
            double rp5 = (d as NumVal).Data.rp;
            double rp6 = (f as NumVal).Data.rp;
            int num = matVal.Rows - 1;
            int num2 = matVal.Cols - 1;
            double num3 = (rp4 - rp3) / (double)num;
            double num4 = (rp6 - rp5) / (double)num2;
            // Fractional row position. Example: a=0, c=10 and 11 rows give step 1, so j=3.25 lands
            // in cell 3 with fraction 0.25.
            double num5 = (rp - rp3) / num3;
            int num6 = (int)num5;
            int num7 = num - 1;
            int num8;
            // The cell index is clamped to the last full cell, but the fraction is not, so a query
            // outside the grid extrapolates linearly from the edge cell: j=12 in the example uses
            // cell 9 with fraction 3. The int cast truncates toward zero, so j=-0.5 uses cell 0
            // with fraction -0.5.
            if (num6 < 0)
            {
                num8 = 0;
            }
            else if (num6 > num7)
            {
                num8 = num7;
            }
            else
            {
                num8 = num6;
            }
            double num9 = (rp2 - rp5) / num4;
            int num10 = (int)num9;
            int num11 = num2 - 1;
            int num12;
            if (num10 < 0)
            {
                num12 = 0;
            }
            else if (num10 > num11)
            {
                num12 = num11;
            }
            else
            {
                num12 = num10;
            }
            int num13 = num8 + 1;
            int num14 = num12 + 1;
            double num15 = num5 - (double)num8;
            double num16 = num9 - (double)num12;
            double num17 = 1.0 - num16;
            double num18 = 1.0 - num15;
            // Storage is column-major, with entry (row, col) at Anr*col + m_offset + row. Each
            // corner is weighted by the product of the opposite fractional distances, and the four
            // weights sum to 1.
            double num19 = matVal.m_rarr[matVal.Anr * num12 + matVal.m_offset + num8] * (num18 * num17);
            double num20 = matVal.m_rarr[matVal.Anr * num12 + matVal.m_offset + num13] * (num17 * num15) + num19;
            double num21 = matVal.m_rarr[matVal.Anr * num14 + matVal.m_offset + num13] * (num16 * num15) + num20;
            double num22 = matVal.m_rarr[matVal.Anr * num14 + matVal.m_offset + num8] * (num18 * num16) + num21;
            // The result carries the grid's uniform dimension.
            return new NumVal(num22).dv(matVal.UniformDimension);
        }

        /// <summary>
        /// Turns a boundary-condition matrix into a Rows×2 code matrix. Every entry starts at 1.
        /// For each of columns 0 and 1 that holds a number, a "D" row adds 1 and an "N" row adds 2,
        /// while "NA" leaves the entry at 1. Example: a row (5, non-number, "N") gives codes (3,
        /// 1). The matrix needs at least three columns, and any other type string, or a non-string
        /// type, raises.
        /// </summary>
        public static MatVal numol_help1(object a)
        {
            MatVal matVal = a as MatVal;
            if (matVal == null)
            {
                AppException.Raise("invalid bc_func matrix", 9u);
            }
            if (matVal.Cols < 3)
            {
                AppException.Raise("invalid bc_func matrix", 9u);
            }
            double[] array = new double[matVal.Rows << 1];
            int num = 0;
            if (0 < matVal.Rows << 1)
            {
                do
                {
                    array[num] = 1.0;
                    num++;
                }
                while (num < matVal.Rows << 1);
            }
            MatVal matVal2 = new MatVal(array, null, matVal.Rows, 2);
            for (int num2 = 0; num2 < matVal.Rows; num2++)
            {
                string text = ((DimVal)matVal.get___nd4735e3a265e16eee03f5971(num2, 2)).IsString;
                if (text == null)
                {
                    AppException.Raise("invalid bc_func matrix", 9u);
                    AppException.Raise("invalid bc_func matrix", 9u);
                    return matVal2;
                }
                for (int i = 0; i < 2; i++)
                {
                    if (global::Module1.is_num(matVal.get___nd4735e3a265e16eee03f5971(num2, i)) != null)
                    {
                        int num3 = matVal2.Anr * i + matVal2.m_offset + num2;
                        if (text.Equals("D"))
                        {
                            double[] rarr = matVal2.m_rarr;
                            rarr[num3] += 1.0;
                        }
                        else if (text.Equals("N"))
                        {
                            double[] rarr2 = matVal2.m_rarr;
                            rarr2[num3] += 2.0;
                        }
                        else if (!text.Equals("NA"))
                        {
                            AppException.Raise("invalid bc_func matrix", 9u);
                            return matVal2;
                        }
                    }
                }
            }
            return matVal2;
        }

        /// <summary>
        /// Collects, in row order, the numeric entries of column a from rows whose type in column 2
        /// equals c, and returns them as a column vector. Rows with a non-numeric entry in column a
        /// are skipped. Example: types D, N, D with column values 5, 6, 7 and c = "D" give [5; 7].
        /// If nothing matches, an empty MatVal is returned.
        /// </summary>
        public static MatVal numol_help2(int a, string c, object d)
        {
            MatVal matVal = d as MatVal;
            if (matVal == null)
            {
                AppException.Raise("invalid bc_func matrix", 9u);
            }
            if (matVal.Cols < 3)
            {
                AppException.Raise("invalid bc_func matrix", 9u);
            }
            double[] array = new double[matVal.Rows];
            int num2 = 0;
            for (int num = 0; num < matVal.Rows; num++)
            {
                string text = ((DimVal)matVal.get___nd4735e3a265e16eee03f5971(num, 2)).IsString;
                if (text == null)
                {
                    AppException.Raise("invalid bc_func matrix", 9u);
                    break;
                }
                NumVal numVal = global::Module1.is_num(matVal.get___nd4735e3a265e16eee03f5971(num, a));
                if (text.Equals(c) && numVal != null)
                {
                    array[num2] = numVal.Data.rp;
                    num2++;
                }
            }
            if (num2 == 0)
            {
                return new MatVal();
            }
            return new MatVal(array, null, num2, 1, matVal.Rows);
        }
    }
}
