/*
 * Wraps stored function values as menu entries. Each static method forwards its typed arguments to
 * one function field through Mpl.Run.Function's Call_1, Call_2 or Call_3, then hands that result
 * to McdRun.values.menufunc together with descriptive metadata. The metadata has four parts: a
 * null-terminated Cons list of category singletons, two slots that hold either a singleton
 * (McdRun.Free, McdRun.IgnoreVectorization) or null, and an argument descriptor that is either
 * McdRun.StdArgs.singleton or a new McdRun.OptArgs. No state is shared between calls, and every
 * call rebuilds its list and descriptor.
 */
namespace McdDynamicEfi {
  public partial class values {
    /// <summary>
    /// The category list is built head first, FileFns then ImageFns, and null ends it, so it has
    /// exactly two cells. Because the Call_1 expression is the last argument, the wrapped function
    /// runs with arg1 after the metadata is built and before menufunc starts. menufunc receives
    /// only that call's result, not the function. Both flag slots are null here.
    /// </summary>
    public static object mc_READ_5F_LIGHT(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HLS_LIGHT118).Call_1<object, object>(arg1)))as object;
    }
    /// <summary>
    /// Same shape as the entry above. Only the invoked field differs, and the object argument is
    /// forwarded unchanged through Call_1&lt;object, object&gt;.
    /// </summary>
    public static object mc_READ_5F_IMAGE(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_IMAGE357).Call_1<object, object>(arg1)))as object;
    }
    /// <summary>
    /// Same metadata as the other file-and-image readers, with READ_HLS_HUE119 as the wrapped
    /// field.
    /// </summary>
    public static object mc_READ_5F_HUE(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HLS_HUE119).Call_1<object, object>(arg1)))as object;
    }
    public static object mc_READ_5F_HSV_5F_SAT(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HSV_SAT358).Call_1<object, object>(arg1)))as object;
    }
    public static object mc_READ_5F_HSV(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HSV359).Call_1<object, object>(arg1)))as object;
    }
    public static object mc_READ_5F_HLS_5F_SAT(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HLS_SAT360).Call_1<object, object>(arg1)))as object;
    }
    /// <summary>
    /// A one-element category list with IgnoreVectorization in the third slot. Unlike most entries
    /// it passes new McdRun.OptArgs(2, 3) instead of StdArgs, so a fresh descriptor is allocated on
    /// every call.
    /// </summary>
    public static object mc_expfit(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, new McdRun.OptArgs(2, 3), ((Mpl.Run.Function)expfit383).Call_1<object, double>(arg1)))as object;
    }
    /// <summary>
    /// ImageFns alone, both flag slots null and StdArgs. The int argument goes through
    /// Call_1&lt;object, int&gt;, so the generic arguments mirror the parameter type.
    /// </summary>
    public static object mc_erode(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)erode386).Call_1<object, int>(arg1)))as object;
    }
    public static object mc_dilate(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)dilate406).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// Fills both flag slots, Free.singleton second and IgnoreVectorization third. Only this entry,
    /// mc_last and mc_geninv combine the two.
    /// </summary>
    public static object mc_csort(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.SortingFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)csort432).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// The only DiffEqFns entry. It sets IgnoreVectorization but not Free.
    /// </summary>
    public static object mc_Bulstoer(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DiffEqFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Bulstoer482).Call_1<object, double>(arg1)))as object;
    }
    public static object mc_READ_5F_HLS(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_HLS485).Call_1<object, object>(arg1)))as object;
    }
    public static object mc_READ_5F_GREEN(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_GREEN486).Call_1<object, object>(arg1)))as object;
    }
    public static object mc_READ_5F_BLUE(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, new Mpl.Run.Cons(McdRun.ImageFns.singleton, null)), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)READ_BLUE487).Call_1<object, object>(arg1)))as object;
    }
    /// <summary>
    /// Shares category and flags with mc_expfit but passes StdArgs rather than OptArgs(2, 3). Check
    /// the descriptor when copying one of these entries for another.
    /// </summary>
    public static object mc_pwrfit(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)pwrfit524).Call_1<object, double>(arg1)))as object;
    }
    /// <summary>
    /// Image entry with an int argument, like mc_erode.
    /// </summary>
    public static object mc_putregion(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)putregion527).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// Under DOEFns, this entry and mc_polyfitc pass OptArgs(3, 4), while mc_polyfit and
    /// mc_multidfit below use StdArgs.
    /// </summary>
    public static object mc_polyfitstat(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), ((Mpl.Run.Function)PolyfitStat540).Call_1<object, double>(arg1)))as object;
    }
    public static object mc_polyfitc(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, new McdRun.OptArgs(3, 4), ((Mpl.Run.Function)Polyfitc541).Call_1<object, double>(arg1)))as object;
    }
    public static object mc_polyfit(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Polyfit542).Call_1<object, double>(arg1)))as object;
    }
    /// <summary>
    /// DataAnalysisFns entries such as this one, mc_matchNaN, mc_markNaN and the two Grubbs entries
    /// leave both flag slots null.
    /// </summary>
    public static object mc_order(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)order568).Call_1<object, int>(arg1)))as object;
    }
    public static object mc_multidfit(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DOEFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Multidfit587).Call_1<object, double>(arg1)))as object;
    }
    public static object mc_matchNaN(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)matchNaN604).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// Two-argument entry: Call_2&lt;object, int, double&gt; receives arg1 then arg2 in declared
    /// order. It pairs Free with OptArgs(2, 3), whereas mc_lookup and mc_hlookup use OptArgs(3, 4).
    /// </summary>
    public static object mc_match(int/*int*/ arg1, double/*double*/ arg2) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(2, 3), ((Mpl.Run.Function)Match605).Call_2<object, int, double>(arg1, arg2)))as object;
    }
    public static object mc_markNaN(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)markNaN607).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// Same metadata as mc_hlookup. Only the wrapped field, Lookup612, differs.
    /// </summary>
    public static object mc_lookup(int/*int*/ arg1, double/*double*/ arg2) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 4), ((Mpl.Run.Function)Lookup612).Call_2<object, int, double>(arg1, arg2)))as object;
    }
    /// <summary>
    /// Curve-fitting entry with StdArgs and IgnoreVectorization, matching mc_pwrfit and mc_lgsfit.
    /// </summary>
    public static object mc_logfit(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)logfit614).Call_1<object, double>(arg1)))as object;
    }
    public static object mc_lgsfit(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.CurveFittingFns.singleton, null), null, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)lgsfit627).Call_1<object, double>(arg1)))as object;
    }
    /// <summary>
    /// VectorFns with both Free and IgnoreVectorization and a single int argument.
    /// </summary>
    public static object mc_last(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)last633).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// Two arguments are forwarded in order through Call_2, the same way mc_match and mc_lookup
    /// forward theirs.
    /// </summary>
    public static object mc_hlookup(int/*int*/ arg1, double/*double*/ arg2) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, null, new McdRun.OptArgs(3, 4), ((Mpl.Run.Function)Hlookup692).Call_2<object, int, double>(arg1, arg2)))as object;
    }
    /// <summary>
    /// The classic and plain Grubbs entries carry identical metadata and differ only in the invoked
    /// field.
    /// </summary>
    public static object mc_GrubbsClassic(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)GrubbsClassic705).Call_1<object, int>(arg1)))as object;
    }
    public static object mc_Grubbs(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.DataAnalysisFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)Grubbs706).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// Grayscale variants share the ImageFns-only metadata of mc_erode and mc_dilate.
    /// </summary>
    public static object mc_gray_5F_erode(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)gray_erode710).Call_1<object, int>(arg1)))as object;
    }
    public static object mc_gray_5F_dilate(int/*int*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.ImageFns.singleton, null), null, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)gray_dilate711).Call_1<object, int>(arg1)))as object;
    }
    /// <summary>
    /// A FileFns-only list, unlike the readers above that also list ImageFns, and Free in the
    /// second slot.
    /// </summary>
    public static object mc_GETWAVINFO(object/*object*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)GETWAVINFO714).Call_1<object, object>(arg1)))as object;
    }
    /// <summary>
    /// Takes a double and sets both Free and IgnoreVectorization.
    /// </summary>
    public static object mc_geninv(double/*double*/ arg1) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.VectorFns.singleton, null), McdRun.Free.singleton, McdRun.IgnoreVectorization.singleton, McdRun.StdArgs.singleton, ((Mpl.Run.Function)geninv718).Call_1<object, double>(arg1)))as object;
    }
    /// <summary>
    /// The only three-argument entry. Call_3&lt;object, object, int, int&gt; receives arg1, arg2
    /// and arg3 in declared order, and the metadata matches mc_GETWAVINFO: FileFns only, Free and
    /// StdArgs.
    /// </summary>
    public static object mc_APPENDPRN(object/*object*/ arg1, int/*int*/ arg2, int/*int*/ arg3) {
      return (McdRun.values.menufunc(new Mpl.Run.Cons(McdRun.FileFns.singleton, null), McdRun.Free.singleton, null, McdRun.StdArgs.singleton, ((Mpl.Run.Function)APPENDPRN749).Call_3<object, object, int, int>(arg1, arg2, arg3)))as object;
    }
    }
  }
