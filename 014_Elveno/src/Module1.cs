using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Mcd;
using Mpl.Run;

/// <summary>
/// The file kernels of the IO functions: arguments, paths, and reading and writing delimited
/// text (CSV, tab-separated, whitespace-separated PRN) through CsvStream. Numbers are written in
/// the invariant culture, with "," in place of "." when the decimal symbol is ","; a complex
/// number is written as a+bi, a string as text (quoted in CSV when it has to be).
/// </summary>
internal partial class Module1
{
	// ---- arguments ----

	/// <summary>The text of a string value, or of a name already taken out of one (WRITEFILE hands one on).</summary>
	internal static string argString(object v, uint arg, string message)
	{
		if (v is string)
		{
			return (string)v;
		}
		StrVal s = v as StrVal;
		if ((object)s == null)
		{
			AppException.Raise(message, arg);
		}
		return s.m_string;
	}

	internal static MatVal argMat(object v, uint arg, string message)
	{
		MatVal m = v as MatVal;
		if ((object)m == null)
		{
			AppException.Raise(message, arg);
		}
		return m;
	}

	internal static double argNum(object v, uint arg)
	{
		NumVal n = v as NumVal;
		if ((object)n == null || n.Data.ip != 0.0 || n.Data.rp != Math.Floor(n.Data.rp))
		{
			AppException.Raise("must be integer", arg);
		}
		return n.Data.rp;
	}

	/// <summary>A file name taken against the worksheet's folder.</summary>
	internal static string path(string cwd, string file)
	{
		return string.IsNullOrEmpty(cwd) ? file : Path.Combine(cwd, file);
	}

	internal static StreamReader open(string cwd, string file)
	{
		string p = path(cwd, file);
		if (!File.Exists(p))
		{
			AppException.Raise("could not find file " + p, 1u);
		}
		return new StreamReader(p, Encoding.UTF8, true);
	}

	// ---- writing ----

	/// <summary>The text of one element: a number, or a string; nothing else can be written.</summary>
	internal static string text(object v, string decsym, out bool isString)
	{
		isString = false;
		StrVal s = v as StrVal;
		if ((object)s != null)
		{
			isString = true;
			return s.m_string;
		}
		NumVal n = v as NumVal;
		if ((object)n == null)
		{
			AppException.Raise("must be string scalar or array", 2u);
		}
		string r = number(n.Data.rp);
		if (n.Data.ip != 0.0)
		{
			r += (n.Data.ip < 0 || double.IsNaN(n.Data.ip) ? "" : "+") + number(n.Data.ip) + "i";
		}
		return decsym == "," ? r.Replace('.', ',') : r;
	}

	private static string number(double d)
	{
		return double.IsNaN(d) ? "NaN" : d.ToString("R", CultureInfo.InvariantCulture);
	}

	/// <summary>Writes the rows of m, fields joined by delim; a string is quoted when it has to be.</summary>
	internal static object write(string cwd, string file, MatVal m, char delim, string decsym, bool append)
	{
		StringBuilder sb = new StringBuilder();
		for (int r = 0; r < m.Rows; r++)
		{
			for (int c = 0; c < m.Cols; c++)
			{
				bool isString;
				string t = text(m.get(r, c), decsym, out isString);
				if (isString && (t.IndexOf(delim) >= 0 || t.IndexOf('"') >= 0 || t.IndexOf('\n') >= 0 || t.IndexOf('\r') >= 0 || t.StartsWith(" ")))
				{
					t = "\"" + t.Replace("\"", "\"\"") + "\"";
				}
				if (c > 0)
				{
					sb.Append(delim);
				}
				sb.Append(t);
			}
			sb.Append("\r\n");
		}
		save(cwd, file, sb.ToString(), append);
		return m;
	}

	internal static void save(string cwd, string file, string text, bool append)
	{
		string p = path(cwd, file);
		try
		{
			if (append)
			{
				File.AppendAllText(p, text);
			}
			else
			{
				File.WriteAllText(p, text);
			}
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			AppException.Raise("could not write file " + p, 1u);
		}
	}

	internal static void enough(object[] args, int least, int most)
	{
		if (args == null || args.Length < least || args.Length > most)
		{
			AppException.Raise("wrong number of arguments");
		}
	}

