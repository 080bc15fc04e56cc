/*
 * Implements the worksheet functions for delimited text data: READCSV, READTEXT, READPRN and
 * READFILE pass the file, delimiter and ranges to read, or to READFILE's fixed-width path, which
 * hand the fields to Module1.records and Module1.matrix; WRITEPRN and APPENDPRN format arrays with
 * prn and save them. range turns an optional argument into a first and last index, with -1
 * standing for the open end. READFILE's fixed mode rewrites each line as tab-separated text in
 * memory, so the same record reader handles it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// Reading and writing delimited data files. A row or column range is a start index (to the
	/// end) or a vector of first and last index, counted from 0; an absent range takes all.
	/// </summary>
	public partial struct IO
	{
		private static void range(object v, uint arg, out int first, out int last)
		{
			first = 0;
			last = -1;
			if (v == null)
			{
				return;
			}
			double a, b = -1;
			MatVal m = v as MatVal;
			// A two-element real array gives first and last; it may be a row (1 by 2) or a column
			// (2 by 1).
			if ((object)m != null && m.Isize == 2 && m.IsRealMatrix)
			{
				a = m.get_real(0, 0);
				b = m.Cols == 2 ? m.get_real(0, 1) : m.get_real(1, 0);
			}
			else if (v is NumVal && ((NumVal)v).Data.ip == 0)
			{
				a = ((NumVal)v).Data.rp;
			}
			else
			{
				AppException.Raise("must be an index or a vector of two indices", arg);
				// Leaves a unassigned on no other path, so the checks below can read it.
				return;
			}
			// Both must be whole numbers and first must not be negative. A negative second index
			// passes the check and acts as an open end. For example, [2, 5] gives 2..5 and 3 gives
			// 3 to the end.
			if (a != Math.Floor(a) || b != Math.Floor(b) || a < 0 || (b >= 0 && b < a))
			{
				AppException.Raise("must be increasing indices from 0", arg);
			}
			first = (int)a;
			last = (int)b;
		}

		/// <summary>The rows and columns of m that the ranges select.</summary>
		private static MatVal SubMatrix(MatVal m, object rowrange, object colrange)
		{
			int r0, r1, c0, c1;
			range(rowrange, 3u, out r0, out r1);
			range(colrange, 4u, out c0, out c1);
			// The last index is clipped to the array, and an open end becomes the last index: with
			// 10 rows, [8, 20] selects rows 8..9.
			r1 = r1 < 0 ? m.Rows - 1 : Math.Min(r1, m.Rows - 1);
			c1 = c1 < 0 ? m.Cols - 1 : Math.Min(c1, m.Cols - 1);
			// A start past the end, such as 12 on 10 rows, leaves nothing to select.
			if (r0 > r1 || c0 > c1)
			{
				AppException.Raise("the range holds no element of the array", r0 > r1 ? 3u : 4u);
			}
			// The whole array is returned as the same instance, without a copy.
			if (r0 == 0 && c0 == 0 && r1 == m.Rows - 1 && c1 == m.Cols - 1)
			{
				return m;
			}
			// The upper bounds passed here are last + 1.
			return m.SubMatrix((uint)r0, (uint)r1 + 1, (uint)c0, (uint)c1 + 1);
		}

		private static string decimalSymbol(object decsym_, uint arg)
		{
			// An absent decimal symbol stays null.
			string decsym = decsym_ == null ? null : Module1.argString(decsym_, arg, "must be string");
			if (decsym != null && decsym != "." && decsym != ",")
			{
				AppException.Raise("must be \",\" or \".\"", arg);
			}
			return decsym;
		}

		/// <summary>Reads a delimited file: the rows and columns in range, empty fields as fill (default NaN).</summary>
		private static object read(string cwd, object file_, char delimiter, object rows_, object cols_, object fill, string decsym)
		{
			string file = Module1.argString(file_, 1, "must be string");
			int r0, r1, c0, c1;
			range(rows_, 2u, out r0, out r1);
			range(cols_, 3u, out c0, out c1);
			if (fill != null && !(fill is NumVal || fill is StrVal))
			{
				AppException.Raise("must be scalar or string", 4u);
			}
			// Records are read from row r0; with a last index the count is r1 - r0 + 1 (rows [2,
			// 4] gives 3), otherwise int.MaxValue.
			List<ArrayList> rows = Module1.records(Module1.open(cwd, file), delimiter, r0, r1 < 0 ? int.MaxValue : r1 - r0 + 1, decsym);
			if (rows.Count == 0)
			{
				AppException.Raise("the file holds no data in range", 1u);
			}
			// Empty fields take the fill value, which is NaN when none is given.
			return Module1.matrix(rows, c0, c1, fill ?? NumVal.NaN);
		}

		public static object READCSV(string cwd, object file_, object rows, object cols, object fill, object decsym_)
		{
			string decsym = decimalSymbol(decsym_, 5u);
			// A comma decimal symbol switches the delimiter to a semicolon, because commas would
			// otherwise split the numbers.
			return read(cwd, file_, decsym == "," ? ';' : ',', rows, cols, fill, decsym);
		}

		/// <summary>READTEXT(file, [rows], [cols], [fill]): a tab-separated file.</summary>
		public static object READTEXT(string cwd, object[] args)
		{
			Module1.enough(args, 1, 4);
			return read(cwd, args[0], '\t', at(args, 1), at(args, 2), at(args, 3), null);
		}

		/// <summary>A whitespace-separated (structured data) file.</summary>
		public static object READPRN(string cwd, object file_)
		{
			return read(cwd, file_, ' ', null, null, null, null);
		}

		private static object at(object[] args, int i)
		{
			// A missing optional argument reads as null, the same as one passed as null.
			return i < args.Length ? args[i] : null;
		}

		/// <summary>
		/// READFILE(file, type, ...): type "delimited" (tab, ";", "," or whitespace, from the first
		/// line), then [rows], [cols], [fill]; "fixed", then a vector of column widths, [rows],
		/// [cols], [fill]; "Excel", then [rows], [cols] of the first sheet.
		/// </summary>
		public static object READFILE(string cwd, object[] args)
		{
			Module1.enough(args, 2, 6);
			string file = Module1.argString(args[0], 1, "must be string");
			string type = Module1.argString(args[1], 2, "must be string").ToLowerInvariant();
			// The type is lower-cased, so Excel and excel both match; the fill argument is not
			// passed on for Excel files.
			if (type == "excel")
			{
				return READEXCEL(cwd, args[0], at(args, 2), at(args, 3), null);
			}
			if (type == "delimited")
			{
				char delim = ' ';
				using (StreamReader s = Module1.open(cwd, file))
				{
					string line;
					// Leading blank lines are skipped, and the first line with content picks the
					// delimiter in the order tab, semicolon, comma, then space: 1;2,5 gives a
					// semicolon. The file is opened here to find the delimiter and again by read.
					while ((line = s.ReadLine()) != null && line.Trim().Length == 0)
					{
					}
					// An empty or all-blank file gives space as the delimiter.
					line = line ?? "";
					delim = line.IndexOf('\t') >= 0 ? '\t' : line.IndexOf(';') >= 0 ? ';' : line.IndexOf(',') >= 0 ? ',' : ' ';
				}
				return read(cwd, args[0], delim, at(args, 2), at(args, 3), at(args, 4), null);
			}
			if (type != "fixed")
			{
				AppException.Raise("must be \"delimited\", \"fixed\" or \"Excel\"", 2u);
			}
			MatVal w = Module1.argMat(at(args, 2), 3, "must be a vector of column widths");
			StringBuilder sb = new StringBuilder();
			foreach (string line in File.ReadAllLines(Module1.path(cwd, file)))
			{
				int pos = 0;
				for (int i = 0; i < w.Isize; i++)
				{
					int width = (int)w.get_real_mixed(i);
					if (width < 1)
					{
						AppException.Raise("must be positive widths", 3u);
					}
					string field = pos < line.Length ? line.Substring(pos, Math.Min(width, line.Length - pos)).Trim() : "";
					sb.Append(i > 0 ? "\t" : "").Append(field);
					pos += width;
				}
				sb.Append('\n');
			}
			// The rebuilt text is read back from memory through the same tab-delimited record
			// reader.
			MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString()));
			int r0, r1, c0, c1;
			range(at(args, 3), 4u, out r0, out r1);
			range(at(args, 4), 5u, out c0, out c1);
			object fill = at(args, 5);
			List<ArrayList> rows = Module1.records(new StreamReader(ms), '\t', r0, r1 < 0 ? int.MaxValue : r1 - r0 + 1, null);
			return Module1.matrix(rows, c0, c1, fill ?? NumVal.NaN);
		}

		/// <summary>The array as text: each number in a column of width colwidth, to precision digits.</summary>
		private static string prn(MatVal m, int colwidth, int precision, string decsym)
		{
			if (colwidth < 1 || precision < 1)
			{
				AppException.Raise("the column width and precision must be positive");
			}
			StringBuilder sb = new StringBuilder();
			for (int r = 0; r < m.Rows; r++)
			{
				for (int c = 0; c < m.Cols; c++)
				{
					object v = m.get(r, c);
					NumVal n = v as NumVal;
					string t;
					if ((object)n != null)
					{
						// General format at the given precision in the invariant culture: with
						// precision 3, 3.14159 gives 3.14 and 12345 gives 1.23E+04.
						t = n.Data.rp.ToString("G" + precision, CultureInfo.InvariantCulture);
						if (n.Data.ip != 0)
						{
							// The imaginary part carries its own sign, or an added plus, so 1 and
							// -2 give 1-2i.
							t += (n.Data.ip < 0 ? "" : "+") + n.Data.ip.ToString("G" + precision, CultureInfo.InvariantCulture) + "i";
						}
						if (decsym == ",")
						{
							// With the comma symbol every dot becomes a comma, after formatting in
							// the invariant culture.
							t = t.Replace('.', ',');
						}
					}
					else
					{
						bool isString;
						t = Module1.text(v, decsym, out isString);
						// Fields are separated by spaces, so a string containing a space or tab is
						// raised as an error.
						if (t.IndexOf(' ') >= 0 || t.IndexOf('\t') >= 0)
						{
							AppException.Raise("a string with spaces cannot be written to a PRN file", 2u);
						}
					}
					// Each field is right-aligned to colwidth; a longer field is not cut. Fields
					// are separated by one space, and rows end with CRLF.
					sb.Append(c > 0 ? " " : "").Append(t.PadLeft(colwidth));
				}
				sb.Append("\r\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// A scalar or string is wrapped as a 1 by 1 array; anything else is raised as an error.
		/// </summary>
		private static MatVal prnArray(object V_)
		{
			MatVal m = V_ as MatVal;
			if (m == null)
			{
				if (!(V_ is NumVal || V_ is StrVal)) AppException.Raise("must be string scalar or array", 2);
				m = MatVal.Singleton(V_);
			}
			return m;
		}

		public static object WRITEPRN(string cwd, int colwidth, int precision, object file_, object V_, object rowrange, object colrange, object decsym_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			string decsym = decimalSymbol(decsym_, 5u);
			// The row and column ranges are reported as arguments 3 and 4, because SubMatrix fixes
			// those numbers.
			MatVal m = SubMatrix(prnArray(V_), rowrange, colrange).Canonicalize();
			Dim.Id(m.m_dim, 2);
			// Passes false here, where APPENDPRN passes true to add to the file.
			Module1.save(cwd, file, prn(m, colwidth, precision, decsym), false);
			return m;
		}

		/// <summary>Adds the rows of V to a PRN file; they must have as many columns as the rows there.</summary>
		public static object APPENDPRN(string cwd, int colwidth, int precision, object file_, object V_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			MatVal m = prnArray(V_).Canonicalize();
			Dim.Id(m.m_dim, 2);
			string p = Module1.path(cwd, file);
			if (File.Exists(p))
			{
				// Every non-blank line must split on spaces and tabs into as many fields as the
				// new rows have columns: 1  2  3 counts as 3.
				foreach (string line in File.ReadAllLines(p))
				{
					int n = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
					if (n > 0 && n != m.Cols)
					{
						AppException.Raise("must have as many columns as the file", 2u);
					}
				}
			}
			// No ranges or decimal symbol here: all of V is written with dot decimals.
			Module1.save(cwd, file, prn(m, colwidth, precision, null), true);
			return m;
		}
	}
}
