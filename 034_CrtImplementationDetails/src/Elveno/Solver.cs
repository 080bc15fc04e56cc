using System;
using Mcd;
using Mpl.Run;

namespace Elveno
{
    /// <summary>
    /// Solve blocks over the model tester: Find and MinErr (no objective) run LevmarSolver, the
    /// Levenberg-Marquardt routine over the constraint residuals; Minimize and Maximize run
    /// KnitroSolver.
    /// </summary>
    public static class Solver
    {
        /// <summary>
        /// alg: the Knitro algorithm, 0 to 3. tol: convergence tolerance; ctol: constraint
        /// tolerance. minerr: nonzero for MinErr, which returns the point of least error rather than
        /// failing when the constraints cannot all hold. objective: the function to minimise (or
        /// maximise when maximize is nonzero), null for Find and MinErr. guess: the tuple of
        /// nguess guess values (numbers or matrices); constraints and senses: vectors of the
        /// constraint functions (lhs - rhs) and of their senses "E", "L" (&lt;= 0), "G" (&gt;= 0).
        /// range, the two value maps and progress are the caller's and are not read here.
        /// Returns { solution, value }: the solution shaped like the guess (a tuple for several
        /// guess values), and the objective there, or for Find and MinErr the sum of squares of the
        /// constraint errors left.
        /// </summary>
        public static object Solve(int alg, double tol, double ctol, int minerr, object objective, int nguess, object guess, int nconstr, object constraints,
            object senses, object range, Function guessMap, Function resultMap, int maximize, object progress)
        {
            object[] iguess = Module1.dt(nguess, guess);
            object[] cons = (object[])constraints;
            Function[] cf = new Function[cons.Length];
            for (int i = 0; i < cons.Length; i++) cf[i] = (Function)cons[i];
            ModelEvaluator me = new ModelEvaluator(objective as Function, cf, iguess);
            me.init((object[])senses);
            return objective != null ? Knitro(me, alg, tol, ctol, maximize != 0) : Levmar(me, minerr != 0, tol, ctol);
        }

        static unsafe double* Doubles(j* holder, int count) { Module1.de(holder, (uint)Math.Max(count, 1)); return (double*)*(int*)holder; }
        static unsafe int* Ints(k* holder, int count) { Module1.dg(holder, (uint)Math.Max(count, 1)); return (int*)*(int*)holder; }

        static unsafe object[] Result(ModelEvaluator me, double* x, double value)
        {
            object[] v = (object[])me.unpack(x).Clone();
            return new object[] { v.Length == 1 ? v[0] : v, new NumVal(value) };
        }

        static unsafe object[] Levmar(ModelEvaluator me, bool isMinerr, double tol, double ctol)
        {
            LevmarSolver s = default(LevmarSolver);
            LevmarSolver* a = &s;
            int n = me.m_nvars, m = Math.Max(me.m_nconstr, n), ld = m, info = 0, nfev = 0, maxfev = 200 * (n + 1), mode = 1, nprint = 0, iflag = 1;
            double gtol = 0.0, epsfcn = 0.0, factor = 100.0;
            j hx, hf, hj, hd, hq, h1, h2, h3, h4;
            k hp;
            double* x = Doubles(&hx, n), fvec = Doubles(&hf, m), fjac = Doubles(&hj, m * n), diag = Doubles(&hd, n), qtf = Doubles(&hq, n);
            double* wa1 = Doubles(&h1, n), wa2 = Doubles(&h2, n), wa3 = Doubles(&h3, n), wa4 = Doubles(&h4, m);
            int* ipvt = Ints(&hp, n);
            Module1.cw((g*)a);
            try
            {
                Module1.cy((g*)a, me);
                *(int*)((nint)a + 24) = (int)x;
                *(double*)((nint)a + 16) = ctol;
                Module1.dm(a, isMinerr);
                // Find keeps a guess that already meets the constraints.
                if (isMinerr || !Module1.dq(a, fvec))
                {
                    Module1.lmdif_(&Module1.lmdif_fcn, &m, &n, x, fvec, &tol, &tol, &gtol, &maxfev, &epsfcn, diag, &mode, &factor, &nprint, &info, &nfev, fjac, &ld, ipvt, qtf, wa1, wa2, wa3, wa4, a);
                }
                if (isMinerr && *(double*)((nint)a + 8) < 1e307)
                {
                    me.copy((double*)*(int*)((nint)a + 28), x, n);
                }
                else if (!isMinerr && !Module1.dq(a, fvec))
                {
                    Mpl.Run.AppException.Raise("slvNoSoln", unchecked((uint)-1));
                }
                Module1.lmdif_fcn(&m, &n, x, fvec, &iflag, a);
                return Result(me, x, me.sum_squares(fvec, me.m_nconstr));
            }
            finally
            {
                Module1.gb((void*)*(int*)((nint)a + 28));
                Module1.cx((g*)a);
                Module1.df(&hx); Module1.df(&hf); Module1.df(&hj); Module1.df(&hd); Module1.df(&hq);
                Module1.df(&h1); Module1.df(&h2); Module1.df(&h3); Module1.df(&h4); Module1.dh(&hp);
            }
        }

