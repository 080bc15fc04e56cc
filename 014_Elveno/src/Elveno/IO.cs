/*
 * Writing entry points that share one preparation path: the file argument is checked as a string,
 * a NumVal or StrVal scalar is wrapped into a one-element MatVal, an optional row and column range
 * is cut out, and the matrix is canonicalized and required to be dimensionless before a
 * tab-separated, CSV or Excel writer is chosen. WRITECSV and WRITETEXT share one implementation,
 * and WRITEFILE sends spreadsheet file names to WRITEEXCEL.
 */
using System;
using Mcd;
using Mpl;
using Mpl.Run;


using System.Runtime.CompilerServices;



using efiio_csharp;
using Dimension = Mcd.Dim;

namespace Elveno
{
	public partial struct IO
	{
    public static int MAXRANGES = 10;

    public static object READBMP(string cwd, object file_)
    {
      object ret = READ_IMAGE(cwd,file_);
      return ret;
    }


    public static object WRITEFILE(string cwd, object file_, object V_)
    {
			MatVal m = null;

      string file = Module1.argString(file_, 1, "must be string");

		m = V_ as MatVal;

		// A scalar number or string becomes a one-element matrix; any other value is rejected
		// against argument 2.
		if (m == null) {
			if (!(V_ is NumVal || V_ is StrVal)) AppException.Raise("must be string scalar or array" , 2);

			m = MatVal.Singleton(V_);
		}

		m = m.Canonicalize();
		// The data must be dimensionless; errors are reported against argument 2.
		Dimension.Id(m.m_dim,2);

		// The suffix test is case-sensitive, so "out.XLSX" goes to the tab-separated writer.
		if (file.EndsWith(".xlsx")   || file.EndsWith(".xlsm")   || file.EndsWith(".xls")) {
			return WRITEEXCEL(cwd,file,m,null,null,null);
		}
		else            return Module1.writeTabSV(cwd, file, m);
    }

    public static object READDATA(string cwd, object file_)
    {
		  string file = Module1.argString(file_, 1, "must be string");
      object ret="not implemented";
      return ret;
    }

    public static object WRITEDATA(string cwd, object file_, object V_)
    {
      string file = Module1.argString(file_, 1, "must be string");
      MatVal m = Module1.argMat(V_,2, "must be matrix");
      object ret="not implemented";
      return ret;
    }


    public static object APPENDDATA(string cwd, object file_, object V_)
    {
      string file = Module1.argString(file_, 1, "must be string");
  		MatVal m = Module1.argMat(V_,2, "must be matrix");
      object ret="not implemented";
      return ret;
    }

  public static object WRITECSVimpl(string cwd, object file_, object V_, object rowrange, object colrange,
                                   bool use_tabs, object decsym_)
  {
		MatVal m = null;

		string file = Module1.argString(file_, 1, "must be string");

		m = V_ as MatVal;

		if (m == null) {
			if (!(V_ is NumVal || V_ is StrVal)) AppException.Raise("must be string scalar or array" , 2);
			m = MatVal.Singleton(V_);
		}

    // A null separator is passed through to the writers; any given value other than "." or "," is
    // reported against argument 5.
    string decsym = decsym_==null ? null  : Module1.argString(decsym_,5, "must be string");
    if (decsym != null && (!decsym.Equals(".") && !decsym.Equals(","))) AppException.Raise("must be \",\" or \".\"" , 5);


    // The range is cut before canonicalizing, so the dimension check sees only the selected cells.
    m = SubMatrix(m,rowrange,colrange);
		m = m.Canonicalize();
		Dimension.Id(m.m_dim,2);

    // use_tabs is false for WRITECSV and true for WRITETEXT.
    return use_tabs? Module1.writeTabSV(cwd, file, m, decsym)
                : Module1.writeCSV(cwd,file,m, decsym);
  }
    public static object WRITECSV(string cwd, object file_, object V_, object rowrange, object colrange, object decsym)
    {
      object ret = WRITECSVimpl(cwd, file_, V_, rowrange, colrange, false, decsym);
      return ret;
    }

    public static object WRITETEXT(string cwd, object file_, object V_, object rowrange, object colrange, object decsym)
    {
      object ret = WRITECSVimpl(cwd, file_, V_, rowrange, colrange, true, decsym);
      return ret;
    }




    public static object WRITEEXCEL(string cwd, object file_, object V_,object rowrange, object colrange, object descriptor_)
    {
		MatVal m = null;

		string file;

    StrVal svfile;
    bool singlearg = false;
    object tmp;

    svfile = file_ as StrVal;

    // When the file slot is not a string but the data slot is, the two were given in reverse
    // order; after the swap, errors on the data are reported as argument 1 and on the file name as
    // argument 2.
    if (svfile == null && V_ is StrVal)
    {
      singlearg = true;
      // swap args
      tmp = V_ ;  V_ = file_;  file_ = tmp;
    }

    m = V_ as MatVal;
    if (m == null) {
      if (!(V_ is NumVal || V_ is StrVal)) AppException.Raise("must be string scalar or array" , singlearg ? 1u : 2u);
      m = MatVal.Singleton(V_);
    }


    // Position at which errors in the options are reported, moved to 3 or 4 when the options came
    // in a range slot.
    uint e_codepos = 5;


    // A string in the last given range slot is taken as the descriptor: with rowrange "opts" and
    // colrange null, descriptor_ becomes "opts", rowrange null and e_codepos 3.
    if (descriptor_== null && rowrange != null )
    {
    object r = colrange ==null ? rowrange : colrange;

      if (r is StrVal)
      {
        if (colrange==null) { descriptor_ = rowrange; rowrange=null; e_codepos=3;}
        else  { descriptor_ = colrange; colrange=null; e_codepos=4; }

      }

    }


    m = SubMatrix(m,rowrange,colrange);
		m = m.Canonicalize();
		Dimension.Id(m.m_dim,singlearg ? 1u : 2u);

    file = Module1.argString(file_,singlearg ? 2u : 1u, "must be string");

    string options = descriptor_==null ? "" :  Module1.argString(descriptor_,5, "must be string");

		try {
      // Only the ".xls" suffix goes to WriteXls; ".xlsx", ".xlsm" and every other name go to
      // writeExcel.
      if (file.EndsWith(".xls")) {
        return  WriteXls(cwd, file,m,options);
      }
			else {
				return efiio_csharp.XL.writeExcel(file, options, m, cwd);
			}
		}
		catch (AppException ex) {
      // errors in the options argument are reported at the position the descriptor was given in
      if (ex.Argument == 3)
        throw new AppException(ex.Message, ex.InnerException, e_codepos, ex.Handle);
      // Errors on other arguments are rethrown unchanged.
      throw;
		}
    }
	}
}
