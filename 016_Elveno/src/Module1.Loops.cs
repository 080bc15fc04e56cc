/*
 * Each named matrix entry point is tied to one scalar kernel and one of two shared loops. A
 * matrix-and-scalar form passes the kernel and a direction flag to LoopMS, and a matrix-and-matrix
 * form passes the kernel to LoopMM. The loops walk the matrix in column-major order through
 * m_offset and m_anr, and run the kernel on each element. They raise the sheet error on an
 * infinite part and build a new flat result, so the inputs are only read. The Ceil, Floor and
 * Trunc families choose their kernel through properties that read
 * RuntimeOptions.strict_comparisons on each call, while the Fuzzy families name theirs directly.
 * None of these entry points sets a dim or checks for nested cells.
 */
using System;
using Mcd;
using Mpl.Run;

/// <summary>
/// The kernels that Module1's dispatchers and Elveno.Core call and that no file held, written from
/// their callers and siblings: each loop runs its family's scalar kernel through the shared loops
/// of Module1.Kernels.cs.
/// </summary>
internal partial class Module1
{
    // The two-operand kernels chosen by the strict-comparisons option, as the scalar forms do.
    static Kernel2 CeilK { get { return RuntimeOptions.strict_comparisons ? (Kernel2)mcCeilStrict : mcCeilFuzzy; } }
    /// <summary>
    /// Like CeilK, this getter runs each time it is read. A forwarder reads it once when it calls
    /// the loop, so every element of that matrix uses the same strict or fuzzy choice.
    /// </summary>
    static Kernel2 FloorK { get { return RuntimeOptions.strict_comparisons ? (Kernel2)mcFloorStrict : mcFloorFuzzy; } }
    /// <summary>
    /// Only the Trunc forwarders read TruncK. The TruncFuzzy ones below name mcTruncFuzzy directly
    /// and so ignore the option.
    /// </summary>
    static Kernel2 TruncK { get { return RuntimeOptions.strict_comparisons ? (Kernel2)mcTruncStrict : mcTruncFuzzy; } }