        static unsafe object[] Knitro(ModelEvaluator me, int alg, double tol, double ctol, bool maximize)
        {
            KnitroSolver s = default(KnitroSolver);
            KnitroSolver* a = &s;
            h* ha = (h*)((nint)a + 4);
            int n = me.m_nvars, m = me.m_nconstr, evalStatus = 0, status;
            double obj = 0.0;
            j hx, hl, hc, hlo, hup, hg, hjac;
            k ht, hv, hn;
            double* x = Doubles(&hx, n), lambda = Doubles(&hl, n + m), c = Doubles(&hc, m), cLo = Doubles(&hlo, m), cUp = Doubles(&hup, m);
            double* objGrad = Doubles(&hg, n), jac = Doubles(&hjac, n * m);
            int* cType = Ints(&ht, m), jacVars = Ints(&hv, n * m), jacCons = Ints(&hn, n * m);
            Module1.cw((g*)a);
            Module1.da(ha);
            try
            {
                Module1.cy((g*)a, me);
                ModelAnalyzer ma = new ModelAnalyzer(me);
                Module1.dc(ha, ma);
                Module1.cm(a);
                Module1.cp(a);
                Module1.cs(a);
                Module1.cq(a, alg);
                Module1.cr(a, tol, ctol, 1e-12);
                KTR_context* kc = (KTR_context*)*(int*)((nint)a + 8);
                for (int i = 0; i < m; i++)
                {
                    sbyte sense = me.get_constraint_sense(i);
                    cLo[i] = sense == 'L' ? -1e20 : 0.0;
                    cUp[i] = sense == 'G' ? 1e20 : 0.0;
                    cType[i] = ma.is_constraint_linear(i) ? 1 : 0;
                    for (int v = 0; v < n; v++)
                    {
                        jacCons[i * n + v] = i;
                        jacVars[i * n + v] = v;
                    }
                }
                me.get_iguess(x);
                status = global::Knitro.KTR_init_problem(kc, n, maximize ? 1 : 0, ma.is_objective_linear() ? 1 : 0, null, null, m, cType, cLo, cUp, n * m, jacVars, jacCons, 0, null, null, x, null);
                if (status == 0)
                {
                    // Reverse communication: status 1 asks for the objective and constraints at x.
                    while ((status = global::Knitro.KTR_solve(kc, x, lambda, evalStatus, &obj, c, objGrad, jac, null, null, null)) == 1)
                    {
                        evalStatus = me.eval_objective(x, &obj) && me.eval_constraints(x, c) ? 0 : -1;
                    }
                }
                Module1.cu(a, status);
                return Result(me, x, obj);
            }
            finally
            {
                global::Knitro.KTR_free((KTR_context**)((nint)a + 8));
                Module1.db(ha);
                Module1.cx((g*)a);
                Module1.df(&hx); Module1.df(&hl); Module1.df(&hc); Module1.df(&hlo); Module1.df(&hup); Module1.df(&hg); Module1.df(&hjac);
                Module1.dh(&ht); Module1.dh(&hv); Module1.dh(&hn);
            }
        }
    }
}
