/*
 * Minimises a sum of squares by Levenberg-Marquardt: lmdif_ calls fcn once at x, then on each
 * outer iteration builds a forward-difference Jacobian with fdjac2_, factors it with pivoted QR in
 * qrfac_, and tries steps whose damping parameter lmpar_ fits to the trust radius delta. The
 * scaling diag, radius delta and parameter par live in lmdif_ and carry across iterations, while
 * fjac, ipvt, qtf and the wa buffers are rewritten in place by each helper. Every fcn call gets
 * iflag by pointer, and a negative value ends the run with that value in info.
 */
using System;

/// <summary>
/// The MINPACK Levenberg-Marquardt routines that LevmarSolver runs (beside enorm_ and qrsolv_):
/// column-major arrays, ipvt with 1-based column indices, arguments by pointer, and the caller's
/// callerID handed on to fcn.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// epsmch is the double machine epsilon and dwarf the smallest positive normal double; they
    /// bound step sizes and divisors below.
    /// </summary>
    const double epsmch = 2.220446049250313e-16, dwarf = 2.2250738585072014e-308;

    /// <summary>
    /// Forward-difference Jacobian of fcn at x into fjac (m x n). A negative iflag from fcn stops.
    /// </summary>
    internal static unsafe int fdjac2_(delegate*<int*, int*, double*, double*, int*, void*, int> fcn, int* m, int* n, double* x, double* fvec, double* fjac, int* ldfjac, int* iflag, double* epsfcn, double* wa, void* callerID)
    {
        // With epsfcn 0, as LevmarSolver passes, eps is sqrt(2.22e-16), about 1.49e-8.
        double eps = Math.Sqrt(Math.Max(*epsfcn, epsmch));
        for (int j = 0; j < *n; j++)
        {
            double temp = x[j];
            // Relative step, so x[j] = 100 gives h of about 1.49e-6; at x[j] = 0 it falls back to
            // eps so h is never zero.
            double h = eps * Math.Abs(temp);
            if (h == 0.0) h = eps;
            x[j] = temp + h;
            fcn(m, n, x, wa, iflag, callerID);
            if (*iflag < 0) return 0;
            x[j] = temp;
            // Each quotient uses the fvec passed in, so fvec must already hold fcn at the
            // unperturbed x.
            for (int i = 0; i < *m; i++) fjac[i + j * *ldfjac] = (wa[i] - fvec[i]) / h;
        }
        return 0;
    }

    /// <summary>
    /// Householder QR of a (m x n) with column pivoting when pivot is set: R's diagonal in rdiag,
    /// the column norms of a in acnorm, the vectors that define Q in a's lower trapezoid.
    /// </summary>
    internal static unsafe int qrfac_(int* m, int* n, double* a, int* lda, bool pivot, int* ipvt, int* lipvt, double* rdiag, double* acnorm, double* wa)
    {
        int ld = *lda, rows = *m, cols = *n;
        // wa keeps each column's reference norm for the downdate test below; ipvt starts as the
        // identity, 1-based.
        for (int j = 0; j < cols; j++)
        {
            acnorm[j] = enorm_(m, a + j * ld);
            rdiag[j] = acnorm[j];
            wa[j] = rdiag[j];
            if (pivot) ipvt[j] = j + 1;
        }
        for (int j = 0; j < Math.Min(rows, cols); j++)
        {
            if (pivot)
            {
                int kmax = j;
                // Strict > keeps the earliest column on ties.
                for (int k = j; k < cols; k++) if (rdiag[k] > rdiag[kmax]) kmax = k;
                if (kmax != j)
                {
                    for (int i = 0; i < rows; i++)
                    {
                        double t = a[i + j * ld]; a[i + j * ld] = a[i + kmax * ld]; a[i + kmax * ld] = t;
                    }
                    // Only the displaced column's bookkeeping moves to kmax; rdiag[j] is
                    // overwritten at the end of this pass.
                    rdiag[kmax] = rdiag[j];
                    wa[kmax] = wa[j];
                    int kp = ipvt[j]; ipvt[j] = ipvt[kmax]; ipvt[kmax] = kp;
                }
            }
            int len = rows - j;
            double ajnorm = enorm_(&len, a + j + j * ld);
            if (ajnorm != 0.0)
            {
                // Matching the diagonal's sign makes the +1.0 below add rather than cancel.
                if (a[j + j * ld] < 0.0) ajnorm = -ajnorm;
                for (int i = j; i < rows; i++) a[i + j * ld] /= ajnorm;
                a[j + j * ld] += 1.0;
                for (int k = j + 1; k < cols; k++)
                {
                    double sum = 0.0;
                    // Applies the reflector to column k: a_k -= (v·a_k / v_j) v.
                    for (int i = j; i < rows; i++) sum += a[i + j * ld] * a[i + k * ld];
                    double temp = sum / a[j + j * ld];
                    for (int i = j; i < rows; i++) a[i + k * ld] -= temp * a[i + j * ld];
                    if (pivot && rdiag[k] != 0.0)
                    {
                        temp = a[j + k * ld] / rdiag[k];
                        // Downdates the remaining norm by removing row j's entry instead of
                        // recomputing it.
                        rdiag[k] *= Math.Sqrt(Math.Max(0.0, 1.0 - temp * temp));
                        temp = rdiag[k] / wa[k];
                        // Once the norm falls below about 6.7e-8 of its reference (temp² <= 20
                        // epsmch), rounding would dominate, so it is recomputed from the rows
                        // below j.
                        if (0.05 * temp * temp <= epsmch)
                        {
                            int rest = rows - j - 1;
                            rdiag[k] = enorm_(&rest, a + j + 1 + k * ld);
                            wa[k] = rdiag[k];
                        }
                    }
                }
            }
            // A zero column leaves rdiag[j] at 0, which lmpar_ treats as singular.
            rdiag[j] = -ajnorm;
        }
        return 0;
    }

    /// <summary>
    /// The Levenberg-Marquardt parameter par for which the step x, solving (R'R + par D'D) x = R'qtb
    /// in the least-squares sense, has |D x| within 10% of delta (par 0 when the Gauss-Newton step
    /// already fits). sdiag receives the diagonal of the triangular factor qrsolv_ leaves.
    /// </summary>
    internal static unsafe int lmpar_(int* n, double* r, int* ldr, int* ipvt, double* diag, double* qtb, double* delta, double* par, double* x, double* sdiag, double* wa1, double* wa2)
    {
        int nn = *n, ld = *ldr, nsing = nn, iter = 0;
        for (int j = 0; j < nn; j++)
        {
            wa1[j] = qtb[j];
            // nsing is the first zero diagonal of R; qtb is zeroed from there so only the
            // nonsingular leading block is solved.
            if (r[j + j * ld] == 0.0 && nsing == nn) nsing = j;
            if (nsing < nn) wa1[j] = 0.0;
        }
        for (int j = nsing - 1; j >= 0; j--)
        {
            wa1[j] /= r[j + j * ld];
            double temp = wa1[j];
            for (int i = 0; i < j; i++) wa1[i] -= r[i + j * ld] * temp;
        }
        // Undoes the pivoting: solution entry j belongs to variable ipvt[j] - 1.
        for (int j = 0; j < nn; j++) x[ipvt[j] - 1] = wa1[j];
        for (int j = 0; j < nn; j++) wa2[j] = diag[j] * x[j];
        double dxnorm = enorm_(n, wa2), fp = dxnorm - *delta;
        // With delta 1, any dxnorm up to 1.1 accepts the Gauss-Newton step, for example 1.05 gives
        // fp 0.05.
        if (fp <= 0.1 * *delta)
        {
            *par = 0.0;
            return 0;
        }
        double parl = 0.0;
        // A lower bound from a Newton step at par 0 exists only when R has full rank; otherwise
        // parl stays 0.
        if (nsing >= nn)
        {
            for (int j = 0; j < nn; j++)
            {
                int l = ipvt[j] - 1;
                wa1[j] = diag[l] * (wa2[l] / dxnorm);
            }
            for (int j = 0; j < nn; j++)
            {
                double sum = 0.0;
                for (int i = 0; i < j; i++) sum += r[i + j * ld] * wa1[i];
                wa1[j] = (wa1[j] - sum) / r[j + j * ld];
            }
            double temp = enorm_(n, wa1);
            parl = fp / *delta / temp / temp;
        }
        // The upper bound paru is the scaled gradient norm over delta.
        for (int j = 0; j < nn; j++)
        {
            double sum = 0.0;
            for (int i = 0; i <= j; i++) sum += r[i + j * ld] * qtb[i];
            wa1[j] = sum / diag[ipvt[j] - 1];
        }
        double gnorm = enorm_(n, wa1), paru = gnorm / *delta;
        // A zero gradient would give paru 0; dwarf keeps it positive.
        if (paru == 0.0) paru = dwarf / Math.Min(*delta, 0.1);
        *par = Math.Min(Math.Max(*par, parl), paru);
        // If clamping to [parl, paru] still leaves par at 0, start from gnorm / dxnorm.
        if (*par == 0.0) *par = gnorm / dxnorm;
        for (;;)
        {
            iter++;
            // par must be positive inside the loop; paru 1 gives 0.001.
            if (*par == 0.0) *par = Math.Max(dwarf, 0.001 * paru);
            double temp = Math.Sqrt(*par);
            for (int j = 0; j < nn; j++) wa1[j] = temp * diag[j];
            // qrsolv_ refactors R with sqrt(par)·D appended, leaving the new diagonal in sdiag and
            // its subdiagonal part in r's lower triangle, which the correction below reads.
            qrsolv_(n, r, ldr, ipvt, wa1, qtb, x, sdiag, wa2);
            for (int j = 0; j < nn; j++) wa2[j] = diag[j] * x[j];
            dxnorm = enorm_(n, wa2);
            temp = fp;
            fp = dxnorm - *delta;
            // Stops when |D x| is within 10% of delta, when parl is 0 and the step is short and
            // still shrinking, or after 10 tries.
            if (Math.Abs(fp) <= 0.1 * *delta || (parl == 0.0 && fp <= temp && temp < 0.0) || iter == 10) break;
            for (int j = 0; j < nn; j++)
            {
                int l = ipvt[j] - 1;
                wa1[j] = diag[l] * (wa2[l] / dxnorm);
            }
            for (int j = 0; j < nn; j++)
            {
                wa1[j] /= sdiag[j];
                temp = wa1[j];
                for (int i = j + 1; i < nn; i++) wa1[i] -= r[i + j * ld] * temp;
            }
            temp = enorm_(n, wa1);
            // Newton correction parc to par for the secular equation |D x| = delta.
            double parc = fp / *delta / temp / temp;
            // Narrows the bracket: too long a step raises parl, too short lowers paru.
            if (fp > 0.0) parl = Math.Max(parl, *par);
            if (fp < 0.0) paru = Math.Min(paru, *par);
            *par = Math.Max(parl, *par + parc);
        }
        return 0;
    }

    /// <summary>
    /// Minimises the sum of squares of the m functions that fcn puts in fvec over the n variables x
    /// (m &gt;= n), with a forward-difference Jacobian. info: 0 bad input; 1 relative reduction
    /// within ftol; 2 relative step within xtol; 3 both; 4 fvec orthogonal to the Jacobian's columns
    /// within gtol; 5 maxfev calls; 6, 7, 8 ftol, xtol, gtol too small to go on; negative, fcn's
    /// iflag when it stops the run.
    /// </summary>
    internal static unsafe int lmdif_(delegate*<int*, int*, double*, double*, int*, void*, int> fcn, int* m, int* n, double* x, double* fvec, double* ftol, double* xtol, double* gtol, int* maxfev, double* epsfcn,
        double* diag, int* mode, double* factor, int* nprint, int* info, int* nfev, double* fjac, int* ldfjac, int* ipvt, double* qtf, double* wa1, double* wa2, double* wa3, double* wa4, void* callerID)
    {
        // iter starts at 1 so the first-iteration setup runs once and only accepted steps advance
        // it.
        int rows = *m, cols = *n, ld = *ldfjac, iflag = 0, iter = 1;
        double par = 0.0, delta = 0.0, xnorm = 0.0;
        *info = 0;
        *nfev = 0;
        // Bad input returns info 0 and nfev 0 without calling fcn.
        if (cols <= 0 || rows < cols || ld < rows || *ftol < 0.0 || *xtol < 0.0 || *gtol < 0.0 || *maxfev <= 0 || *factor <= 0.0) goto done;
        if (*mode == 2)
            for (int j = 0; j < cols; j++) if (diag[j] <= 0.0) goto done;
        iflag = 1;
        fcn(m, n, x, fvec, &iflag, callerID);
        *nfev = 1;
        if (iflag < 0) goto done;
        double fnorm = enorm_(m, fvec);
        for (;;)
        {
            iflag = 2;
            fdjac2_(fcn, m, n, x, fvec, fjac, ldfjac, &iflag, epsfcn, wa4, callerID);
            *nfev += cols;
            if (iflag < 0) goto done;
            // wa1 receives R's diagonal, wa2 the Jacobian's column norms, ipvt the pivot order.
            qrfac_(m, n, fjac, ldfjac, true, ipvt, n, wa1, wa2, wa3);
            if (iter == 1)
            {
                if (*mode != 2)
                    for (int j = 0; j < cols; j++) diag[j] = wa2[j] == 0.0 ? 1.0 : wa2[j];
                for (int j = 0; j < cols; j++) wa3[j] = diag[j] * x[j];
                xnorm = enorm_(n, wa3);
                delta = *factor * xnorm;
                // With x scaled to zero, delta falls back to factor, 100 from LevmarSolver.
                if (delta == 0.0) delta = *factor;
            }
            // Q'fvec into qtf, R's diagonal back in fjac.
            for (int i = 0; i < rows; i++) wa4[i] = fvec[i];
            for (int j = 0; j < cols; j++)
            {
                if (fjac[j + j * ld] != 0.0)
                {
                    double sum = 0.0;
                    for (int i = j; i < rows; i++) sum += fjac[i + j * ld] * wa4[i];
                    double temp = -sum / fjac[j + j * ld];
                    for (int i = j; i < rows; i++) wa4[i] += fjac[i + j * ld] * temp;
                }
                // qrfac_ left the reflector's leading element on the diagonal; R's diagonal is
                // restored from wa1 after it is used.
                fjac[j + j * ld] = wa1[j];
                qtf[j] = wa4[j];
            }
            double gnorm = 0.0;
            // gnorm is the largest cosine between fvec and a scaled Jacobian column; a zero
            // residual leaves it 0.
            if (fnorm != 0.0)
                for (int j = 0; j < cols; j++)
                {
                    int l = ipvt[j] - 1;
                    if (wa2[l] == 0.0) continue;
                    double sum = 0.0;
                    for (int i = 0; i <= j; i++) sum += fjac[i + j * ld] * (qtf[i] / fnorm);
                    gnorm = Math.Max(gnorm, Math.Abs(sum / wa2[l]));
                }
            if (gnorm <= *gtol) *info = 4;
            if (*info != 0) goto done;
            if (*mode != 2)
                for (int j = 0; j < cols; j++) diag[j] = Math.Max(diag[j], wa2[j]);
            double ratio;
            do
            {
                lmpar_(n, fjac, ldfjac, ipvt, diag, qtf, &delta, &par, wa1, wa2, wa3, wa4);
                for (int j = 0; j < cols; j++)
                {
                    // lmpar_ returns the solution of R p = Q'f; the step is its negative.
                    wa1[j] = -wa1[j];
                    wa2[j] = x[j] + wa1[j];
                    wa3[j] = diag[j] * wa1[j];
                }
                double pnorm = enorm_(n, wa3);
                // The first step's length caps the initial radius.
                if (iter == 1) delta = Math.Min(delta, pnorm);
                iflag = 1;
                fcn(m, n, wa2, wa4, &iflag, callerID);
                (*nfev)++;
                if (iflag < 0) goto done;
                double fnorm1 = enorm_(m, wa4);
                // -1 marks a residual grown more than tenfold instead of squaring a large ratio.
                double actred = 0.1 * fnorm1 < fnorm ? 1.0 - (fnorm1 / fnorm) * (fnorm1 / fnorm) : -1.0;
                // wa3 = R times the permuted step, for the predicted reduction.
                for (int j = 0; j < cols; j++)
                {
                    wa3[j] = 0.0;
                    double temp = wa1[ipvt[j] - 1];
                    for (int i = 0; i <= j; i++) wa3[i] += fjac[i + j * ld] * temp;
                }
                double temp1 = enorm_(n, wa3) / fnorm, temp2 = Math.Sqrt(par) * pnorm / fnorm;
                double prered = temp1 * temp1 + temp2 * temp2 / 0.5, dirder = -(temp1 * temp1 + temp2 * temp2);
                // For example actred 0.3 and prered 0.4 give ratio 0.75, which enlarges the
                // radius.
                ratio = prered != 0.0 ? actred / prered : 0.0;
                if (ratio <= 0.25)
                {
                    // Poor agreement shrinks delta by a factor between 0.1 and 0.5 and raises par
                    // by its inverse.
                    double temp = actred >= 0.0 ? 0.5 : 0.5 * dirder / (dirder + 0.5 * actred);
                    if (0.1 * fnorm1 >= fnorm || temp < 0.1) temp = 0.1;
                    delta = temp * Math.Min(delta, pnorm / 0.1);
                    par /= temp;
                }
                else if (par == 0.0 || ratio >= 0.75)
                {
                    // Good agreement or a Gauss-Newton step: radius twice the step length, damping
                    // halved.
                    delta = pnorm / 0.5;
                    par *= 0.5;
                }
                // Below 1e-4 the step is rejected; x and fvec stay and the inner loop retries with
                // the smaller delta.
                if (ratio >= 1e-4)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        x[j] = wa2[j];
                        wa2[j] = diag[j] * x[j];
                    }
                    for (int i = 0; i < rows; i++) fvec[i] = wa4[i];
                    xnorm = enorm_(n, wa2);
                    fnorm = fnorm1;
                    iter++;
                }
                // Converged when both actual and predicted relative reductions are within ftol, or
                // the radius is within xtol of |D x|.
                bool fsmall = Math.Abs(actred) <= *ftol && prered <= *ftol && 0.5 * ratio <= 1.0;
                if (fsmall) *info = 1;
                if (delta <= *xtol * xnorm) *info = fsmall ? 3 : 2;
                if (*info != 0) goto done;
                // Later tests overwrite earlier ones in the same pass, so info 8 wins over 5.
                if (*nfev >= *maxfev) *info = 5;
                if (Math.Abs(actred) <= epsmch && prered <= epsmch && 0.5 * ratio <= 1.0) *info = 6;
                if (delta <= epsmch * xnorm) *info = 7;
                if (gnorm <= epsmch) *info = 8;
                if (*info != 0) goto done;
            } while (ratio < 1e-4);
        }
    done:
        if (iflag < 0) *info = iflag;
        return 0;
    }
}