    // add: matrix + scalar
    internal static MatVal ew(MatVal a, ref num_val b) { return LoopMS(a, ref b, ey, false); }
    /// <summary>
    /// LoopMS with scalarFirst false runs the kernel as k(r, a[i], b). It copies b into a local
    /// first, so the caller's scalar is only read. For a 2x3 matrix, n is 6, and element i = 4 is
    /// row 0 of column 2, read at m_offset + 2 * m_anr.
    /// </summary>
    internal static MatVal fi(MatVal a, ref num_val b) { return LoopMS(a, ref b, ey, false); }
    /// <summary>
    /// The result is a new MatVal with a's rows and n / rows columns. Its imaginary array stays
    /// null unless some element's kernel result has a nonzero imaginary part, which Store checks
    /// element by element.
    /// </summary>
    internal static MatVal fj(MatVal a, ref num_val b) { return LoopMS(a, ref b, ey, false); }
    // add: matrix + matrix
    internal static MatVal fp(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    /// <summary>
    /// LoopMM follows a's shape only. b is read through Elem at the same flat index, using b's own
    /// rows, m_offset and m_anr, so both operands must have the same rows and columns for the
    /// elements to pair up.
    /// </summary>
    internal static MatVal fm(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    /// <summary>
    /// An empty matrix gives n = 0, so the kernel never runs. With rows = 0 the column count is set
    /// to 0 directly, which avoids dividing by zero.
    /// </summary>
    internal static MatVal fn(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    /// <summary>
    /// If the kernel yields an infinite real or imaginary part, FpCheck raises at that element. The
    /// partly filled result arrays are then never returned.
    /// </summary>
    internal static MatVal fo(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    internal static MatVal fd(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    /// <summary>
    /// Elements are visited column by column. In a 3-row matrix, flat index 5 is row 2 of column 1,
    /// at m_offset + m_anr + 2, so a view into a larger buffer is read in place.
    /// </summary>
    internal static MatVal fu(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    internal static MatVal fv(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    /// <summary>
    /// No dim is assigned here, unlike OpMS, which sets d on the loop's result.
    /// </summary>
    internal static MatVal fw(MatVal a, MatVal b) { return LoopMM(a, b, ey); }
    // angle(matrix element, scalar)
    internal static MatVal gs(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, false); }
    /// <summary>
    /// In the matrix-first form, each element is the kernel's first operand and the scalar its
    /// second. The scalar-first group below flips only the flag, so the matrix stays the first
    /// parameter in the signature.
    /// </summary>
    internal static MatVal gi(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, false); }
    internal static MatVal gj(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, false); }
    internal static MatVal hb(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, false); }
    internal static MatVal hc(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, false); }
    // angle(scalar, matrix element)
    internal static MatVal gt(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, true); }
    /// <summary>
    /// scalarFirst true makes LoopMS call k(r, b, a[i]). Callers with the scalar on the left still
    /// pass the matrix as a and the scalar as b.
    /// </summary>
    internal static MatVal gl(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, true); }
    internal static MatVal gm(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcangle, true); }
    // angle element-wise
    internal static MatVal gr(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    /// <summary>
    /// In the element-wise forms, a supplies the kernel's first operand and b its second at each
    /// matching position.
    /// </summary>
    internal static MatVal go(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal gp(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal gq(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal hh(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal he(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal hf(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal hg(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal hm(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    internal static MatVal hn(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    /// <summary>
    /// The kernel runs on the real part of each element, plus the imaginary part or 0.0 when m_iarr
    /// is null. A real-only input can still give a complex result.
    /// </summary>
    internal static MatVal ho(MatVal a, MatVal b) { return LoopMM(a, b, mcangle); }
    // atan2 element-wise
    internal static MatVal jy(MatVal a, MatVal b) { return LoopMM(a, b, mcatan2); }
    /// <summary>
    /// atan2 has only element-wise forms here. a and b go to the kernel's first and second operand,
    /// in that order.
    /// </summary>
    internal static MatVal ks(MatVal a, MatVal b) { return LoopMM(a, b, mcatan2); }
    internal static MatVal kt(MatVal a, MatVal b) { return LoopMM(a, b, mcatan2); }
    internal static MatVal ku(MatVal a, MatVal b) { return LoopMM(a, b, mcatan2); }
    // Ceil(matrix element, scalar)
    internal static MatVal nb(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, false); }
    /// <summary>
    /// Ceil with the scalar as second operand. CeilK picks strict or fuzzy comparison from the
    /// option at the moment of this call.
    /// </summary>
    internal static MatVal md(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, false); }
    internal static MatVal me(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, false); }
    internal static MatVal ns(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, false); }
    internal static MatVal nt(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, false); }
    // Ceil(scalar, matrix element)
    internal static MatVal nf(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, true); }
    /// <summary>
    /// Scalar-first Ceil computes each element as k(r, b, a[i]).
    /// </summary>
    internal static MatVal mg(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, true); }
    internal static MatVal mh(MatVal a, ref num_val b) { return LoopMS(a, ref b, CeilK, true); }
    // Ceil element-wise
    internal static MatVal na(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    /// <summary>
    /// Element-wise Ceil reads CeilK once. LoopMM keeps that delegate for every pair.
    /// </summary>
    internal static MatVal mj(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal mk(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal ml(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal of(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal nv(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal nw(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal nx(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal op(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    internal static MatVal oq(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    /// <summary>
    /// As in every form here, nested cells are not handled. The loop reads m_rarr directly, so a
    /// matrix of pointers must be routed elsewhere first.
    /// </summary>
    internal static MatVal os(MatVal a, MatVal b) { return LoopMM(a, b, CeilK); }
    // CeilFuzzy(matrix element, scalar)
    internal static MatVal ne(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, false); }
    /// <summary>
    /// The CeilFuzzy forms always use the fuzzy kernel. They can differ from the Ceil forms only
    /// while RuntimeOptions.strict_comparisons is true; otherwise CeilK yields the same kernel.
    /// </summary>
    internal static MatVal mp(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, false); }
    internal static MatVal mq(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, false); }
    internal static MatVal nz(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, false); }
    internal static MatVal oa(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, false); }
    // CeilFuzzy(scalar, matrix element)
    internal static MatVal ng(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, true); }
    /// <summary>
    /// In scalar-first CeilFuzzy, the scalar is copied once and passed as the first operand for
    /// every element.
    /// </summary>
    internal static MatVal ms(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, true); }
    internal static MatVal mt(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcCeilFuzzy, true); }
    // CeilFuzzy element-wise
    internal static MatVal nd(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    /// <summary>
    /// Each element-wise form allocates a fresh real array of a's element count and writes nothing
    /// into a or b.
    /// </summary>
    internal static MatVal mv(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal mw(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal my(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal og(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal oc(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal od(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal oe(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal ou(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    internal static MatVal ov(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    /// <summary>
    /// Store writes the real part for every element and allocates the imaginary array of length n
    /// only at the first nonzero imaginary part. Earlier slots stay 0.0.
    /// </summary>
    internal static MatVal ow(MatVal a, MatVal b) { return LoopMM(a, b, mcCeilFuzzy); }
    // delta(matrix element, scalar)
    internal static MatVal sa(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, false); }
    /// <summary>
    /// delta against a scalar uses the same LoopMS path. Whether the result turns complex depends
    /// only on the imaginary output of the kernel.
    /// </summary>
    internal static MatVal rq(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, false); }
    internal static MatVal rr(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, false); }
    internal static MatVal sj(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, false); }
    internal static MatVal sk(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, false); }
    // delta(scalar, matrix element)
    internal static MatVal sb(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, true); }
    /// <summary>
    /// Scalar-first delta passes the scalar as the first kernel operand.
    /// </summary>
    internal static MatVal rt(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, true); }
    internal static MatVal ru(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcdelta, true); }
    // delta element-wise
    internal static MatVal rz(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    /// <summary>
    /// Element-wise delta pairs a[i] with b[i] at each flat index.
    /// </summary>
    internal static MatVal rw(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal rx(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal ry(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal sp(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal sm(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal sn(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal so(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal su(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    internal static MatVal sv(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    /// <summary>
    /// An error in any element stops the whole call. No partial matrix is produced.
    /// </summary>
    internal static MatVal sw(MatVal a, MatVal b) { return LoopMM(a, b, mcdelta); }
    // Floor(matrix element, scalar)
    internal static MatVal vd(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, false); }
    /// <summary>
    /// Floor with the scalar second. FloorK decides strict or fuzzy per call, as CeilK does.
    /// </summary>
    internal static MatVal vz(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, false); }
    internal static MatVal vc(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, false); }
    internal static MatVal wr(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, false); }
    internal static MatVal ws(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, false); }
    // Floor(scalar, matrix element)
    internal static MatVal vg(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, true); }
    /// <summary>
    /// Scalar-first Floor computes k(r, b, a[i]) for each element.
    /// </summary>
    internal static MatVal wd(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, true); }
    internal static MatVal vf(MatVal a, ref num_val b) { return LoopMS(a, ref b, FloorK, true); }
    // Floor element-wise
    internal static MatVal vk(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    /// <summary>
    /// Element-wise Floor reads FloorK once and uses it for all pairs.
    /// </summary>
    internal static MatVal vj(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal vi(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal vy(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal xe(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal wu(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal wv(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal ww(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal xn(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    internal static MatVal xo(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    /// <summary>
    /// The result has a's rows and columns, however b is laid out in memory.
    /// </summary>
    internal static MatVal xp(MatVal a, MatVal b) { return LoopMM(a, b, FloorK); }
    // FloorFuzzy(matrix element, scalar)
    internal static MatVal vp(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, false); }
    /// <summary>
    /// The FloorFuzzy forms name mcFloorFuzzy directly, so the strict option has no effect on them.
    /// </summary>
    internal static MatVal wc(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, false); }
    internal static MatVal vo(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, false); }
    internal static MatVal wy(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, false); }
    internal static MatVal wz(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, false); }
    // FloorFuzzy(scalar, matrix element)
    internal static MatVal vs(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, true); }
    /// <summary>
    /// Scalar-first FloorFuzzy passes the scalar as the first operand to each call.
    /// </summary>
    internal static MatVal we(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, true); }
    internal static MatVal vr(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcFloorFuzzy, true); }
    // FloorFuzzy element-wise
    internal static MatVal vw(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    /// <summary>
    /// Element-wise FloorFuzzy reads both operands through Elem, which supplies 0.0 for a missing
    /// imaginary array.
    /// </summary>
    internal static MatVal vv(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal vu(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal wb(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal xf(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal xb(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal xc(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal xd(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal xr(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    internal static MatVal xs(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    /// <summary>
    /// The returned matrix is always flat, even if the caller's inputs were views with an offset.
    /// </summary>
    internal static MatVal xt(MatVal a, MatVal b) { return LoopMM(a, b, mcFloorFuzzy); }
    // logb(matrix element, base)
    internal static MatVal zi(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, false); }
    /// <summary>
    /// In matrix-first logb, each element is the kernel's first operand and the scalar, the base,
    /// its second.
    /// </summary>
    internal static MatVal yw(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, false); }
    internal static MatVal yx(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, false); }
    internal static MatVal zq(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, false); }
    internal static MatVal zr(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, false); }
    // logb(scalar, matrix of bases)
    internal static MatVal zj(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, true); }
    /// <summary>
    /// Scalar-first logb passes the scalar first and each matrix element second, matching the
    /// family comment's matrix of bases.
    /// </summary>
    internal static MatVal yz(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, true); }
    internal static MatVal za(MatVal a, ref num_val b) { return LoopMS(a, ref b, mclogb, true); }
    // logb element-wise
    internal static MatVal zh(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    /// <summary>
    /// Element-wise logb pairs a[i] with b[i]. A complex result in any element makes the whole
    /// result carry an imaginary array.
    /// </summary>
    internal static MatVal zc(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal zd(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal ze(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal zw(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal zt(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal zu(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal zv(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal aab(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    internal static MatVal aac(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    /// <summary>
    /// An infinite part from the kernel raises through FpCheck at that element.
    /// </summary>
    internal static MatVal aad(MatVal a, MatVal b) { return LoopMM(a, b, mclogb); }
    // mod(matrix element, scalar)
    internal static MatVal aay(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, false); }
    /// <summary>
    /// mod with each element first and the scalar second.
    /// </summary>
    internal static MatVal aao(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, false); }
    internal static MatVal aap(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, false); }
    internal static MatVal abg(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, false); }
    internal static MatVal abh(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, false); }
    // mod(scalar, matrix element)
    internal static MatVal aaz(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, true); }
    /// <summary>
    /// Scalar-first mod computes k(r, b, a[i]), so the scalar is the kernel's first operand.
    /// </summary>
    internal static MatVal aar(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, true); }
    internal static MatVal aas(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcmod, true); }
    // mod element-wise
    internal static MatVal aax(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    /// <summary>
    /// Element-wise mod walks a's shape and reads b at the same flat index.
    /// </summary>
    internal static MatVal aau(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal aav(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal aaw(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal abm(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal abj(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal abk(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal abl(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal abr(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    internal static MatVal abt(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    /// <summary>
    /// The kernel's ref result is reused across elements. Store copies it out before the next call
    /// overwrites it.
    /// </summary>
    internal static MatVal abu(MatVal a, MatVal b) { return LoopMM(a, b, mcmod); }
    // round(matrix element, places)
    internal static MatVal aeg(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, false); }
    /// <summary>
    /// round with each element first and the scalar, the places, second.
    /// </summary>
    internal static MatVal aew(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, false); }
    internal static MatVal aex(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, false); }
    /// <summary>
    /// The longer-named round forms make the same LoopMS call as aeg. The loop reads an imaginary
    /// part only where m_iarr is non-null, so real and complex inputs share one path.
    /// </summary>
    internal static MatVal round_rmat_rnum(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, false); }
    internal static MatVal round_rmat_cnum(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, false); }
    internal static MatVal round_cmat_num(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, false); }
    // round(scalar, matrix of places)
    internal static MatVal round_rnum_rmat(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, true); }
    internal static MatVal round_cnum_rmat(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, true); }
    internal static MatVal round_num_cmat(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcround, true); }
    // round element-wise
    internal static MatVal aef(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    /// <summary>
    /// Element-wise round pairs values in a with places in b.
    /// </summary>
    internal static MatVal ads(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal adt(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal adu(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal afj(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal aez(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal afa(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal afb(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal afs(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    internal static MatVal aft(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    /// <summary>
    /// For a 0-row input, the kernel never runs and the result is 0x0.
    /// </summary>
    internal static MatVal afu(MatVal a, MatVal b) { return LoopMM(a, b, mcround); }
    // Round(matrix element, step)
    internal static MatVal aei(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, false); }
    /// <summary>
    /// Round with each element first and the scalar, the step, second.
    /// </summary>
    internal static MatVal adw(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, false); }
    internal static MatVal adx(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, false); }
    internal static MatVal afd(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, false); }
    internal static MatVal afe(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, false); }
    // Round(scalar, matrix of steps)
    internal static MatVal aek(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, true); }
    /// <summary>
    /// In scalar-first Round, the scalar is the kernel's first operand for every step in a.
    /// </summary>
    internal static MatVal adz(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, true); }
    internal static MatVal aea(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcRound, true); }
    // Round element-wise
    internal static MatVal aeh(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    /// <summary>
    /// Element-wise Round pairs a[i] with the step b[i].
    /// </summary>
    internal static MatVal aec(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal aed(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal aee(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal afk(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal afg(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal afh(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal afi(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal afw(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    internal static MatVal afx(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    /// <summary>
    /// The result's real array always has a's element count.
    /// </summary>
    internal static MatVal afy(MatVal a, MatVal b) { return LoopMM(a, b, mcRound); }
    // signum(matrix element, scalar)
    internal static MatVal ahm(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, false); }
    /// <summary>
    /// signum against a scalar, with each element first.
    /// </summary>
    internal static MatVal ahc(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, false); }
    internal static MatVal ahd(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, false); }
    internal static MatVal ahu(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, false); }
    internal static MatVal ahv(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, false); }
    // signum(scalar, matrix element)
    internal static MatVal ahn(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, true); }
    /// <summary>
    /// Scalar-first signum passes the scalar as the first operand.
    /// </summary>
    internal static MatVal ahf(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, true); }
    internal static MatVal ahg(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcsignum, true); }
    // signum element-wise
    internal static MatVal ahl(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    /// <summary>
    /// Element-wise signum reads both operands through Elem.
    /// </summary>
    internal static MatVal ahi(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal ahj(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal ahk(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal aia(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal ahx(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal ahy(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal ahz(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal aif(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    internal static MatVal aig(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    /// <summary>
    /// FpCheck runs after each element, so an infinite part stops the loop at that index.
    /// </summary>
    internal static MatVal aih(MatVal a, MatVal b) { return LoopMM(a, b, mcsignum); }
    // matrix - scalar
    internal static MatVal akb(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, false); }
    /// <summary>
    /// Matrix minus scalar: LoopMS calls k(r, a[i], b).
    /// </summary>
    internal static MatVal ajv(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, false); }
    internal static MatVal ajw(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, false); }
    // scalar - matrix (the b - a direction)
    internal static MatVal akc(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, true); }
    /// <summary>
    /// With scalarFirst true, LoopMS passes the scalar as the kernel's first operand and the
    /// element as its second. That gives the b - a direction from the same kernel.
    /// </summary>
    internal static MatVal ajy(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, true); }
    internal static MatVal ajz(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, true); }
    internal static MatVal akn(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, true); }
    internal static MatVal ako(MatVal a, ref num_val b) { return LoopMS(a, ref b, ajp, true); }
    // matrix - matrix
    internal static MatVal aki(MatVal a, MatVal b) { return LoopMM(a, b, ajp); }
    /// <summary>
    /// Matrix minus matrix pairs a[i] as the first operand with b[i] as the second.
    /// </summary>
    internal static MatVal akf(MatVal a, MatVal b) { return LoopMM(a, b, ajp); }
    internal static MatVal akg(MatVal a, MatVal b) { return LoopMM(a, b, ajp); }
    internal static MatVal akh(MatVal a, MatVal b) { return LoopMM(a, b, ajp); }
    // matrix - matrix in the b - a direction (akd gives y - x)
    internal static MatVal aku(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    /// <summary>
    /// LoopMM still passes (a[i], b[i]) in its usual order. The reversal to b - a comes from the
    /// kernel, not the loop.
    /// </summary>
    internal static MatVal akr(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    internal static MatVal aks(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    internal static MatVal akt(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    internal static MatVal akz(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    internal static MatVal ala(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    /// <summary>
    /// These forms use akd rather than ajp, which spares the caller from swapping arguments.
    /// </summary>
    internal static MatVal alb(MatVal a, MatVal b) { return LoopMM(a, b, akd); }
    // Trunc(matrix element, scalar)
    internal static MatVal anq(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, false); }
    /// <summary>
    /// Trunc with the scalar second. TruncK picks strict or fuzzy from the option at call time.
    /// </summary>
    internal static MatVal ams(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, false); }
    internal static MatVal amt(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, false); }
    internal static MatVal aok(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, false); }
    internal static MatVal aol(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, false); }
    // Trunc(scalar, matrix element)
    internal static MatVal anv(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, true); }
    /// <summary>
    /// Scalar-first Trunc computes k(r, b, a[i]).
    /// </summary>
    internal static MatVal amv(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, true); }
    internal static MatVal amw(MatVal a, ref num_val b) { return LoopMS(a, ref b, TruncK, true); }
    // Trunc element-wise
    internal static MatVal anp(MatVal a, MatVal b) { return LoopMM(a, b, TruncK); }
    /// <summary>
    /// Element-wise Trunc reads TruncK once for the whole matrix.
    /// </summary>
    internal static MatVal amy(MatVal a, MatVal b) { return LoopMM(a, b, TruncK); }
    internal static MatVal amz(MatVal a, MatVal b) { return LoopMM(a, b, TruncK); }
    /// <summary>
    /// Operands must share a shape, since only a's rows and columns drive the loop.
    /// </summary>
    internal static MatVal ana(MatVal a, MatVal b) { return LoopMM(a, b, TruncK); }
    // TruncFuzzy(matrix element, scalar)
    internal static MatVal anu(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcTruncFuzzy, false); }
    /// <summary>
    /// The TruncFuzzy forms keep the fuzzy kernel whatever the strict option holds.
    /// </summary>
    internal static MatVal anf(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcTruncFuzzy, false); }
    internal static MatVal ang(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcTruncFuzzy, false); }
    // TruncFuzzy(scalar, matrix element)
    internal static MatVal anw(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcTruncFuzzy, true); }
    /// <summary>
    /// Scalar-first TruncFuzzy passes the copied scalar first to each call.
    /// </summary>
    internal static MatVal ani(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcTruncFuzzy, true); }
    internal static MatVal anj(MatVal a, ref num_val b) { return LoopMS(a, ref b, mcTruncFuzzy, true); }
    // TruncFuzzy element-wise
    internal static MatVal ant(MatVal a, MatVal b) { return LoopMM(a, b, mcTruncFuzzy); }
    /// <summary>
    /// Element-wise TruncFuzzy pairs a[i] with b[i] at each column-major index.
    /// </summary>
    internal static MatVal anl(MatVal a, MatVal b) { return LoopMM(a, b, mcTruncFuzzy); }
    internal static MatVal anm(MatVal a, MatVal b) { return LoopMM(a, b, mcTruncFuzzy); }
    /// <summary>
    /// As in every form above, the result gets no dim here and is a new flat matrix.
    /// </summary>
    internal static MatVal ann(MatVal a, MatVal b) { return LoopMM(a, b, mcTruncFuzzy); }
}
