/*
 * DMS and FIF turn the parts of a measure into one dimensioned number. DMS weights up to three
 * parts, given separately or as one column vector, into a seconds total and scales it to a
 * dimensionless value. FIF takes feet, inches and a fraction, either as three values or as one
 * text matched against the static patterns.
 */
using System;
using Mpl;
using Mcd;
using Dim = Mcd.Dim;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Elveno {
	public partial struct Affine {
		/// <summary>
		/// FIF tries these in order, and the first whose match covers the whole text wins.
		/// </summary>
		static Regex[] s_fif;
		static Regex s_hms;

		static Dim s_Time;
		static Dim s_Length;

		static Affine() {
			s_fif = new Regex[] {
				new Regex("\\s*(?<b>[+-])?((?<f>\\d+)')?\\s*(?<i>\\d+)?((\\s+|[-])?(?<n>\\d+)/(?<d>\\d+))?\"?\\s*"),
				new Regex("\\s*(?<b>[+-])?(?<n>\\d+)/(?<d>\\d+)\"?\\s*"),
				new Regex("\\s*(?<b>[+-])?(?<f>\\d+)'\\s*(?<n>\\d+)/(?<d>\\d+)\"?\\s*"),
			};
			s_hms = new Regex("\\s*(?<b>[+-])?(?<h>\\d+):(?<m>\\d{1,2}):(?<s>(\\d+(\\.\\d+)?))\\s*");
			s_Time = Dim.Parse("V{Time 60000}");
			s_Length = Dim.Parse("V{Length 60000}");
		}

		public static object DMS(object a, object b, object c) {	
			if (a is MatVal && ((MatVal)a).Cols == 1 && b == null && c == null) {
				// only one value, parse the arguments
				((MatVal)a).assertRealVector(1);
				Dim d = ((DimVal)a).m_dim;
				if (d != Dim.identity) Dim.Id(d, 1);
				// The row count sets how many parts are unpacked: falling through fills c, then b,
				// then a, so a two-row vector leaves c null.
				switch (((MatVal)a).Rows) {
				case 3:
					c = ((MatVal)a).get___n6b86b273ff34fce19d6b804e(2);
					goto case 2;
				case 2:
					b = ((MatVal)a).get___n6b86b273ff34fce19d6b804e(1);
					goto case 1;
				case 1:
					a = ((MatVal)a).get___n6b86b273ff34fce19d6b804e(0);
					break;
				default:
					Mpl.Run.AppException.Raise("must be a 3 element vector",1);
					break;
				}
			}
			// The weights are 3600, 60 and 1, so parts 1, 30 and 0 give 5400 before scaling.
			double _ = Module1.gn(a,1) * 60 * 60;
			if (b != null) {
				_ += Module1.gn(b,2) * 60;
			}
			if (c != null) {
				_ += Module1.gn(c,3);
			}
			_ *= 4.84813681109536e-6;
			return new NumVal(_,0,Dim.identity);
		}
		
		public static object FIF(object a, object b, object c) {
			// handle feet, inches, and fraction separately
			double foot=0,inch=0,frac=0;
			double scale=1;
			bool neg=false;
			bool parsed=false;
			
			if (Module1.gk(a) && b==null && c==null) {
				// one argument input, match on regular expressions
				String s = Module1.gl(a,uint.MaxValue,"must be string");
				for (uint i=0;i!=s_fif.Length;++i) {
					Match m = s_fif[i].Match(s);
					// Match is not anchored, so comparing lengths rejects a match that covers only
					// part of the text.
					if (m.Value.Length != s.Length) continue;
					GroupCollection g = m.Groups;
					parse(g,"f",ref foot); 
					parse(g,"i",ref inch); 
					parse(g,"n",ref frac); 
					parse(g,"d",ref scale); 
					parse(g,"b",ref neg); /*dash is additive inverse*/
					parsed = true;
					break;
				}
				if (!parsed) Mpl.Run.AppException.Raise("bad_fif_string",1);
			}
			if (!parsed) {
				foot = Module1.gn(a, 1);
				inch = b != null ? Module1.gn(b, 2) : 0;
				frac = c != null ? Module1.gn(c, 3) : 0;
			}
			
			// "5' 3 1/2" gives foot 5, inch 3, frac 1 and scale 2, so 60 + 3 + 0.5 = 63.5 before
			// the factor. Scale stays 1 when no denominator is given.
			double _ = ((foot * 12 + inch + frac/scale) * 0.0254);
			return new NumVal(neg ? (-_) : _, 0, s_Length);
		}

		static void parse(GroupCollection g, String s, ref bool x) {
			Group _ = g[s];
			if (_.Success) {
				// Only a "-" sign sets neg, and a "+" sign clears it.
				x = _.Value.Equals("-");
			}
		}
		static void parse(GroupCollection g, String s, ref double x) {
			Group _ = g[s];
			if (_.Success) {
				x = Double.Parse(_.Value,NumberFormatInfo.InvariantInfo);
			}
		}
	}
}
