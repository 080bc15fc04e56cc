/*
 * Fills the static members of the partial class values in one run of Update. Most members get the
 * result of McdRun.values.menufunc, which is given a null-ended Mpl.Run.Cons chain of category
 * singletons, two option slots, an argument-count descriptor and a handler delegate. Other members
 * take a handler directly, go through userfunc or op_declare_inverse, alias a member set a few
 * statements earlier, or copy a member of EfiCore.values. The only shared state is these static
 * members. Statement order therefore matters wherever a later assignment reads an earlier one, and
 * EfiCore.values must already hold its values when Update runs.
 */
namespace McdDynamicEfi
{	public partial class values
	{ public static void Update()
	  {mc_papply = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, _macro_only1);
	   // Each menufunc call here takes five arguments in a fixed order. They are a category chain,
	   // a slot holding McdRun.Free.singleton or null, a slot holding
	   // McdRun.IgnoreVectorization.singleton or null, an argument-count descriptor (StdArgs,
	   // VarArgs or an OptArgs pair), and the handler. In new Cons(Undocumented, null) the null
	   // tail ends the chain, so it has one element. mc_PartialApply and mc_papply share every
	   // setting and differ only in handler: PartialApply_macro here, _macro_only1 above. A change
	   // to one handler leaves the other member as it was.
	   mc_PartialApply = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, PartialApply_macro);
	   // ℚ takes rationalType directly, with no menufunc wrapper. It is a separate member from
	   // mc_ℚ, which the final block of Update copies from EfiCore.values, and nothing in this
	   // method keeps the two in step. The value is read at the moment Update reaches this
	   // statement. Assigning a new value to rationalType afterwards does not change ℚ, because C#
	   // field assignment does not bind the two names together.
	   ℚ = rationalType;
	   // solve and isolve are built from identical arguments: a one-element SolvingFns chain, null
	   // in the second slot, IgnoreVectorization in the third, VarArgs, and the shared handler
	   // _macro_only2. menufunc is still called once for each, so the two members come from
	   // separate calls. Editing _macro_only2 changes the behaviour behind both names. To give
	   // isolve behaviour of its own, pass it a different handler here rather than changing the
	   // shared one.
	   solve = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SolvingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _macro_only2);
	   isolve = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SolvingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _macro_only2);
	   // make_vector is built with McdRun.values.userfunc, not menufunc. The call has four
	   // arguments and no category chain in front: Free, null, VarArgs and the handler
	   // MakeVector3. Unlike the menufunc entries around it, this member therefore carries no
	   // category list. make_vector0 follows the same four-argument pattern with its own handler,
	   // MakeVector04, so each of the two can be changed without touching the other.
	   make_vector = McdRun.values.userfunc(McdRun.Free.singleton, null, McdRun.VarArgs.singleton, MakeVector3);
	   make_vector0 = McdRun.values.userfunc(McdRun.Free.singleton, null, McdRun.VarArgs.singleton, MakeVector04);
	   // The op_ members take bare handler delegates with no menufunc wrapper, so they carry no
	   // category, option or argument-count settings. Several of these handlers are wrapped again
	   // further down: sbval7 by mc_sbval, pdeinterp8 by mc_pdeinterp, rkfixed9 by mc_rkfixed,
	   // Rkadapt10 by mc_Rkadapt2, interp13 by mc_interp, im15 by mc_Im and trunc16 by mc_trunc.
	   // Changing the method behind such a handler reaches both the op_ member and its wrapped
	   // twin. Changing the twin's menufunc settings does not touch the op_ member.
	   op_sbval = sbval7;
	   op_pdeinterp = pdeinterp8;
	   op_rkfixed = rkfixed9;
	   op_Rkadapt = Rkadapt10;
	   // op_radau takes radau5_SB11. That handler differs from radau121, which mc_radau wraps, and
	   // from radau5500, which mc_Radau wraps further down. The three radau-named members are
	   // therefore bound to three distinct handler identifiers, and a change to one of those
	   // handlers reaches only the member bound to it. When tracing behaviour from op_radau,
	   // follow radau5_SB11 itself rather than either menufunc entry.
	   op_radau = radau5_SB11;
	   // op_AdamsBDF takes _dlsoda12, while the menufunc entry mc_AdamsBDF further down wraps
	   // dlsoda756 and mc_BDF wraps dlsode739. These are separate handler identifiers. The op_
	   // member and the menufunc member with the matching name are therefore wired to different
	   // delegates in this method, and a change meant for both has to be made in both handlers.
	   op_AdamsBDF = _dlsoda12;
	   op_interp = interp13;
	   // The chain new Cons(Undocumented, new Cons(SolvingFns, null)) has two elements:
	   // Undocumented at the head, then a one-element SolvingFns list as its tail. The
	   // polynomial-root members each get their own handler: polyroots_114 here, polyroots_257 for
	   // mc_polyroots2, and polyroots_0537 for mc_polyroots. Only mc_polyroots takes OptArgs(1, 2)
	   // instead of StdArgs, and mc_polyroots0 is later aliased to it. Editing one of these
	   // handlers leaves the other members unchanged.
	   mc_polyroots1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.SolvingFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, polyroots_114);
	   op_Im = im15;
	   op_trunc = trunc16;
	   // mc_CreateSpace and mc_CreateMesh carry GraphingFns alone, null in both option slots, and
	   // VarArgs. Unlike the trig entries further down, they leave the second slot null rather
	   // than passing Free. menufunc gets these values exactly as written, so whatever it does
	   // with null applies here. Their handlers, CreateSpace4 and CreateMesh5, are not bound to
	   // any other member in Update.
	   mc_CreateSpace = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null), null, null, McdRun.VarArgs.singleton, CreateSpace4);
	   mc_CreateMesh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null), null, null, McdRun.VarArgs.singleton, CreateMesh5);
	   // mc_LeastSquaresFit describes its arguments with new McdRun.OptArgs(5, 8) rather than a
	   // shared singleton. Each OptArgs expression builds its own descriptor from two integers. In
	   // every OptArgs call in Update the first integer is smaller than the second, for example 5
	   // and 8 here and 3 and 4 for mc_montecarlo next. Because each descriptor is built with new,
	   // changing this pair affects only this entry.
	   mc_LeastSquaresFit = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, new McdRun.OptArgs(5, 8), LeastSquaresFit6);
	   // mc_montecarlo sits under DOEFns with null in both slots, like the other DOEFns entries in
	   // Update. It is given its own OptArgs(3, 4) pair and the handler montecarlo8, whose name
	   // carries the same root as the member. No other member here wraps montecarlo8, so edits to
	   // that handler reach only this name.
	   mc_montecarlo = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), montecarlo8);
	   // mc__2F_hhmmss must already be assigned when the op_declare_inverse call two statements
	   // below runs, because that call reads it. It takes StdArgs, while its partner mc_hhmmss
	   // takes OptArgs(1, 3), even though both sit under SpecialFns with Free in the second slot.
	   // The same three-statement shape, partner first, named entry second, declaration third,
	   // repeats for FIF and DMS.
	   mc__2F_hhmmss = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, HMS_inverse25);
	   mc_hhmmss = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 3), HMS26);
	   // op_declare_inverse gets mc_hhmmss first and mc__2F_hhmmss second, and its result is
	   // stored in inv_hhmmss. It reads both members when the call runs. Moved above either
	   // assignment, it would receive whatever those members held before Update reached them.
	   // Trace: mc__2F_hhmmss is set, then mc_hhmmss is set, then both are read here. Swapping the
	   // two arguments would change which member is passed in which position.
	   inv_hhmmss = McdRun.values.op_declare_inverse(mc_hhmmss, mc__2F_hhmmss);
	   mc__2F_FIF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, FIF_inverse27);
	   mc_FIF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 3), FIF28);
	   // inv_FIF is built in the same order as inv_hhmmss: mc__2F_FIF first, then mc_FIF, then the
	   // declaration passing mc_FIF before mc__2F_FIF. Both FIF members keep Free and SpecialFns,
	   // with StdArgs for the partner and OptArgs(1, 3) for the named entry. Reordering these
	   // three statements is safe only if both assignments still come before the declaration.
	   inv_FIF = McdRun.values.op_declare_inverse(mc_FIF, mc__2F_FIF);
	   mc__2F_DMS = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, DMS_inverse29);
	   mc_DMS = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 3), DMS30);
	   // inv_DMS completes the third and last partner-first group in this method, with the same
	   // argument choices as the hhmmss and FIF groups: StdArgs for mc__2F_DMS, OptArgs(1, 3) for
	   // mc_DMS, and the named entry passed first to op_declare_inverse. The separate handlers
	   // DMS_inverse29 and DMS30 are not shared with any other member.
	   inv_DMS = McdRun.values.op_declare_inverse(mc_DMS, mc__2F_DMS);
	   // The trig block pairs each function with its a-prefixed partner: mc_tan with mc_atan,
	   // mc_cos with mc_acos, mc_sin with mc_asin. Each pair is followed by op_declare_inverse.
	   // Here the named member is assigned before its partner, the reverse of the hhmmss, FIF and
	   // DMS groups, but each declaration still follows both of its assignments. All six trig
	   // members share a one-element TrigFns chain, Free, null and StdArgs, and differ only in
	   // handler.
	   mc_tan = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, tan31);
	   mc_atan = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, atan32);
	   // inv_tan passes mc_tan first and mc_atan second, the same argument order as every other
	   // op_declare_inverse call in Update: the non-inverse name before its partner. Both members
	   // were set in the two statements just above, so the declaration sees this run's values
	   // rather than earlier ones.
	   inv_tan = McdRun.values.op_declare_inverse(mc_tan, mc_atan);
	   mc_cos = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, cos33);
	   mc_acos = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, acos34);
	   inv_cos = McdRun.values.op_declare_inverse(mc_cos, mc_acos);
	   mc_sin = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sin35);
	   mc_asin = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, asin36);
	   // inv_sin is the last inverse declaration in Update. Later members such as mc_atan2,
	   // mc_asec, mc_acsc and mc_acot are built with the same TrigFns settings but are never
	   // passed to op_declare_inverse, so no inverse link is created for them here.
	   inv_sin = McdRun.values.op_declare_inverse(mc_sin, mc_asin);
	   // op_lspline takes lspline37 directly. mc_lspline wraps the same handler later with
	   // InterpolationFns, IgnoreVectorization and StdArgs. The two members share behaviour
	   // through that handler but not settings, since the op_ member carries none of the wrapper's
	   // arguments. Neither member depends on the trig group above or the coordinate entries that
	   // follow.
	   op_lspline = lspline37;
	   // mc_xyz2sph, mc_xyz2cyl, mc_sph2xyz and mc_cyl2xyz share a two-element chain of
	   // Undocumented then GraphingFns, null in both option slots, and OptArgs(1, 3). Only their
	   // handlers differ. Each builds its own OptArgs, so changing one pair does not affect the
	   // others. mc_xy2pol and mc_pol2xy, by contrast, sit under GraphingFns alone and take
	   // OptArgs(1, 2).
	   mc_xyz2sph = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null)), null, null, new McdRun.OptArgs(1, 3), mc_xyz2sph40);
	   mc_xyz2cyl = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null)), null, null, new McdRun.OptArgs(1, 3), mc_xyz2cyl41);
	   // mc_update2 and mc_update1 are Undocumented-only entries that put Free in the second slot
	   // and IgnoreVectorization in the third. mc_reserve, mc_push, mc_mapvector, mc_fold and
	   // mc_StripUnits use the same pairing. Their handlers are mc_update242 and mc_update143, so
	   // each name can be changed on its own.
	   mc_update2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, mc_update242);
	   mc_update1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, mc_update143);
	   // The three Undocumented truncation pairs, trunc, floor and ceil in lower and upper case
	   // with the Mc11 suffix, chain Undocumented before TruncationFns. They bind handlers with
	   // Fuzzy in the name, such as truncFuzzy44 and TruncFuzzy45. Their plain counterparts,
	   // mc_trunc, mc_Trunc, mc_floor, mc_Floor, mc_ceil and mc_Ceil, use a one-element
	   // TruncationFns chain and different handlers. Altering a Fuzzy handler therefore leaves the
	   // plain members unchanged. All twelve members share Free, null and StdArgs.
	   mc_truncMc11 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, truncFuzzy44);
	   mc_TruncMc11 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, TruncFuzzy45);
	   // mc_svds and mc_svdold are Undocumented VectorFns entries with handlers svds46 and svd47.
	   // mc_svdold does not share a handler with mc_svd: that member and the deprecated mc_svd2
	   // both wrap svd102, while mc_svdold wraps svd47. Before changing one of these three
	   // handlers, check which members reach it.
	   mc_svds = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, svds46);
	   mc_svdold = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, svd47);
	   // strip_units takes dstrip48 directly, and mc_StripUnits wraps that same dstrip48 in the
	   // next statement. Only mc_StripUnits carries a category chain and option settings. Changing
	   // those settings leaves strip_units untouched, while changing dstrip48 reaches both
	   // members.
	   strip_units = dstrip48;
	   mc_StripUnits = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, dstrip48);
	   mc_sph2xyz = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null)), null, null, new McdRun.OptArgs(1, 3), mc_sph2xyz49);
	   // mc_sleep is Undocumented with Free, null and StdArgs and has no second category.
	   // mc_setnumthreads and mc_getmaxthreads, by contrast, add VectorFns to the chain and
	   // IgnoreVectorization to the third slot. Their handlers, sleep50, setNumThreads51 and
	   // getMaxThreads66, are separate, so each of these members can be edited without touching
	   // the others.
	   mc_sleep = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sleep50);
	   mc_setnumthreads = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, setNumThreads51);
	   mc_Scale = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null)), null, null, McdRun.StdArgs.singleton, Scale52);
	   // mc_SaveColormap carries a three-element chain. Cons(Undocumented, Cons(FileFns,
	   // Cons(ImageFns, null))) reads from head to tail as Undocumented, FileFns, ImageFns, and
	   // the innermost null ends it. mc_LoadColormap builds the same chain separately. Both
	   // members put Free in the second slot and StdArgs last. Adding a category means nesting one
	   // more Cons around the innermost null.
	   mc_SaveColormap = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null))), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, SaveColormap53);
	   mc_reserve = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, reserve54);
	   mc_regress2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null)), null, null, McdRun.StdArgs.singleton, regress255);
	   mc_push = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, push56);
	   mc_polyroots2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.SolvingFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, polyroots_257);
	   // mc_PolyLookup and mc_Polyhedron share an Undocumented-then-GraphingFns chain, null in
	   // both slots, and StdArgs. They differ only in handler: LookupPolyhedron58 for the first
	   // and mc_Polyhedron59 for the second. The handler name for mc_PolyLookup does not repeat
	   // the member name, so searching by member name will not find it.
	   mc_PolyLookup = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, LookupPolyhedron58);
	   mc_Polyhedron = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, mc_Polyhedron59);
	   // mc_plotfilter's chain is Undocumented, DevOnly, Plotting. It is the only member in Update
	   // that carries either of the last two categories. It combines null option slots with
	   // OptArgs(3, 4) and the handler ReduceData60, whose name differs from the member's.
	   mc_plotfilter = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DevOnly.singleton, new Mpl.Run.Cons(McdRun.Plotting.singleton, null))), null, null, new McdRun.OptArgs(3, 4), ReduceData60);
	   // mc_norm, mc_det and mc_abs are Undocumented VectorFns entries with Free and
	   // IgnoreVectorization, bound to norm_f62, det_f74 and abs_f81. They are separate from the
	   // documented entries mc_norm1, mc_norm2, mc_norme and mc_normi further down. Those use
	   // VectorFns alone with the same slot values but handlers of their own, so a change to
	   // norm_f62 does not reach them.
	   mc_norm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, norm_f62);
	   mc_mapvector = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, mc_mapvector63);
	   mc_LoadColormap = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null))), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, LoadColormap64);
	   mc_IsFunction = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.ExpTypeFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, IsFunction65);
	   mc_getmaxthreads = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, getMaxThreads66);
	   // mc_fullfact2 and mc_fractfact2 are Undocumented DOEFns entries with OptArgs(1, 2) and the
	   // handlers fullfact267 and fractfact268. mc_fullfact and mc_fractfact further down use the
	   // same OptArgs(1, 2) but different handlers, fullfact365 and fractfact370. mc_boxwilson2
	   // and mc_boxwilson follow the same split: BoxWilson279 versus BoxWilson725, both with
	   // OptArgs(1, 3).
	   mc_fullfact2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DOEFns.singleton, null)), null, null, new McdRun.OptArgs(1, 2), fullfact267);
	   mc_fractfact2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DOEFns.singleton, null)), null, null, new McdRun.OptArgs(1, 2), fractfact268);
	   // mc_fold binds the handler mc_foldr69, whose root differs from the member name. Like
	   // mc_update1 and mc_push, it pairs Free with IgnoreVectorization under a one-element
	   // Undocumented chain. No other member in Update wraps mc_foldr69.
	   mc_fold = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, mc_foldr69);
	   mc_floorMc11 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, floorFuzzy70);
	   mc_FloorMc11 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, FloorFuzzy71);
	   // mc_filterNaN joins mc_Scale under an Undocumented-then-DataAnalysisFns chain with null in
	   // both slots and StdArgs. Its handler, filterNaN72, is bound to nothing else in this
	   // method, so it can be changed independently of the documented DataAnalysisFns members
	   // further down.
	   mc_filterNaN = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null)), null, null, McdRun.StdArgs.singleton, filterNaN72);
	   // mc_effectsgraph and mc_boxplotgraph are Undocumented DOEFns entries with StdArgs. The
	   // documented mc_effects uses a different handler, Effects393, and takes OptArgs(2, 3).
	   // mc_boxplot uses boxplot726. The graph-named members do not share handlers with these.
	   mc_effectsgraph = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DOEFns.singleton, null)), null, null, McdRun.StdArgs.singleton, effectsgraph73);
	   mc_det = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, det_f74);
	   mc_cyl2xyz = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null)), null, null, new McdRun.OptArgs(1, 3), mc_cyl2xyz75);
	   mc_ceilMc11 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ceilFuzzy77);
	   mc_CeilMc11 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, CeilFuzzy78);
	   mc_boxwilson2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DOEFns.singleton, null)), null, null, new McdRun.OptArgs(1, 3), BoxWilson279);
	   mc_boxplotgraph = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.DOEFns.singleton, null)), null, null, McdRun.StdArgs.singleton, boxplotgraph80);
	   mc_abs = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Undocumented.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, abs_f81);
	   // This statement begins a long run of members whose chains put McdRun.Deprecated.singleton
	   // at the head, followed by one functional category. Every deprecated wavelet member puts
	   // IgnoreVectorization in the third slot. Deprecated image members, such as mc_wavescale and
	   // mc_unismooth, leave it null. mc_svd2 is the only deprecated member in Update with Free in
	   // the second slot.
	   mc_wpts = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, wpts83);
	   mc_wpti = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, wpti84);
	   // mc_wpt takes OptArgs(3, 5). mc_iwpt, mc_dwt and mc_idwt use that same pair, while their
	   // s- and i-suffixed companions, such as mc_wpts and mc_wpti, take StdArgs. Each of these
	   // OptArgs expressions builds its own descriptor, so changing the pair for one member does
	   // not carry over to the others.
	   mc_wpt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(3, 5), wpt85);
	   // Each 2d wavelet member takes a higher OptArgs pair than its one-dimensional partner.
	   // mc_waveterp2d uses (7, 9) against (5, 7) for mc_waveterp, two higher on each side.
	   // mc_wavelet2d and mc_dlwavelet2d use (8, 10) against (5, 7), three higher. The pairs are
	   // written separately in each statement, so keeping them in step is a manual task.
	   mc_waveterp2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(7, 9), waveterp2d86);
	   mc_waveterp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(5, 7), waveterp87);
	   // mc_wavescale is the one deprecated member in this wavelet-named stretch whose second
	   // category is ImageFns rather than WaveletsFns. Its third slot is null, not
	   // IgnoreVectorization, matching the other deprecated image members rather than its
	   // neighbours.
	   mc_wavescale = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, wavescale88);
	   mc_wavelet2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(8, 10), wavelet2d89);
	   mc_wavelet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(5, 7), wavelet90);
	   mc_wavebs = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, wavebs91);
	   mc_unismooth5 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, unismooth595);
	   mc_unismooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, unismooth96);
	   mc_unicrisp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, unicrisp97);
	   // mc_twodconvol is filed under SignalProcessingFns and binds twoDconv98, whose name does
	   // not repeat the member name. mc_convol2d further down is a separate deprecated member
	   // under ImageFns with its own handler, convol2d203.
	   mc_twodconvol = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, twoDconv98);
	   mc_symmlet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, symmlet99);
	   mc_swaveterp2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, swaveterp2d100);
	   mc_swaveterp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, swaveterp101);
	   // mc_svd2 shares svd102 with the documented mc_svd further down. That member keeps the same
	   // Free, IgnoreVectorization and StdArgs but drops the Deprecated head. The two members
	   // therefore differ only in their category chains, and any edit to svd102 reaches both.
	   mc_svd2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, svd102);
	   // mc_stiffr and mc_stiffb are deprecated DiffEqFns members with IgnoreVectorization and
	   // StdArgs, bound to stiffr104 and stiffb105. Most deprecated solver members in Update use
	   // the same slot values. The exceptions are mc_dlsodij and mc_dlsodi, which leave the third
	   // slot null.
	   mc_stiffr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, stiffr104);
	   mc_stiffb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, stiffb105);
	   mc_skeleton2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, skeleton2106);
	   mc_setwindow = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, setwindow107);
	   // The three deprecated rotation members each have their own handler: rotate90108,
	   // rotate270109 and rotate180110. The documented mc_rotate further down binds rotate321.
	   // Changing one of these handlers affects only the member bound to it.
	   mc_rotate90 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, rotate90108);
	   mc_rotate270 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, rotate270109);
	   mc_rotate180 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, rotate180110);
	   // mc_Rkadapt2 wraps Rkadapt10, the handler op_Rkadapt received directly. mc_rkadapt, next,
	   // wraps rkadapt111. Both members have identical settings: Deprecated then DiffEqFns, null,
	   // IgnoreVectorization, StdArgs. Only the handler decides which behaviour each name reaches.
	   mc_Rkadapt2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, Rkadapt10);
	   mc_rkadapt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, rkadapt111);
	   mc_relerror = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, relerror112);
	   // mc_regress is deprecated under InterpolationFns and binds regress113. The Undocumented
	   // mc_regress2 above binds regress255. Both leave the option slots null and use StdArgs, so
	   // their chains and handlers are the only difference.
	   mc_regress = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null)), null, null, McdRun.StdArgs.singleton, regress113);
	   // mc_recenter binds fftshift114, a handler whose name does not repeat the member name.
	   // Searching by the member name will not find the method behind it.
	   mc_recenter = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, fftshift114);
	   mc_radau = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, radau121);
	   // The put_ and get_ members come as six of each: subband, smooth and detail, each in a
	   // plain and a 2d form. Every one has its own handler and uses IgnoreVectorization with
	   // StdArgs under a Deprecated-then-WaveletsFns chain, so no handler is shared across the
	   // set.
	   mc_put_5F_subband2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, put_subband2d122);
	   mc_put_5F_subband = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, put_subband123);
	   mc_put_5F_smooth2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, put_smooth2d124);
	   mc_put_5F_smooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, put_smooth125);
	   mc_put_5F_detail2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, put_detail2d126);
	   mc_put_5F_detail = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, put_detail127);
	   // mc_pdeinterp wraps pdeinterp8, the handler op_pdeinterp took directly near the top of
	   // Update. The two members reach the same method, but only this one carries the Deprecated
	   // and DiffEqFns categories and the IgnoreVectorization setting.
	   mc_pdeinterp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, pdeinterp8);
	   mc_orthosmooth5 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, orthosmooth5128);
	   mc_orthosmooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, orthosmooth129);
	   mc_orthocrisp5 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, orthocrisp5130);
	   mc_orthocrisp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, orthocrisp131);
	   // mc_numol sits among deprecated members but has no Deprecated head: its chain is DiffEqFns
	   // alone, both slots are null, and it takes OptArgs(9, 10). No other OptArgs pair in Update
	   // starts as high as 9. Its handler is mc_numol_alt132.
	   mc_numol = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, null, new McdRun.OptArgs(9, 10), mc_numol_alt132);
	   // mc_numol1 takes whatever mc_numol holds at this point, so this statement must follow the
	   // one above. C# assignment does not link the two members: reassigning mc_numol later would
	   // not update mc_numol1. The same alias-after-build order recurs for the Bessel .sc members
	   // and for mc_polyroots0.
	   mc_numol1 = mc_numol;
	   mc_mother2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(4, 7), mother2d133);
	   mc_mother = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 4), mother134);
	   // mc_medfilt1d and mc_medfilt are both deprecated but filed under different second
	   // categories: SignalProcessingFns for the first and ImageFns for the second. Each has its
	   // own handler, medfilt1d135 and medfilt136.
	   mc_medfilt1d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, medfilt1d135);
	   mc_medfilt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, medfilt136);
	   mc_makeri = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, makeri138);
	   // mc_mag binds magnitude139, a handler whose name is longer than the member name. It shares
	   // the Deprecated-then-SignalProcessingFns chain and null slots with mc_makeri just above.
	   mc_mag = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, magnitude139);
	   mc_lct = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, lct141);
	   // The laplace members, 8, 4 and 24, are deprecated ImageFns entries with null slots and
	   // StdArgs. Their handlers, laplace8142, laplace4143 and laplace24144, carry the member
	   // suffix followed by a separate number, so each of the three is distinct.
	   mc_laplace8 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, laplace8142);
	   mc_laplace4 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, laplace4143);
	   mc_laplace24 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, laplace24144);
	   mc_iwpts = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, iwpts145);
	   mc_iwpti = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, iwpti146);
	   mc_iwpt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(3, 5), iwpt147);
	   mc_iwave2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, iwave2d148);
	   mc_invert2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, invert2149);
	   mc_invert = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, invert150);
	   mc_imsnr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, imsnr151);
	   mc_imquant2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, imquant2152);
	   mc_imquant = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, imquant153);
	   mc_immse = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, immse154);
	   mc_ilct = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ilct155);
	   // mc_idwts, mc_idwti and mc_idwt mirror mc_dwts, mc_dwti and mc_dwt further down. Each uses
	   // its own handler. Only the undecorated mc_idwt and mc_dwt take OptArgs(3, 5); the s and i
	   // forms take StdArgs.
	   mc_idwts = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, idwts156);
	   mc_idwti = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, idwti157);
	   mc_idwt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(3, 5), idwt158);
	   mc_idwavelet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, idwavelet159);
	   mc_idct2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, idct2d160);
	   mc_icpt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, icpt161);
	   mc_icostr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, icostr162);
	   mc_get_5F_subband2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, get_subband2d164);
	   mc_get_5F_subband = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, get_subband165);
	   mc_get_5F_smooth2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, get_smooth2d166);
	   mc_get_5F_smooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, get_smooth167);
	   mc_get_5F_detail2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, get_detail2d168);
	   mc_get_5F_detail = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, get_detail169);
	   // mc_gaussdeconv and mc_gaussconv are deprecated ImageFns members with null slots and
	   // separate handlers. The documented mc_gaussn and mc_gaussian further down are
	   // SignalProcessingFns members bound to gaussnoise720 and gaussian721, so none of these four
	   // share a handler.
	   mc_gaussdeconv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, gaussdeconv170);
	   mc_gaussconv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, gaussconv171);
	   // The father and mother members take paired OptArgs values: (3, 6) for the 2d father forms
	   // against (2, 4) for the plain ones, and (4, 7) for the 2d mother forms against (2, 4). The
	   // dl-prefixed members repeat exactly these pairs, each written out in its own statement.
	   mc_father2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(3, 6), father2d172);
	   mc_father = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 4), father173);
	   mc_extract_5F_basis = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, extract_basis174);
	   mc_evaltbl = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, evaltbl175);
	   mc_evalbs = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, evalbs176);
	   mc_erode8 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, erode8177);
	   mc_erode4 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, erode4178);
	   mc_dwts = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, dwts179);
	   mc_dwti = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, dwti180);
	   mc_dwt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(3, 5), dwt181);
	   mc_dwavelet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, dwavelet182);
	   mc_dlwavelet2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(8, 10), dlwavelet2d183);
	   mc_dlwavelet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(5, 7), dlwavelet184);
	   // mc_dlsodij and mc_dlsodi are deprecated DiffEqFns members that leave the third slot null,
	   // unlike the other deprecated solver members. They take OptArgs (8, 9) and (7, 8) and bind
	   // odepackMJ185 and odepackM186.
	   mc_dlsodij = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, null, new McdRun.OptArgs(8, 9), odepackMJ185);
	   mc_dlsodi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, null, new McdRun.OptArgs(7, 8), odepackM186);
	   mc_dlmother2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(4, 7), dlmother2d187);
	   mc_dlmother = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 4), dlmother188);
	   mc_dlfather2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(3, 6), dlfather2d189);
	   mc_dlfather = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 4), dlfather190);
	   mc_dilate8 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, dilate8191);
	   mc_dilate4 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, dilate4192);
	   mc_difedge = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, difedge193);
	   mc_diacrisp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, diacrisp194);
	   mc_dct2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, dct2d195);
	   mc_daublet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, daublet196);
	   mc_create_5F_level = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, create_level197);
	   mc_costr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, costr198);
	   mc_correl2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null)), null, null, McdRun.StdArgs.singleton, correl2d199);
	   mc_correl = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null)), null, null, McdRun.StdArgs.singleton, correl200);
	   mc_convolve5 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), null, null, McdRun.StdArgs.singleton, convolve5201);
	   mc_convolve3 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), null, null, McdRun.StdArgs.singleton, convolve3202);
	   mc_convol2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, convol2d203);
	   mc_convol = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), null, null, McdRun.StdArgs.singleton, convol204);
	   mc_coiflet = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, coiflet205);
	   mc_bulstoer = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, bulstoer206);
	   mc_bl = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, bl207);
	   // mc_binarize_5F_auto and mc_binarize2 are deprecated ImageFns members with StdArgs. The
	   // documented mc_binarize further down takes OptArgs(1, 5), the widest gap between the two
	   // integers of any OptArgs pair in Update, and binds binarize733.
	   mc_binarize_5F_auto = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, binarize_auto208);
	   mc_binarize2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, binarize2209);
	   mc_best_5F_basis = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, best_basis210);
	   mc_basis_5F_display2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, basis_display2d211);
	   // mc_augment3 is a deprecated ImageFns member with null slots and StdArgs. The documented
	   // mc_augment further down differs in every setting: VectorFns, Free, IgnoreVectorization
	   // and VarArgs, with the handler augment742.
	   mc_augment3 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, augment3212);
	   mc_applytbl = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, applytbl213);
	   mc_applybs = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, applybs214);
	   // The Greek-named members use different chains and slots. mc_Φ and mc_δ sit under
	   // PiecewiseFns with Free and StdArgs, bound to heaviside215 and delta217. mc_Γ sits under
	   // SpecialFns, leaves the second slot null, takes OptArgs(1, 2) and binds Gamma216. mc_lnΓ
	   // further down binds LnGamma620 with StdArgs.
	   mc_Φ = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.PiecewiseFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, heaviside215);
	   mc_Γ = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), Gamma216);
	   mc_δ = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.PiecewiseFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, delta217);
	   // Every SymbolicsFns member in Update binds the single handler _sym_error218 and uses Free,
	   // IgnoreVectorization and VarArgs. Examples are mc_Δ, mc_Zeta, mc_Si, mc_Ei, mc_polylog,
	   // mc_LambertW, mc_IsPrime, mc_beta and others. Editing _sym_error218 changes the behaviour
	   // of all of them at once. Giving one its own behaviour requires binding it to a different
	   // handler here.
	   mc_Δ = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_zoom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, zoom219);
	   mc_Zeta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_yulew = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, yulew220);
	   // mc_ys binds Zys221 and mc_js binds Zjs648. Like every BesselFns member in Update, they
	   // have null in both slots and StdArgs. These two have no .sc partner or alias, unlike most
	   // Bessel members.
	   mc_ys = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, Zys221);
	   mc_Yn_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZYn222);
	   // Yn_sc takes the value mc_Yn_2E_sc received one statement above, so this line must stay
	   // below that assignment. The two members are not linked afterwards: reassigning mc_Yn_2E_sc
	   // later would leave Yn_sc holding the earlier value. Every other Bessel .sc alias in Update
	   // follows the same order.
	   Yn_sc = mc_Yn_2E_sc;
	   mc_Yn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZYn223);
	   // The colour-conversion members to and from rgb take OptArgs(1, 3): yiq, ycbcr, hsv and hls
	   // in both directions, plus rgb_to_gray. mc_gray_5F_to_5F_rgb is the exception and takes
	   // StdArgs. All of them are ImageFns members with null slots and handlers of their own.
	   mc_yiq_5F_to_5F_rgb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), yiq_to_rgb3224);
	   mc_ycbcr_5F_to_5F_rgb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), ycbcr_to_rgb3225);
	   mc_Y1_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZY1226);
	   Y1_sc = mc_Y1_2E_sc;
	   mc_Y1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZY1227);
	   mc_Y0_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZY0228);
	   Y0_sc = mc_Y0_2E_sc;
	   mc_Y0 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZY0229);
	   mc_xy2pol = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), mc_xy2pol230);
	   // mc_wiener2d sits under ImageFns with null slots and StdArgs. Its handler, wiener2d242, is
	   // bound to no other member, so edits to it stay local to this name.
	   mc_wiener2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, wiener2d242);
	   mc_whiten = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, whitenoise243);
	   mc_Weibull = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, Weibull244);
	   mc_wave2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null), null, null, McdRun.StdArgs.singleton, wave2d245);
	   // mc_wave sets IgnoreVectorization in the third slot while mc_wave2d, above, leaves it
	   // null. Both sit under WaveletsFns with StdArgs and separate handlers. Code comparing the
	   // two members' settings will see different third slots despite the shared category.
	   mc_wave = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, wave246);
	   mc_walsh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, walsh247);
	   mc_vertflip = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, vertflip251);
	   mc_vec2str = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, vec2str252);
	   // mc_var and mc_Var are StatisticsFns members with IgnoreVectorization and VarArgs, bound
	   // to var253 and Var254. mc_stdev, mc_Stdev, mc_skew, mc_kurt, mc_mode, mc_median, mc_mean,
	   // mc_hmean and mc_gmean use the same shape, each with its own handler.
	   mc_var = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, var253);
	   mc_Var = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, Var254);
	   // mc_interpolate and mc_upsample both wrap interpolate255. Their settings match except that
	   // mc_interpolate puts Deprecated ahead of SignalProcessingFns. An edit to interpolate255
	   // reaches both names.
	   mc_interpolate = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null)), null, null, McdRun.StdArgs.singleton, interpolate255);
	   mc_upsample = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, interpolate255);
	   mc_Uniform = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, Uniform256);
	   mc_Ucheb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Ucheb257);
	   // mc_trunc wraps trunc16, the handler op_trunc took directly near the top of Update, so
	   // both members reach the same method. mc_Trunc, next, wraps a separate handler, Trunc258,
	   // with the same settings.
	   mc_trunc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, trunc16);
	   mc_Trunc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, Trunc258);
	   mc_triangular = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, triangular260);
	   mc_translate = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, translate261);
	   // mc_tr pairs VectorFns with Free, IgnoreVectorization and StdArgs. Many VectorFns members
	   // in Update use this combination, but not all: mc_rows, mc_cols, mc_matrix, mc_identity,
	   // mc_Rank, mc_convolve, mc_crosscorr and mc_deconvolve leave the third slot null.
	   mc_tr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, tr262);
	   mc_timefreq = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(4, 5), timefreq263);
	   mc_timecorr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(4, 5), timecorr264);
	   // mc_time is a SpecialFns member with Free in the second slot. Most SpecialFns members
	   // further down, such as mc_erf and mc_Psi, leave that slot null, so Free is not implied by
	   // the category.
	   mc_time = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, time265);
	   mc_threshold = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, threshold266);
	   mc_thin = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, thin268);
	   mc_Thielecoeff = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, Thielecoeff269);
	   mc_Thiele = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, Thiele270);
	   mc_Tcheb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Tcheb271);
	   mc_taprect = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, taprect272);
	   mc_tanh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, tanh273);
	   mc_taguchi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, Taguchi274);
	   mc_svd = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, svd102);
	   mc_supsmooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, supsmooth275);
	   // The StringFns members all put Free in the second slot and leave the third null.
	   // mc_strlen, mc_str2vec, mc_str2num, mc_vec2str, mc_num2str and mc_error take StdArgs.
	   // mc_format and mc_concat take VarArgs.
	   mc_strlen = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_strlen278);
	   mc_str2vec = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, str2vec279);
	   mc_str2num = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, str2num280);
	   mc_stft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(1, 4), stft283);
	   mc_stdev = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, stdev284);
	   mc_Stdev = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, Stdev285);
	   // mc_stderr carries a two-element chain: CurveFittingFns at the head and StatisticsFns in
	   // the tail. It binds std_err286, whose name differs slightly from the member's, and uses
	   // IgnoreVectorization with StdArgs.
	   mc_stderr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, std_err286);
	   // mc_stack takes VarArgs with Free and IgnoreVectorization under VectorFns. mc_augment,
	   // mc_min and mc_max use the same combination, which sets them apart from the StdArgs
	   // VectorFns members.
	   mc_stack = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, stack288);
	   mc_Spline2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.VarArgs.singleton, Spline2289);
	   mc_Spear = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, null, McdRun.StdArgs.singleton, Spear290);
	   mc_sort = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SortingFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, sort291);
	   mc_sobel = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, sobel292);
	   mc_snr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(4, 5), snr293);
	   mc_slope = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, slope294);
	   mc_skew = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, skew295);
	   mc_skeleton = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), skeleton296);
	   // mc_SIUnitsOf binds get_PhysicalUnit297, whose name does not repeat the member name. It is
	   // an ExpTypeFns member with Free and StdArgs, alongside mc_IsNaN, mc_IsString, mc_IsScalar
	   // and mc_IsArray further down.
	   mc_SIUnitsOf = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ExpTypeFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, get_PhysicalUnit297);
	   mc_sintr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, sintr298);
	   mc_sinh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sinh299);
	   mc_sinc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sinc301);
	   // The sign-like members differ in category, slots and handler. mc_signum is a
	   // ComplexNumbersFns member with OptArgs(1, 2) bound to mc_signum302. mc_sign is a
	   // PiecewiseFns member with Free bound to sign303. mc_csgn, further down, is a
	   // ComplexNumbersFns member bound to csign433.
	   mc_signum = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ComplexNumbersFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), mc_signum302);
	   mc_sign = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.PiecewiseFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sign303);
	   mc_Si = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_Shi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_shape_5F_features = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, shape_features304);
	   // mc_Seed shares the shape of every RandomNumbersFns member in Update: Free in the second
	   // slot, null in the third, StdArgs. Its handler, Seed305, is separate from the sampler
	   // handlers that follow.
	   mc_Seed = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, Seed305);
	   mc_sech = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sech306);
	   mc_sec = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, sec307);
	   mc_scores = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, scores309);
	   mc_scale = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), scale310);
	   // mc_sbval wraps sbval7, the handler op_sbval took directly near the top of Update. The
	   // wrapper adds DiffEqFns, IgnoreVectorization and StdArgs, none of which apply to op_sbval.
	   mc_sbval = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, sbval7);
	   mc_rweibull = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rweibull311);
	   mc_runif = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, runif312);
	   mc_rt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rt313);
	   mc_rref = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, rref315);
	   mc_rpois = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rpois316);
	   mc_rows = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rows317);
	   mc_rowgrad = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, rowgrad318);
	   mc_Round = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, Round319);
	   mc_round = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 2), mc_round320);
	   mc_rotate = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, rotate321);
	   mc_robinson5 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, robinson5322);
	   mc_robinson3 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, robinson3323);
	   mc_roberts = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, roberts324);
	   mc_rnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rnorm325);
	   // mc_rnd binds rand326, whose name differs from the member's. Other random members, such as
	   // mc_rnorm with rnorm325, repeat the member name in the handler, so this one is easy to
	   // miss when searching by name.
	   mc_rnd = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rand326);
	   mc_rnbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rnbinom327);
	   mc_rlogis = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rlogis328);
	   mc_rlnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rlnorm329);
	   // mc_rkfixed wraps rkfixed9, shared with op_rkfixed. Edits to rkfixed9 reach both names,
	   // while the IgnoreVectorization setting here applies only to this wrapped member.
	   mc_rkfixed = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, rkfixed9);
	   mc_rhypergeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rhypergeom330);
	   mc_rgeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rgeom331);
	   mc_rgb_5F_to_5F_yiq = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), rgb_to_yiq3332);
	   mc_rgb_5F_to_5F_ycbcr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), rgb_to_ycbcr3333);
	   mc_rgb_5F_to_5F_hsv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), rgb_to_hsv3334);
	   mc_rgb_5F_to_5F_hls = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), rgb_to_hls3335);
	   mc_rgb_5F_to_5F_gray = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), rgb_to_gray3336);
	   mc_rgamma = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rgamma337);
	   mc_rF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rF338);
	   mc_rexp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rexp339);
	   mc_reverse = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SortingFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, reverse340);
	   mc_response = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, response341);
	   mc_resample = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, resample342);
	   mc_replace = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, replace343);
	   mc_remez = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, remez344);
	   mc_relax = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, null, McdRun.StdArgs.singleton, relax345);
	   mc_reg_5F_grow = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, reg_grow346);
	   // The FinanceFns members all use Free and a null third slot, and vary in their argument
	   // descriptors. fv, pv, pmt and nper take OptArgs(3, 5). ppmt and ipmt take (4, 6). cumprn
	   // and cumint take (5, 6). rate takes (3, 6) and irr takes (1, 2). The rest take StdArgs.
	   mc_fv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 5), fv361);
	   mc_funmap = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, funmap362);
	   mc_funconv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, funconv363);
	   mc_funcdeconv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), funcdeconv364);
	   mc_fullfact = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), fullfact365);
	   mc_Ftest = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, null, McdRun.StdArgs.singleton, Ftest366);
	   mc_FresnelS = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_FresnelC = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_freichen = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, freichen367);
	   mc_fractruns = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, fractruns368);
	   mc_fractresol = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, fractresoln369);
	   mc_fractfact = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), fractfact370);
	   mc_fractalias = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), fractalias371);
	   // mc_format binds formatV372 and takes VarArgs, so it accepts its arguments through the
	   // same variable-count descriptor as mc_concat. Its handler name carries a trailing letter
	   // not present in the member name.
	   mc_format = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, formatV372);
	   mc_foldover = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), foldover373);
	   // mc_floor and mc_Floor are plain TruncationFns members bound to floor374 and Floor375.
	   // They are distinct from the Undocumented mc_floorMc11 and mc_FloorMc11, which bind the
	   // Fuzzy-named handlers.
	   mc_floor = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, floor374);
	   mc_Floor = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, Floor375);
	   mc_filtfilt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, filtfilt376);
	   mc_fhyper = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Fhyper377);
	   mc_fftfilt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), fftfilt378);
	   // Most FourierTransformFns members set IgnoreVectorization and StdArgs, including the fft,
	   // dft, cfft forms and their inverses in both cases. mc_fftfilt is the exception: null in
	   // both slots and OptArgs(2, 3).
	   mc_fft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, fft379);
	   mc_FFT = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, FFT380);
	   mc_fact2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_extract = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), extract2381);
	   mc_expsmooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, McdRun.StdArgs.singleton, expsmooth382);
	   // mc_exp, mc_ln and mc_ln0 are LogFns members with Free and StdArgs, bound to exp384,
	   // log623 and log0622. mc_log differs: it takes OptArgs(1, 2) and binds mc_log615.
	   mc_exp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.LogFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, exp384);
	   mc_error = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_error385);
	   mc_erfc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, erfc387);
	   mc_erf = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, erf388);
	   mc_equalize = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, equalize389);
	   // mc_eigenvecs takes OptArgs(1, 2), while mc_eigenvec and mc_eigenvals take StdArgs.
	   // mc_genvecs, further down, takes OptArgs(2, 3) and mc_genvals takes StdArgs. All five use
	   // VectorFns with Free and IgnoreVectorization.
	   mc_eigenvecs = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(1, 2), eigenvecs390);
	   mc_eigenvec = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, eigenvec391);
	   mc_eigenvals = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, eigenvals392);
	   mc_Ei = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_effects = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), Effects393);
	   mc_eff = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, eff394);
	   mc_DWS = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, DWS395);
	   // Every ProbDensityFns member in Update, from mc_dweibull through mc_dbeta, passes null in
	   // both slots and StdArgs and binds its own D-prefixed handler. No handler is shared across
	   // the group.
	   mc_dweibull = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dweibull396);
	   mc_dunif = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dunif397);
	   mc_dt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dt398);
	   mc_dpois = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dpois399);
	   mc_doelabel = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, DoeLabel400);
	   mc_dnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dnorm401);
	   mc_dnbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dnbinom402);
	   mc_dlogis = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dlogis403);
	   mc_dlnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dlnorm404);
	   mc_distform = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, distform405);
	   mc_dilog = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_diag = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, diag407);
	   mc_dhypergeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dhypergeom408);
	   // mc_dht binds hartley409 and mc_idht, further down, binds invhartley676. Neither handler
	   // name repeats its member name. Both are SignalProcessingFns members with null slots and
	   // StdArgs.
	   mc_dht = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, hartley409);
	   mc_dgeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dgeom410);
	   mc_dgamma = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dgamma411);
	   mc_dftr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, gfftr412);
	   mc_dft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, gfft413);
	   mc_dF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, DF414);
	   mc_dexp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dexp415);
	   mc_detrend = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, detrend416);
	   mc_denom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   // mc_deconvol and mc_deconvolve both wrap deconvol417 with different settings. mc_deconvol
	   // has a Deprecated-then-VectorFns chain and a null second slot. mc_deconvolve has VectorFns
	   // alone and Free. An edit to deconvol417 reaches both names.
	   mc_deconvol = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.Deprecated.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), null, null, McdRun.StdArgs.singleton, deconvol417);
	   mc_deconvolve = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, deconvol417);
	   mc_dct = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, dct418);
	   mc_dchisq = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dchisq419);
	   mc_dcauchy = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dcauchy420);
	   mc_DBi_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZdBi421);
	   DBi_sc = mc_DBi_2E_sc;
	   mc_dbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dbinom422);
	   mc_DBi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZdBi423);
	   mc_dbeta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDensityFns.singleton, null), null, null, McdRun.StdArgs.singleton, Dbeta424);
	   mc_DAi_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZdAi425);
	   DAi_sc = mc_DAi_2E_sc;
	   mc_DAi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZdAi426);
	   // mc_cvar is a StatisticsFns member with IgnoreVectorization but StdArgs, unlike the
	   // VarArgs statistics members such as mc_var and mc_mean. Its handler, cvar427, is not
	   // shared.
	   mc_cvar = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cvar427);
	   mc_cumprn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(5, 6), cumprn428);
	   mc_cumint = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(5, 6), cumint429);
	   mc_cspline = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cspline430);
	   mc_cspectrum = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(4, 5), cspectrum431);
	   mc_csgn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ComplexNumbersFns.singleton, null), null, null, McdRun.StdArgs.singleton, csign433);
	   mc_csch = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, csch434);
	   mc_csc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, csc435);
	   // mc_crosscorr and mc_convolve are VectorFns members with Free, a null third slot, and
	   // OptArgs(2, 4). Their handlers are correlate436 and convolve445. mc_crosscorr's handler
	   // name does not repeat the member name.
	   mc_crosscorr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 4), correlate436);
	   mc_crate = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, crate437);
	   mc_cpt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cpt438);
	   mc_covar = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, covar439);
	   mc_coth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, coth440);
	   mc_cot = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, cot441);
	   mc_costaper = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, costaper442);
	   mc_cosh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, cosh443);
	   mc_corr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, corr444);
	   mc_convolve = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 4), convolve445);
	   mc_contingtbl = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, null, McdRun.StdArgs.singleton, contingtbl446);
	   mc_confidence = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, McdRun.StdArgs.singleton, confidence447);
	   // The four cond members, condi, conde, cond2 and cond1, share VectorFns, Free,
	   // IgnoreVectorization and StdArgs, and each binds its own handler.
	   mc_condi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, condi448);
	   mc_conde = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, conde449);
	   mc_cond2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cond2450);
	   mc_cond1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cond1451);
	   mc_concomp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, concomp452);
	   mc_concat = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.VarArgs.singleton, mc_concat453);
	   mc_compgrad = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, compgrad454);
	   mc_combin = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.NumberTheoryFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, combin455);
	   mc_cols = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, cols456);
	   mc_colgrad = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, colgrad457);
	   mc_coherence = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(4, 5), coherence458);
	   mc_cnvxhull = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, cnvxhull459);
	   mc_cnper = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, cnper460);
	   // mc_cnorm is a ProbDistribFns member. Like every member of that category in Update,
	   // including the q- and p-prefixed families further down, it uses null slots and StdArgs.
	   mc_cnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, cnorm461);
	   mc_close = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, close462);
	   mc_clip = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), clip463);
	   mc_Ci = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   // mc_Cholesky takes OptArgs(1, 3) and binds Cholesky464, while mc_cholesky takes StdArgs
	   // and binds cholesky465. Both share VectorFns, Free and IgnoreVectorization, so the two
	   // members differ only in argument descriptor and handler.
	   mc_Cholesky = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(1, 3), Cholesky464);
	   mc_cholesky = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cholesky465);
	   mc_chirpz = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, chirp466);
	   mc_Chi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_cheby2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, cheby2467);
	   mc_cheby1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, cheby1468);
	   mc_cheby = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, cheby469);
	   mc_cfft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, cfft470);
	   mc_CFFT = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, CFFT471);
	   mc_cepstrum = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, cepstrum472);
	   mc_centsmooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, centsmooth473);
	   mc_center = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, center474);
	   mc_ceil = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ceil475);
	   mc_Ceil = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TruncationFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, Ceil476);
	   mc_ccepstrum = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, ccepstrum477);
	   mc_canny = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, canny478);
	   mc_bvalfit = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, bvalfit479);
	   mc_butter = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, butter480);
	   mc_burg = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, burg481);
	   mc_Bspline = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, Bspline483);
	   mc_bspline = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, bspline484);
	   mc_Re = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ComplexNumbersFns.singleton, null), null, null, McdRun.StdArgs.singleton, re488);
	   mc_rchisq = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rchisq489);
	   mc_rcauchy = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rcauchy490);
	   mc_rbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rbinom491);
	   mc_rbeta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.RandomNumbersFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, rbeta492);
	   mc_rationalint = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, rationalint493);
	   mc_rationalfitnp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, McdRun.VarArgs.singleton, rationalfitnp494);
	   mc_rationalfit = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, McdRun.VarArgs.singleton, rationalfit495);
	   mc_rate = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 6), rate496);
	   // mc_rank sets IgnoreVectorization while mc_Rank, next, leaves the third slot null. Both
	   // use VectorFns, Free and StdArgs with separate handlers, rank497 and Rank498.
	   mc_rank = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, rank497);
	   mc_Rank = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, Rank498);
	   mc_randomize = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, randomize499);
	   // mc_Radau binds radau5500 under DiffEqFns with IgnoreVectorization and OptArgs(5, 8). It
	   // does not share a handler with op_radau or the deprecated mc_radau.
	   mc_Radau = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(5, 8), radau5500);
	   mc_qweibull = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qweibull501);
	   mc_qunif = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qunif502);
	   mc_quickscreen = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), QuickScreen503);
	   mc_quantize = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, quantize504);
	   mc_quantfilt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, quantfilt505);
	   mc_qt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qt506);
	   // mc_QR takes OptArgs(1, 2) and binds QR507, while mc_qr takes StdArgs and binds qr508.
	   // Both use VectorFns with Free and IgnoreVectorization.
	   mc_QR = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(1, 2), QR507);
	   mc_qr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, qr508);
	   mc_qqplot = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), qqplot509);
	   mc_qpois = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qpois510);
	   mc_qnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qnorm511);
	   mc_qnbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qnbinom512);
	   mc_qlogis = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qlogis513);
	   mc_qlnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qlnorm514);
	   mc_qhypergeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qhypergeom515);
	   mc_qgeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qgeom516);
	   mc_qgamma = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qgamma517);
	   mc_qF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, QF518);
	   mc_qexp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qexp519);
	   mc_qchisq = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qchisq520);
	   mc_qcauchy = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qcauchy521);
	   mc_qbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qbinom522);
	   mc_qbeta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Qbeta523);
	   // The p-prefixed distribution members continue the ProbDistribFns pattern: null slots,
	   // StdArgs, and a P-prefixed handler for each. The finance members mc_pv, mc_ppmt and mc_pmt
	   // sit among them but belong to FinanceFns and put Free in the second slot.
	   mc_pweibull = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pweibull525);
	   mc_pv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 5), pv526);
	   mc_punif = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Punif528);
	   mc_pt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pt529);
	   mc_pspline = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, pspline530);
	   mc_pspectrum = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), pspectrum531);
	   mc_Psi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), Psi532);
	   mc_prewitt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, prewitt533);
	   mc_predict = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, predict534);
	   mc_ppois = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Ppois535);
	   mc_ppmt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(4, 6), ppmt536);
	   mc_polyroots = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SolvingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(1, 2), polyroots_0537);
	   // mc_polyroots0 takes the value mc_polyroots holds at this point, so it must follow the
	   // assignment above. C# assignment does not keep the two in step afterwards.
	   mc_polyroots0 = mc_polyroots;
	   mc_polylog = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_polyiter = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, polyiter538);
	   mc_polyint = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, polyint539);
	   mc_polycoeff = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, polycoeff543);
	   mc_pol2xy = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.GraphingFns.singleton, null), null, null, new McdRun.OptArgs(1, 2), mc_pol2xy544);
	   mc_pnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pnorm545);
	   mc_pnbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pnbinom546);
	   mc_pmt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 5), pmt547);
	   mc_plogis = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Plogis548);
	   mc_plnorm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Plnorm549);
	   mc_plcorr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, plcorr550);
	   mc_plackettburman = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, PlackettBurman551);
	   mc_phypergeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Phypergeom552);
	   mc_phasecor = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, phasecor553);
	   mc_phase = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, phase554);
	   mc_pgeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pgeom555);
	   mc_pgamma = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pgamma556);
	   mc_pF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, PF557);
	   mc_pexp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pexp558);
	   mc_permut = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.NumberTheoryFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, permut559);
	   // mc_percentile carries a two-element chain, DataAnalysisFns then StatisticsFns, with null
	   // slots and StdArgs. Its handler, percentile560, is bound to no other member.
	   mc_percentile = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null)), null, null, McdRun.StdArgs.singleton, percentile560);
	   mc_pchisq = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pchisq561);
	   mc_PCAvariance = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, PCAvariance562);
	   mc_pcauchy = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pcauchy563);
	   mc_PCAeigenvals = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, PCAeigenvals564);
	   mc_pbinom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pbinom565);
	   mc_pbeta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ProbDistribFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pbeta566);
	   mc_pareto = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, Pareto567);
	   mc_or = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, or569);
	   mc_open = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, open570);
	   mc_onefn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, onefnoise571);
	   mc_nuttall = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, nuttall572);
	   mc_numer = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_num2str = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StringFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_num2str573);
	   mc_npv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, npv574);
	   mc_nper = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 5), nper575);
	   mc_normi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, normi576);
	   mc_norme = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, norme577);
	   mc_Normal = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, Normal578);
	   mc_norm2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, norm2579);
	   mc_norm1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, norm1580);
	   mc_nom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, nom581);
	   mc_Nipals2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, Nipals2582);
	   mc_Nipals = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, Nipals583);
	   mc_music = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, music584);
	   mc_multirate = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), multirate585);
	   mc_multigrid = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, multigrid586);
	   mc_mtaguchi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, MixedTaguchi588);
	   mc_movavg = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, McdRun.StdArgs.singleton, movavg589);
	   mc_moment_5F_invariant = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, moment_invariant590);
	   mc_mode = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, mode591);
	   mc_mod = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.NumberTheoryFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mod592);
	   mc_mirr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mirr593);
	   mc_min = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, min594);
	   mc_mhyper = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Mhyper595);
	   mc_medsmooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), medsmooth596);
	   mc_median = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, median597);
	   mc_medfit = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, medfit598);
	   mc_mean = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, mean599);
	   mc_max = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, max600);
	   // mc_matrix is a VectorFns member with Free, a null third slot and StdArgs. mc_rows,
	   // mc_cols and mc_identity share this combination, each with its own handler.
	   mc_matrix = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, matrix601);
	   mc_matdeconv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), matdeconv602);
	   mc_matconv = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, matconv603);
	   mc_mask = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, mask606);
	   mc_LU = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, LU608);
	   mc_lu = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, lu609);
	   // mc_lspline wraps lspline37, the handler op_lspline took directly earlier in Update. The
	   // InterpolationFns and IgnoreVectorization settings here do not apply to op_lspline.
	   mc_lspline = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, lspline37);
	   mc_lsolve = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SolvingFns.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, lsolve610);
	   mc_lowpass = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), lowpass611);
	   mc_LogNormal = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, LogNormal613);
	   mc_log = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.LogFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 2), mc_log615);
	   mc_loess = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, loess616);
	   mc_localmin = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.VarArgs.singleton, localmin617);
	   mc_localmax = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.VarArgs.singleton, localmax618);
	   mc_loadings = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, loadings619);
	   mc_lnΓ = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, LnGamma620);
	   mc_lnfit = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, lnfit621);
	   mc_ln0 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.LogFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, log0622);
	   mc_ln = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.LogFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, log623);
	   mc_linterp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, linterp624);
	   mc_linfit = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, linfit625);
	   mc_line = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, line626);
	   mc_levelmap = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, levelmap628);
	   mc_length = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, length629);
	   mc_Leg = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Leg630);
	   mc_lcorr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, lcorr631);
	   // mc_lcm takes VarArgs with Free and IgnoreVectorization under NumberTheoryFns. mc_gcd,
	   // further down, uses the same combination. mc_mod, mc_combin and mc_permut, also
	   // NumberTheoryFns members, take StdArgs and leave the third slot null.
	   mc_lcm = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.NumberTheoryFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, lcm632);
	   mc_LambertW = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_Lag = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Lag634);
	   mc_kurt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, kurt635);
	   mc_ksmooth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ksmooth636);
	   mc_kronecker = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, kronecker637);
	   mc_Kn_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZKn638);
	   Kn_sc = mc_Kn_2E_sc;
	   mc_Kn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZKn639);
	   mc_kirsch = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, kirsch640);
	   mc_kendltau2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, null, McdRun.StdArgs.singleton, kendltau2641);
	   mc_kendltau = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, null, McdRun.StdArgs.singleton, kendltau642);
	   mc_kaiser = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, kaiser643);
	   mc_K1_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZK1644);
	   K1_sc = mc_K1_2E_sc;
	   mc_K1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZK1645);
	   mc_K0_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZK0646);
	   K0_sc = mc_K0_2E_sc;
	   mc_K0 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZK0647);
	   mc_js = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, Zjs648);
	   mc_Jn_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZJn649);
	   Jn_sc = mc_Jn_2E_sc;
	   mc_Jn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZJn650);
	   mc_Jac = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Jac651);
	   mc_J1_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZJ1652);
	   J1_sc = mc_J1_2E_sc;
	   mc_J1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZJ1653);
	   mc_J0_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZJ0654);
	   J0_sc = mc_J0_2E_sc;
	   mc_J0 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZJ0655);
	   mc_iwave = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.WaveletsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, iwave656);
	   // mc_IsString carries ExpTypeFns then StringFns, while mc_IsScalar and mc_IsArray carry
	   // ExpTypeFns then VectorFns. mc_IsNaN carries ExpTypeFns alone. All four use Free and
	   // StdArgs.
	   mc_IsString = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ExpTypeFns.singleton, new Mpl.Run.Cons(McdRun.StringFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_IsString657);
	   mc_IsScalar = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ExpTypeFns.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_IsScalar658);
	   mc_IsPrime = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_IsNaN = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ExpTypeFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_IsNaN659);
	   mc_isintr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, isintr660);
	   mc_IsArray = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ExpTypeFns.singleton, new Mpl.Run.Cons(McdRun.VectorFns.singleton, null)), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, mc_IsArray661);
	   mc_irr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(1, 2), irr662);
	   mc_ipmt = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(4, 6), ipmt663);
	   mc_In_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZIn664);
	   In_sc = mc_In_2E_sc;
	   mc_invertimage = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, invertimage665);
	   // mc_interp wraps interp13, the handler op_interp took directly near the top of Update.
	   // Edits to interp13 affect both members.
	   mc_interp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, interp13);
	   mc_intercept = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, intercept666);
	   mc_In = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZIn667);
	   mc_imhist2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, imhist2668);
	   mc_imhist = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, imhist669);
	   // mc_Im wraps im15, shared with op_Im. mc_Re, above, binds a separate handler, re488, with
	   // the same ComplexNumbersFns settings.
	   mc_Im = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ComplexNumbersFns.singleton, null), null, null, McdRun.StdArgs.singleton, im15);
	   mc_iirstop = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, iirstop670);
	   mc_iirpass = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, iirpass671);
	   mc_iirlow = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, iirlow672);
	   mc_iirhigh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, iirhigh673);
	   mc_ifft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ifft674);
	   mc_IFFT = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, IFFT675);
	   mc_idht = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, invhartley676);
	   mc_idftr = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, gifftr677);
	   mc_idft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, gifft678);
	   mc_identity = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, identity679);
	   mc_idct = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, idct680);
	   mc_icfft = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, icfft681);
	   mc_ICFFT = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FourierTransformFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ICFFT682);
	   mc_ibeta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Ibeta683);
	   mc_I1_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZI1684);
	   I1_sc = mc_I1_2E_sc;
	   mc_I1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZI1685);
	   mc_I0_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZI0686);
	   I0_sc = mc_I0_2E_sc;
	   mc_I0 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZI0687);
	   mc_hypergeom = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_hsv_5F_to_5F_rgb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), hsv_to_rgb3688);
	   mc_horzflip = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, horzflip689);
	   mc_hmean = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, hmean690);
	   mc_hls_5F_to_5F_rgb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), hls_to_rgb3691);
	   mc_histogram = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, histogram693);
	   mc_hist2d = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, hist2d694);
	   mc_hist = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, hist695);
	   mc_hilbert = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, hilbert696);
	   mc_highpass = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), highpass697);
	   mc_Her = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SpecialFns.singleton, null), null, null, McdRun.StdArgs.singleton, Her698);
	   mc_hanning = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, hanning699);
	   mc_hamming = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, hamming700);
	   mc_H2_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZH2701);
	   H2_sc = mc_H2_2E_sc;
	   mc_H2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZH2702);
	   mc_H1_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZH1703);
	   H1_sc = mc_H1_2E_sc;
	   mc_H1 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZH1704);
	   mc_grpdelay = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, grpdelay707);
	   mc_gray_5F_to_5F_rgb = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, gray_to_rgb708);
	   mc_gray_5F_open = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, gray_open709);
	   mc_gray_5F_close = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, gray_close712);
	   mc_gmean = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.StatisticsFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, gmean713);
	   mc_getnoise = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, getnoise715);
	   mc_genvecs = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 3), genvecs716);
	   mc_genvals = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, genvals717);
	   mc_gcd = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.NumberTheoryFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, gcd719);
	   mc_gaussn = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, gaussnoise720);
	   mc_gaussian = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, gaussian721);
	   mc_gain = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, gain722);
	   mc_fvc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, fvc723);
	   mc_fvadj = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FinanceFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, fvadj724);
	   mc_boxwilson = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(1, 3), BoxWilson725);
	   mc_boxplot = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, boxplot726);
	   mc_boxbehnken = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, BoxBehnken727);
	   mc_block = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, Block728);
	   mc_blend = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, blend729);
	   mc_blackman = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, blackman730);
	   mc_Bi_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZBi731);
	   Bi_sc = mc_Bi_2E_sc;
	   mc_Binterp = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, Binterp732);
	   // mc_binarize takes OptArgs(1, 5), the widest gap between the two integers of any OptArgs
	   // pair in Update: four, against one or two in most others. It binds binarize733.
	   mc_binarize = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, new McdRun.OptArgs(1, 5), binarize733);
	   mc_Bicubic2D = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.InterpolationFns.singleton, null), null, null, McdRun.StdArgs.singleton, Bicubic2D734);
	   mc_Bi = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZBi735);
	   mc_beta = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SymbolicsFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, _sym_error218);
	   mc_bessel = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, McdRun.StdArgs.singleton, bessel736);
	   mc_ber = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, Ber737);
	   mc_bei = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, Bei738);
	   // mc_BDF binds dlsode739 with OptArgs(5, 7). mc_AdamsBDF further down takes the same pair
	   // but binds dlsoda756, and mc_Adams takes (5, 6) with adams757. All three leave both slots
	   // null.
	   mc_BDF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, null, new McdRun.OptArgs(5, 7), dlsode739);
	   mc_bandstop = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), bandstop740);
	   mc_bandpass = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SignalProcessingFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), bandpass741);
	   mc_augment = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.VarArgs.singleton, augment742);
	   mc_atanh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, atanh743);
	   mc_atan2 = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, atan2744);
	   mc_asinh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, asinh745);
	   mc_asech = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, asech746);
	   mc_asec = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, asec747);
	   mc_arg = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ComplexNumbersFns.singleton, null), null, null, McdRun.StdArgs.singleton, arg748);
	   mc_anova = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(2, 3), Anova750);
	   mc_angle = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, angle751);
	   mc_and = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, and752);
	   mc_Ai_2E_sc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, EZAi753);
	   Ai_sc = mc_Ai_2E_sc;
	   mc_Ai = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.BesselFns.singleton, null), null, null, McdRun.StdArgs.singleton, ZAi754);
	   mc_addnoise = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, addnoise755);
	   mc_AdamsBDF = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, null, new McdRun.OptArgs(5, 7), dlsoda756);
	   mc_Adams = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, null, new McdRun.OptArgs(5, 6), adams757);
	   mc_acsch = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, acsch758);
	   mc_acsc = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, acsc759);
	   mc_acoth = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, acoth760);
	   mc_acot = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.TrigFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, acot761);
	   mc_acosh = McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.HyperbolicFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, acosh762);
	   // The final block copies members from EfiCore.values instead of building them.
	   // EfiCore.values must therefore already hold its values when Update runs; otherwise these
	   // members receive whatever that class held at the time. C# assignment does not keep the
	   // copies in step with later changes on either side.
	   mc_ℤ = EfiCore.values.mc_ℤ;
	   mc_ℝ = EfiCore.values.mc_ℝ;
	   mc_ℚ = EfiCore.values.mc_ℚ;
	   mc_ℂ = EfiCore.values.mc_ℂ;
	   mc_undefined = EfiCore.values.mc_undefined;
	   mc_NaN = EfiCore.values.mc_NaN;
	   mc_γ = EfiCore.values.mc_γ;
	   // This member is copied from the identically named member of EfiCore.values, like the
	   // neighbouring mc_ members, and carries no settings of its own here.
	   __n813dd2caebf455d3d08e4dbd = EfiCore.values.__n813dd2caebf455d3d08e4dbd;
	   mc_π = EfiCore.values.mc_π;
	   // mc_e is the last assignment in Update. After it, every member this method sets has been
	   // assigned. Calling Update again repeats each call and copy in the same order.
	   mc_e = EfiCore.values.mc_e;
	  }
	}
}
