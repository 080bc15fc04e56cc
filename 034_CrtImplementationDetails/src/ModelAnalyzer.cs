/*
 * Answers linearity questions about a model held by a ModelEvaluator and perturbs starting values
 * with pseudo-random offsets. The constructor sizes its arrays from the evaluator's m_nconstr and
 * m_uconstr, which stay zero until the evaluator's init has run, so init must come first. It then
 * calls MapConstraints and CheckConstraintsLinearity in that order. The quadratic queries return
 * false for every input.
 */
using System;
using System.Runtime.InteropServices;
using Mpl.Run;

partial class ModelAnalyzer:IDisposable
{
    ModelEvaluator m_eval;
    double m_zerothresh;
    /// <summary>
    /// One flag per scalar constraint entry rather than per constraint function, so its index
    /// matches the one used by get_constraint_sense.
    /// </summary>
    bool[] m_constrLinear;
    int[] m_constrMap;
    /// <summary>
    /// Holds one count per constraint function: the number of scalar entries that function
    /// contributes. CheckConstraintsLinearity reads it.
    /// </summary>
    int[] m_constrResLen;

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	public ModelAnalyzer(ModelEvaluator me)
    {
        m_eval = me;
        m_zerothresh = 1.0e-7;
        m_constrLinear = new bool[me.m_nconstr];
        m_constrMap = new int[me.m_nconstr ];
        m_constrResLen = new int[me.m_uconstr];
        MapConstraints();
        CheckConstraintsLinearity();
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public bool is_model_linear()
    {
        // Returns false at the first nonlinear entry. The objective is checked only when
        // has_objective reports one.
        int j, i;
        ModelEvaluator m = this.m_eval;
        for (i = 0, j = m.m_nconstr; i < j; ++i)
        {
            if (m_constrLinear[i] == false)
            {
                return false;
            }
        }
        // All constraints linear. Now check the objective.
        if (m.has_objective() == true)
        {
            return is_objective_linear();
        }
        return true;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public bool is_constraint_linear(int cindx)
    {
        return m_constrLinear[cindx];
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool is_model_quadratic()
    {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public bool is_objective_quadratic()
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool is_constraint_quadratic(int cindx)
    {
        return false;
    }

    // Perturb input iguess
    unsafe double scramble(double dbi, double dbj, double ig)
    {
        int iter;
        int randv;
        int randn;
        double factor_j;
        double factor_i;
        double randno;
        randv =0;
        if (dbi == 0.0)
        {
            factor_i = 0.001;
        }
        else
        {
            factor_i = dbi;
        }
        iter = (int)Math.Log10(Math.Abs(factor_i)) + 1;
        if (dbj == 0.0)
        {
            factor_j = 0.001;
        }
        else
        {
            factor_j = dbj;
        }
        randn = (int)Math.Log10(Math.Abs(factor_j)) + 1;
        // Repeats until the two combined draws give a nonzero randv.
        do
        {
            int rint;
            int pval;
            rint = (int)Module1.randno(Module1.ci);
            pval = rint * 32768;
            randno = (int)Module1.randno(Module1.ci);
            randv = ((int)randno+ pval) << 1;

        } while (randv == 0);
        // dbi is overwritten with its perturbed value, and that value, not the input, is added
        // into the result.
        dbi = (double)randv * 4.656612873077393E-10 * (double)iter + dbi;
        do
        {
            int rint;
            int pval;
            rint = (int)Module1.randno(Module1.ci);
            pval = rint * 32768;
            randno = (int)Module1.randno(Module1.ci);
            // The + binds tighter than <<, so this is the same expression as in the first loop.
            randv = (int)randno + pval << 1;
        } while (randv == 0);
        return (double)randv * 4.656612873077393E-10 * (double)randn + dbj + (dbi + ig);
    }
    // Check constraint linearity
    void CheckConstraintsLinearity()
    {
        int j, j1, i;
        int nc;
        bool linc;
        nc = 0;
        // Copies each function's single linearity result into its m_constrResLen[i] consecutive
        // slots. For example, lengths 1 and 3 fill slot 0, then slots 1 to 3.
        for (i = 0, j = m_eval.m_uconstr; i < j; ++i)
        {
            linc = isConstrLinear(i);
            for (j1 = 0; j1 < m_constrResLen[i]; ++j1)
            {
                m_constrLinear[nc] = linc;
                ++nc;
            }
        }
    }
}
