/*
 * Reads and writes Excel workbooks for the IO functions by passing the file, a descriptor string
 * and the working folder to efiio_csharp.XL. READEXCEL first works out which argument holds the
 * descriptor, so that descriptor errors XL raises at argument 3 are reported at that argument's
 * real position.
 */
using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	public partial struct IO
	{
		private static object WriteXls(string cwd, string file, MatVal m, string options)
		{
			return efiio_csharp.XL.writeExcel(file, options, m, cwd);
		}

		/// <summary>
		/// READEXCEL(file, [rows], [cols], [descriptor]): a string in a range's place is the
		/// descriptor ("Sheet!B2"), as WRITEEXCEL takes it.
		/// </summary>
		public static object READEXCEL(string cwd, object file_, object rowrange, object colrange, object descriptor_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			uint codepos = 4;
			// A string in the column slot is taken as the descriptor before the row slot is
			// checked. For example, READEXCEL(f, rows, "Sheet!B2") gives codepos 3 and no column
			// range, while READEXCEL(f, "Sheet!B2") gives codepos 2.
			if (descriptor_ == null && colrange is StrVal)
			{
				descriptor_ = colrange;
				colrange = null;
				codepos = 3;
			}
			else if (descriptor_ == null && rowrange is StrVal)
			{
				descriptor_ = rowrange;
				rowrange = null;
				codepos = 2;
			}
			string options = descriptor_ == null ? "" : Module1.argString(descriptor_, codepos, "must be string");
			MatVal m;
			try
			{
				m = efiio_csharp.XL.readExcel(file, options, cwd);
			}
			catch (AppException ex)
			{
				// XL numbers its options argument 3, so only those errors are renumbered, and all
				// others pass through unchanged.
				if (ex.Argument == 3)
					throw new AppException(ex.Message, ex.InnerException, codepos, ex.Handle);
				throw;
			}
			int r0, r1, c0, c1;
			range(rowrange, 2u, out r0, out r1);
			range(colrange, 3u, out c0, out c1);
			if (m.Isize == 0)
			{
				AppException.Raise("the sheet holds no data", 1u);
			}
			return SubMatrix(m, rowrange, colrange);
		}
	}
}
