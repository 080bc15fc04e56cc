using System;
using System.Globalization;
using Mcd;
using Mpl.Run;

namespace Elveno
{
    public static class Debug
    {
        /// <summary>
        /// format(S, x, y, ...): S with each {k} (or {k:format}) replaced by the k-th value after it
        /// (from 0): strings as they are, real numbers by .NET's numeric formats, complex as a+bi.
        /// </summary>
        public static object formatV(object[] args)
        {
            if (args.Length < 1) AppException.Raise("wrong number of arguments");
            string s = ((DimVal)args[0]).IsString;
            if (s == null) AppException.Raise("must be a string", 1);
            object[] v = new object[args.Length - 1];
            for (int k = 0; k < v.Length; k++)
            {
                DimVal d = (DimVal)args[k + 1];
                NumVal n = d as NumVal;
                if (d.IsString != null) v[k] = d.IsString;
                else if (n != null && n.Imag == 0) v[k] = n.Real;
                else if (n != null) v[k] = n.Real.ToString(CultureInfo.InvariantCulture) + (n.Imag < 0 ? "-" : "+") + Math.Abs(n.Imag).ToString(CultureInfo.InvariantCulture) + "i";
                else AppException.Raise("must be a scalar or a string", (uint)k + 2);
            }
            try
            {
                return new StrVal(string.Format(CultureInfo.InvariantCulture, s, v));
            }
            catch (FormatException)
            {
                return AppException.Raise("invalid format string", 1);
            }
        }
    }
}