	internal static object writeCSV(string cwd, string file, MatVal m, string decsym)
	{
		return write(cwd, file, m, decsym == "," ? ';' : ',', decsym, false);
	}

	internal static object writeTabSV(string cwd, string file, MatVal m, string decsym = null)
	{
		return write(cwd, file, m, '\t', decsym, false);
	}

	// ---- reading ----

	/// <summary>
	/// The records of a delimited text, from record skip on, at most count of them; each record a
	/// list of numbers and strings, an empty field an empty string. Delimiter ' ' reads
	/// whitespace-separated lines (PRN): runs of spaces and tabs separate, blank lines are skipped.
	/// </summary>
	internal static unsafe List<ArrayList> records(StreamReader s, char delimiter, int skip, int count, string decsym)
	{
		List<ArrayList> rows = new List<ArrayList>();
		using (s)
		{
			if (delimiter == ' ')
			{
				string line;
				int n = 0;
				while ((line = s.ReadLine()) != null && rows.Count < count)
				{
					if (line.Trim().Length == 0 || n++ < skip)
					{
						continue;
					}
					ArrayList fields = new ArrayList();
					foreach (string t in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
					{
						double d;
						fields.Add(double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : t);
					}
					rows.Add(convert(fields, decsym));
				}
				return rows;
			}
			CsvStream cs = new CsvStream(s);
			cs.delimiter = delimiter;
			if (skip > 0)
			{
				int widest;
				cs.SkipRecord(&widest, skip);
			}
			ArrayList row;
			while (rows.Count < count && (row = cs.GetNextRow(8)) != null)
			{
				rows.Add(convert(row, decsym));
			}
		}
		return rows;
	}

	/// <summary>Fields that GetNextRow left as text and that read as numbers with this decimal symbol.</summary>
	private static ArrayList convert(ArrayList row, string decsym)
	{
		for (int i = 0; i < row.Count; i++)
		{
			string t = row[i] as string;
			double d;
			if (t == null || t.Length == 0)
			{
				continue;
			}
			if (decsym == "," && double.TryParse(t.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				row[i] = d;
			}
			else if (t.TrimEnd().EndsWith("i"))
			{
				object c = complex(decsym == "," ? t.Replace(',', '.') : t);
				if (c != null)
				{
					row[i] = c;
				}
			}
		}
		return row;
	}

	/// <summary>a+bi, a-bi or bi as a number; null when the text is not one.</summary>
	private static object complex(string t)
	{
		t = t.Trim();
		t = t.Substring(0, t.Length - 1);
		int k = Math.Max(t.LastIndexOf('+'), t.LastIndexOf('-'));
		while (k > 0 && (t[k - 1] == 'e' || t[k - 1] == 'E'))
		{
			k = Math.Max(t.LastIndexOf('+', k - 1), t.LastIndexOf('-', k - 1));
		}
		double re = 0, im;
		string a = k > 0 ? t.Substring(0, k) : "", b = k > 0 ? t.Substring(k) : t;
		if (b == "+" || b == "-" || b == "")
		{
			b += "1";
		}
		if ((a.Length > 0 && !double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out re))
			|| !double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out im))
		{
			return null;
		}
		return new NumVal(re, im);
	}

	/// <summary>
	/// The matrix of the records, columns c0..c1 (c1 -1: to the widest record); a field that is
	/// empty or missing takes fill.
	/// </summary>
	internal static MatVal matrix(List<ArrayList> rows, int c0, int c1, object fill)
	{
		int widest = 0;
		foreach (ArrayList r in rows)
		{
			widest = Math.Max(widest, r.Count);
		}
		int cols = Math.Max(0, (c1 < 0 ? widest - 1 : c1) - c0 + 1);
		MatVal m = new MatVal(rows.Count, cols);
		for (int i = 0; i < rows.Count; i++)
		{
			for (int j = 0; j < cols; j++)
			{
				object v = c0 + j < rows[i].Count ? rows[i][c0 + j] : null;
				if (v is double)
				{
					m.set_real(i, j, (double)v);
				}
				else if (v is NumVal)
				{
					m.set(i, j, v);
				}
				else if (v == null || ((string)v).Length == 0)
				{
					m.set(i, j, fill);
				}
				else
				{
					m.set(i, j, new StrVal((string)v));
				}
			}
		}
		return m;
	}
}
