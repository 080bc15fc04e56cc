/*
 * Connects a numeric solver that works on flat double arrays to model Function objects that take
 * and return NumVal or MatVal values. The constructor only stores the functions and guesses. init
 * must then run before any other call: it checks the guesses, evaluates every constraint once to
 * count its entries, decides whether values are complex, builds one sense byte per entry and
 * allocates reusable argument objects. Each evaluation unpacks the solver's vector into those
 * shared argument objects, calls a function and packs the result back into a solver array. A
 * complex model doubles every count, because each value takes two adjacent doubles, real then
 * imaginary.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Mpl.Run;
using Mcd;

class ModelEvaluator:IDisposable
{
    // data
    public int m_nvars;		// number of variables - X in model
    /// <summary>
    /// Counts scalar entries over all constraint results. init sets it and doubles it when values
    /// are complex.
    /// </summary>
    public int m_nconstr;		// number of constraints - X=G(X) in model
    public int m_uconstr;		// number of constraint functions
    /// <summary>
    /// When true, has_objective reports true and eval_objective returns the sum of squares of the
    /// variables without calling m_objective.
    /// </summary>
    public bool m_useSpecialObjective;
    /// <summary>
    /// Holds one sense byte ('E', 'L' or 'G') per scalar constraint entry. It stays null when init
    /// finds no constraint entries.
    /// </summary>
    sbyte[] m_senses;
    // Variables to control application solving algorithm
    bool m_use_complex;
    Mpl.Run.Function m_objective;
    Function[] m_constraints;
    /// <summary>
    /// Holds, per constraint function, the number of doubles it writes into the solver's constraint
    /// array, including complex doubling.
    /// </summary>
    int[] m_cnstrResLen;
    public bool m_purtubGuess;
    /// <summary>
    /// The caller's starting values. Besides supplying the start point, they serve as the shape and
    /// dimension template for every unpack.
    /// </summary>
    object[] m_iguess;
    /// <summary>
    /// Argument objects allocated once by init and overwritten by each unpack, so every evaluation
    /// shares them.
    /// </summary>
    object[] m_mcArgs;
    /// <summary>
    /// The latest result of each constraint function, first filled by init and then replaced by
    /// eval_constraints.
    /// </summary>
    object[] m_cnVals;

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	/// <summary>
	/// Stores the inputs and leaves every count at zero until init runs. contsr must be non-null
	/// because its Length is read here.
	/// </summary>
	public ModelEvaluator(Function objf, Function[] contsr, object[] iguess)
    {
        m_nvars = 0;
        m_nconstr = 0;
        m_useSpecialObjective = false;
        m_purtubGuess = false;
        m_senses = null;
        m_objective = objf;
        m_constraints = contsr;
        m_iguess = iguess;
        m_uconstr = contsr.Length;
    }
    /// <summary>
    /// sense is read by constraint-function index, so it needs one string entry per function in
    /// m_constraints.
    /// </summary>
    public void init(object[] sense)
    {
        int i;
        int j;
        int k;
        int row;
        int col;
        int rcnt;
        int slen;
        int sentry;
        int constr_size;
        MatVal mv;
        Mpl.Run.Function[] contArr;
        object[] args;
        object objResult;
        object scResult;
        string ss;
        byte mcSenseVal;
        int nargs;
        Function result;
        // Make sure that we are getting all arguments as guess
        for (i = 0, j = m_iguess.Length; i < j; ++i)
        {
            // Every guess must be a NumVal or a MatVal for which IsScalarMatrix holds. Anything
            // else is reported as slvBadIguess.
            if(m_iguess[i] is MatVal)
            {
                if (!((MatVal)m_iguess[i]).IsScalarMatrix)
                {
                    Mpl.Run.AppException.Raise("slvBadIguess", unchecked((uint)-1));
                }
            }
            else
            {
                if(!(m_iguess[i] is NumVal))
                {
                    Mpl.Run.AppException.Raise("slvBadIguess", unchecked((uint)-1));
                }
            }
        }
        // Calculate number of variables
        for(i=0, j=m_iguess.Length; i<j; i++)
        {
            // A matrix guess contributes Rows*Cols variables and a NumVal contributes one. For
            // example, a 2x3 matrix plus one NumVal gives 7.
            if(m_iguess[i] is MatVal)
            {
                mv = m_iguess[i] as MatVal;
                m_nvars += ( mv.Rows * mv.Cols);
            }
            else
            {
                m_nvars++;
            }
        }
        if (m_nvars == 0)
        {
            Mpl.Run.AppException.Raise("slvNeedGuessValues", unchecked((uint)-1));
        }

        // Calculate constraint arguments and number of constraints
        contArr = m_constraints;
        nargs = m_iguess.Length;
        m_cnVals = new object[contArr.Length];
        m_cnstrResLen = new int[contArr.Length];

        // Each constraint is called once at the starting guess only to learn how many entries its
        // result has. A single guess is passed by itself, several are passed as one array, as in
        // ApplyFunction.
        for (i = 0, j = contArr.Length; i < j; ++i)
        {

            result = m_constraints[i];
            args = m_iguess;
            if (nargs == 1)
            {
                objResult = result.Call(args[0]);
            }
            else
            {
                objResult = result.Call((object)args);
            }
            m_cnVals[i] = objResult;
            scResult = m_cnVals[i];
            if (scResult is MatVal)
            {
                // For example, a 3x1 result adds 3 to m_nconstr and sets m_cnstrResLen[i] to 3.
                constr_size = ((MatVal)scResult).Rows * ((MatVal)scResult).Cols;
            }
            else if (scResult is NumVal)
            {
                constr_size = 1;
            }
            else
            {
                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                constr_size = 0;
            }
            m_nconstr += constr_size;
            m_cnstrResLen[i] = constr_size;
        }


        // if guess is complex or constraint is complex
        for (i = 0, j = m_iguess.Length; i < j; ++i)
        {
            if (m_iguess[i] is MatVal)
            {
                // The loop breaks as soon as this reads true, so a later real-valued guess cannot
                // reset the flag.
                m_use_complex = ((MatVal)m_iguess[i]).HasImag;
                if (m_use_complex == true)
                {
                    break;
                }
            }
            else
            {
                if (((NumVal)m_iguess[i]).Data.ip != 0.0)
                {
                    m_use_complex = true;
                    break;
                }
            }
        }
        // Constraint results are checked only when no guess was complex. One complex value
        // anywhere makes the whole model complex.
        if (!m_use_complex)
        {
            for (i = 0, j = m_cnVals.Length; i < j; ++i)
            {
                if (m_cnVals[i] is MatVal)
                {
                    m_use_complex = ((MatVal)m_cnVals[i]).HasImag;
                    if (m_use_complex == true)
                    {
                        break;
                    }
                }
                else
                {
                    if (((NumVal)m_cnVals[i]).Data.ip != 0.0)
                    {
                        m_use_complex = true;
                        break;
                    }
                }
            }
        }
        // For example, 7 variables and 3 constraint entries become 14 and 6 doubles.
        if (m_use_complex== true)
        {
            m_nconstr *= 2;
            m_nvars *= 2;
            for (i = 0, j = m_constraints.Length; i < j; ++i)
            {
                m_cnstrResLen[i] *= 2;
            }
        }


        if(m_nconstr >0)
        {
            m_senses = new sbyte[m_nconstr];
        }
        constr_size = 1;
        if(m_use_complex)
        {
            constr_size = 2;
        }
        // Write index into m_senses. It keeps running across all constraint functions, so their
        // entries sit back to back.
        sentry = 0;
        // loop through all constraints
        for (i = 0, j = m_cnVals.Length; i < j; ++i)
        {
            // A null IsString, or any string other than E, L or G, is reported as
            // slvIllegalConstraint.
            ss = ((DimVal)sense[i]).IsString;
            if(ss !=null)
            {
                if(ss.Equals("E"))
                {
                    mcSenseVal = (byte)'E';
                }
                else if(ss.Equals("L"))
                {
                    mcSenseVal = (byte)'L';
                }
                else if(ss.Equals("G"))
                {
                    mcSenseVal = (byte)'G';
                }
                else
                {
                    Mpl.Run.AppException.Raise("slvIllegalConstraint", unchecked((uint)-1));
                    return;
                }
            }
            else
            {
                Mpl.Run.AppException.Raise("slvIllegalConstraint", unchecked((uint)-1));
                return;
            }
            mv = m_cnVals[i] as MatVal;
            if (mv != null)
            {
                // At compile time, we do not know whether this constraint
                // returned scalar or matrix. At runtime, if it returns a matrix
                // we will traverse the constraint matrix and update the sense
                // pointer.
                rcnt = mv.Rows * mv.Cols;
                slen = 0;
                // Repeats the same sense for every double of a matrix result. For example, a
                // complex 2x2 result writes the sense 4*2 = 8 times.
                rcnt = rcnt * constr_size;
                if(rcnt > 0)
                {
                    do
                    {
                        m_senses[sentry] = (sbyte)mcSenseVal;
                        sentry += 1;
                        slen += 1;
                    }while(slen < rcnt);
                }

            }
            else
            {
                // We know if the constraint function returns a scalar.
                k = constr_size;
                // A scalar result writes constr_size entries: 1 for a real model, 2 for a complex
                // one.
                if(k > 0) { 
                    do
                    {
                        m_senses[sentry] = (sbyte)mcSenseVal;
                        sentry += 1;
                        k -= 1;
                    }while(k != 0);
                }
            }
        }
        // Intiantiate new guess. We need to allocate new memory because we will pass it directly. Otherwise solver may over write our input.
        args = m_iguess;
        m_mcArgs = new object[args.Length];
        for (i = 0, j = args.Length; i < j; ++i)
        {
            mv = m_iguess[i] as MatVal;
            if (mv != null)
            {
                // Fresh objects with the same shape as the guesses. unpack fills them in place, so
                // they must match the guesses index for index.
                m_mcArgs[i] = new MatVal(mv.Rows, mv.Cols, m_use_complex);
            }
            else
            {
                m_mcArgs[i] = new NumVal();
            }
        }
    }
    //Get initial guess as used by solver
    unsafe public void get_iguess(double* v)
    {
        // v must have room for m_nvars doubles. pack writes them in guess order using the same
        // layout that unpack reads.
        int i;
        pack(m_iguess, v, m_nvars);
        if (m_purtubGuess)
        {
            for (i = 0; i < m_nvars; ++i)
            {
                // A zero start becomes 0.1 and any other value grows by 10 percent, so 5 becomes
                // 5.5.
                if (v[i] == 0)
                {
                    v[i] = 0.1;
                }
                else
                {
                    v[i] = v[i] * 0.1 + v[i];
                }
            }
        }
    }
    //Read constraint sense
    public sbyte get_constraint_sense(int i)
    {
        // i indexes scalar constraint entries, not constraint functions.
        return m_senses[i];
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public Boolean has_objective()
    {
        const Boolean YES = true;
        if (m_useSpecialObjective == YES )
        {
            return YES;
        }
        if (m_objective == null)
        {
            return false;
        }
        return true;
    }

    // Evaluate the objective (in general the m_objective
    // function could return either a matrix or scalar but when called from Solver, it MUST always yield a number.
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public Boolean eval_objective(double* vars, double* gval)
    {
        object result;
        result = null;
        Boolean OK =  true;
        NumVal objValue;
        int i, j;
        double tv;
        
        string mmgs;
        
        // For example, variables [3, 4] give 25. m_nvars counts doubles, so in a complex model
        // imaginary parts are squared too.
        if (m_useSpecialObjective == OK )
        {
            // objective needs to be sum of squares
            j = m_nvars;
            tv = 0.0;
            for (i = 0; i < j; ++i)
            {
                double tmp;
                double vbyi;
                vbyi = vars[i];
                tmp = vbyi * vbyi;
                tv = tmp + tv;
            }
            *gval = tv;
            return OK;
        }
        // else normal objective function
        unpack(vars, m_mcArgs);
        // Argument-count errors are rethrown so that a signature mismatch reaches the caller. Any
        // other failure returns false to the solver.
        try
        {
            result = ApplyFunction(m_objective, m_mcArgs);
        }
        catch ( Mpl.Run.AppException m)
        {
            mmgs = m.Message;
            if (mmgs.StartsWith("too_many_arguments") ||  mmgs.StartsWith("too_few_arguments"))
            {
                throw m;
             }
            else
            {
                return false;
            }
        }
        catch (System.Exception sys)
        {
            return false;
        }
        // The objective must evaluate to a NumVal. A MatVal result, even 1x1, is reported as
        // slvBadObjValue.
        objValue = result as NumVal;
            
        if (objValue == null)
        {
            // Raise exception
            Mpl.Run.AppException.Raise("slvBadObjValue", unchecked((uint)-1));
        }
        // An imaginary part smaller than 1.0e-13 in magnitude is accepted. Otherwise false is
        // returned and *gval is left unchanged.
        if(Math.Abs(objValue.Data.ip) < 1.0e-13)
        {
            *gval = objValue.Data.rp;
            OK = true;
        }
        else
        {
            OK = false;
        }

        return OK;
    }

    /// <summary>
    /// cvals must hold m_nconstr doubles. If a later constraint throws, earlier entries of m_cnVals
    /// have already been replaced before false is returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public Boolean eval_constraints(double* vars, double* cvals)
    {
        int i, j;
        unpack(vars, m_mcArgs);
        for (i = 0, j = m_constraints.Length; i < j; ++i)
        {
            try
            {
                m_cnVals[i] = ApplyFunction(m_constraints[i], m_mcArgs);
            }
            catch(System.Exception sys)
            {
                return false;
            }
        }
        pack(m_cnVals, cvals, m_nconstr);
        return true;
    }
    /// <summary>
    /// *clen receives the length counted by init, not a length measured from this result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public Boolean eval_constraint(int cindx, double* vars, double* cvals, int* clen)
    {
        object result = null;
        unpack(vars, m_mcArgs);
        try
        {
            result = ApplyFunction(m_constraints[cindx], m_mcArgs);
        }
        catch (System.Exception sys)
        {
            return false;
        }
        *clen = m_cnstrResLen[cindx];
        pack1(result, cvals, m_cnstrResLen[cindx]);

        return true;
    }
    /// <summary>
    /// Reads the solver vector in guess order. Within each matrix it reads row by row, taking a
    /// real double and, when complex, an imaginary double for each element.
    /// </summary>
    unsafe void unpack(double* vars, object[] args)
    {
        int i, j;
        int r, c, k, rows;
        MatVal vmv;
        MatVal outmv;
        for (i=0, j=m_iguess.Length; i < j; ++i)
        {
            if(m_iguess[i] is MatVal)
            {
                outmv = args[i] as MatVal;
                vmv = m_iguess[i] as MatVal;
                if (vmv.IsUniform)
                {
                    // The dimension comes from the guess, so unpacked values keep their original
                    // units.
                    outmv.m_dim = vmv.m_dim;
                    for (r = 0, rows = outmv.Rows; r < rows; ++r)
                    {
                        for (k = 0, c = outmv.Cols; k < c; ++k)
                        {
                            // Column-major storage index. For 2 rows, r = 1 and k = 1 give 2*1 + 1
                            // = 3, the last element.
                            int offset = outmv.Rows * k + r;
                            outmv.m_rarr[offset] = *vars;
                            vars += 1;
                            if (m_use_complex)
                            {
                                outmv.m_iarr[offset] = *vars;
                                vars += 1;
                            }
                        }
                    }
                }
                else
                {
                    // Irregular matrix
                    for (r=0, rows = outmv.Rows; r < rows; ++r)
                    {
                        // For an irregular matrix, each element is set through set_Item with its
                        // own dimension taken from the guess.
                        for ( k =0, c = outmv.Cols; k < c; ++k)
                        {
                            double rr, ii;
                            Dim dim;
                            rr = *vars;
                            vars += 1;
                            if (m_use_complex)
                            {
                                ii = *vars;
                                vars += 1;
                            }
                            else
                            {
                                ii = 0.0;
                            }
                            // Get the dimension from original mv
                            dim = vmv.get_Dim(r, k);
                            // Override the value at mv
                            outmv.set_Item(r, k, rr, ii, dim);
                        }
                    }
                }
            }
            else if (m_iguess[i] is NumVal)
            {
                NumVal mv =args[i] as NumVal;
                double ival;

                mv.Data.rp = *vars;
                vars += 1;
                if (m_use_complex)
                {
                    ival = *vars;
                    vars += 1;
                }
                else
                {
                    ival = 0.0;
                }
                mv.Data.ip = ival;
                // The NumVal takes the guess's dimension, as matrix elements do above.
                mv.m_dim = ((NumVal)m_iguess[i]).m_dim;
            }
            else
            {
                // init already rejects other guess types, so this branch is reached only if
                // m_iguess no longer matches.
                Mpl.Run.AppException.Raise("internal error", unchecked((uint)-1));
            }
        }
    }
    /// <summary>
    /// Returns the shared m_mcArgs itself, so the next unpack or evaluation overwrites what the
    /// caller holds.
    /// </summary>
    unsafe public object[] unpack(double* vars)
    {
        unpack(vars,m_mcArgs);
        return m_mcArgs;
    }
    unsafe public double sum_squares(double* a, int n)
    {
        int i;
        double sum = 0.0;
        for (i = 0; i < n; ++i)
        {
            double xv;
            xv = a[i];
            sum = xv * xv + sum;
        }
        return sum;
    }
    unsafe public void copy(double* a, double* b, int n)
    {
        // copy n doubles from a to b
        long d;
        int i;
        if (0 < n)
        {
            // Byte distance from b to a. Adding it to the moving b pointer reads a at the same
            // index. An n of zero or less copies nothing.
            d = (byte*)a - (byte*)b;
            i = n;
            for(;;)
            {
            *b = *((double*)(d + (byte*)b));
            b += 1;
            i -= 1;
            if (i == 0) 
                return;
            }
        }
    }
    /// <summary>
    /// One argument is passed by itself, while several are passed together as a single object
    /// array.
    /// </summary>
    public Object ApplyFunction(Function f, object[] args)
    {
        int nargs = args.Length;
        if (nargs == 1)
        {
            return f.Call(args[0]);
        }
        else
        {
            return f.Call((object)args);
        }
    }
    // Handle single constraints where we know that constraint value is always a scalar.
    unsafe void pack1(object arg, double* vars, int nvars)
    {
        // nvars is the entry count recorded for this constraint. cindex counts it down and raises
        // an error if the result holds more doubles than were recorded.
        int cindex = nvars;
        int i, j;
        MatVal cm = arg as MatVal;
        if (cm != null)
        {
            // First check if matrix is uniform; if so simply copy all values.
            if (cm.IsUniform)
            {
                for (i = 0, j = cm.Rows; i < j; ++i)
                {
                    for (int k = 0, rows = cm.Cols; k < rows; ++k)
                    {
                        cindex -= 1;
                        if (cindex < 0)
                        {
                            Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                        }
                        // The element index takes Anr as the step between columns and adds
                        // m_offset as the starting position. The loops walk rows outer and columns
                        // inner, the same order unpack uses.
                        int offset = cm.Anr * k + cm.m_offset + i;
                        double rval = cm.m_rarr[offset];
                        *vars = rval;
                        if (m_use_complex)
                        {
                            double ival;
                            vars += 1;
                            cindex -= 1;
                            if (cindex < 0)
                            {
                                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                            }
                            if (cm.m_iarr != null)
                            {
                                ival = cm.m_iarr[offset];
                            }
                            else
                            {
                                ival = 0.0;
                            }
                            *vars = ival;
                        }
                        else
                        {
                            // In a real model, an element whose imaginary part exceeds 1.0e-13 is
                            // written as its modulus instead. For example, 3 + 4i becomes 5.
                            if (cm.m_iarr != null)
                            {
                                double abs_i = Math.Abs(cm.m_iarr[offset]);
                                if (abs_i > 1.0e-13)
                                {
                                    *vars = Math.Sqrt(rval * rval + abs_i * abs_i);
                                }
                            }
                        }

                        vars += 1;

                    }
                }
            }
            else
            {
                // This part of code is just for sake of completeness
                // Scalar could not be irregular.
                for (i = 0, j = cm.Rows; i < j; ++i)
                {
                    for (int k = 0, rows = cm.Cols; k < rows; ++k)
                    {
                        cindex -= 1;
                        if (cindex < 0)
                        {
                            Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                        }
                        NumVal nrNum = cm.get_Item(i, k) as NumVal;
                        if (nrNum == null)
                        {
                            // raise exception
                            Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                        }
                        *vars = nrNum.Real;
                        if (m_use_complex)
                        {
                            vars += 1;
                            cindex -= 1;
                            if (cindex < 0)
                            {
                                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                            }
                            *vars = nrNum.Imag;
                        }
                        vars += 1;

                    }
                }

            }
        }
        else
        {
            double ival;
            double abs_i;
            NumVal m_nv = arg as NumVal;
            if (m_nv != null)
            {
                // A scalar needs at least one slot, and two when complex. The imaginary part goes
                // to the next double, vars + 1.
                cindex = nvars - 1;
                if (cindex < 0)
                {
                    Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                }
                double rval = m_nv.Data.rp;
                *vars = rval;
                if (m_use_complex)
                {
                    cindex -= 1;
                    if (cindex < 0)
                    {
                        Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                    }
                    *(vars + 1) = m_nv.Data.ip;
                }
                else
                {
                    ival = m_nv.Data.ip;
                    abs_i = Math.Abs(m_nv.Data.ip);
                    if (abs_i > 1.0e-13)
                    {
                        *vars = Math.Sqrt(rval * rval + abs_i * abs_i);
                    }
                }
            }
        }
    }
    // Handle many constraints where we lack knowledge of compile time return types -- values are always matrix; may be a 1x1 matrix.
    unsafe void pack(object[] args, double* vars, int nvars)
    {
        // nvars is the total double count, for example m_nvars or m_nconstr. Values are written
        // back to back in array order, each taking one or two doubles.
        int cindex = nvars;
        int i, j;
        MatVal cm;
        for (i = 0, j = args.Length; i < j; ++i)
        {
            cm = args[i] as MatVal;
            if (cm != null)
            {
                if (cm.IsUniform)
                {
                    for (int rows = 0, row_cnt = cm.Rows; rows < row_cnt; ++rows)
                    {
                        for (int cols = 0, col_cnt = cm.Cols; cols < col_cnt; ++cols)
                        {
                            cindex -= 1;
                            if (cindex < 0)
                            {
                                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                            }
                            int offset = cm.Anr * cols + cm.m_offset + rows;
                            double rval = cm.m_rarr[offset];
                            *vars = rval;
                            if (m_use_complex)
                            {
                                double ival;
                                vars += 1;

                                cindex -= 1;
                                if (cindex < 0)
                                {
                                    Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                                }
                                if (cm.m_iarr != null)
                                {
                                    ival = cm.m_iarr[offset];
                                }
                                else
                                {
                                    ival = 0.0;
                                }
                                *vars = ival;
                            }
                            else
                            {
                                if (cm.m_iarr != null)
                                {
                                    double abs_val = Math.Abs(cm.m_iarr[offset]);
                                    if (abs_val > 1.0e-13)
                                    {
                                        *vars = Math.Sqrt(rval * rval + abs_val * abs_val);
                                    }
                                }
                            }


                            vars += 1;

                        }
                    }
                }
                else
                {
                    for (int rows = 0, row_cnt = cm.Rows; rows < row_cnt; ++rows)
                    {
                        for (int cols = 0, col_cnt = cm.Cols; cols < col_cnt; ++cols)
                        {
                            cindex -= 1;
                            if (cindex < 0)
                            {
                                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                            }
                            // Irregular matrices are read element by element, and each element
                            // must come back as a NumVal.
                            NumVal nrNum = cm.get_Item(rows, cols) as NumVal;
                            if (nrNum == null)
                            {
                                // raise exception
                                Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                            }
                            *vars = nrNum.Real;
                            if (m_use_complex)
                            {
                                vars += 1;
                                cindex -= 1;
                                if (cindex < 0)
                                {
                                    Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                                }
                                *vars = nrNum.Imag;
                            }
                            vars += 1;

                        }
                    }
                }
            }
            else
            {
                // Entries that are neither MatVal nor NumVal write nothing and do not advance
                // vars.
                NumVal m_nv = args[i] as NumVal;
                if (m_nv != null)
                {

                    cindex -= 1;
                    if (cindex < 0)
                    {
                        // raise exception
                        Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                    }
                    double rval;
                    double abs_i;
                    rval = m_nv.Data.rp;
                    *vars = rval;

                    if (m_use_complex)
                    {
                        vars += 1;
                        cindex -= 1;
                        if (cindex < 0)
                        {
                            Mpl.Run.AppException.Raise("illegal constraint result", unchecked((uint)-1));
                        }
                        *vars = m_nv.Data.ip;
                    }
                    else
                    {
                        // As in pack1, a real model replaces a value with a significant imaginary
                        // part by its modulus.
                        abs_i = Math.Abs(m_nv.Data.ip);
                        if (abs_i > 1.0e-13)
                        {
                            *vars = Math.Sqrt(rval * rval + abs_i * abs_i);
                        }
                    }
                    vars += 1;
                }
            }
        }
    }
}
