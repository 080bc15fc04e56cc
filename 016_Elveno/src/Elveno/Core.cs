/*
 * Provides math and string functions as static members of the partial struct Core. Each takes and
 * returns untyped objects, so a caller may pass either a scalar Mcd.NumVal or an Mcd.MatVal. Most
 * members test each argument's runtime type with 'as' casts, choose one of two (unary) or four
 * (binary) Module1 routines, and return that routine's result unchanged. An argument of neither
 * type is reported through Mpl.Run.AppException.Raise with its 1-based position. nthroot and rootn
 * build scalar results and their units inline, gthan and lthan compare real scalars, and str2num
 * and str2vec convert strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.SymbolStore;
using System.Runtime.InteropServices;
using E = System.Environment;
using Mpl;
using Mcd;
namespace Elveno{public partial struct Core{
/// <summary>
/// Unary dispatch pattern shared by the single-argument members below. A NumVal goes to Module1.cr,
/// otherwise a MatVal goes to Module1.cq, and anything else is reported as argument 1. A null
/// argument lands in the error branch because both casts then yield null. The (object) casts make
/// the null tests plain reference comparisons, so any == operator defined on NumVal or MatVal is
/// bypassed.
/// </summary>
public static object abs(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.cr(num);}else{
// No shape check is made here, so any MatVal reaches Module1.cq whatever the message says. If
// Raise returns instead of throwing, null is the result.
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.cq(mat);}
return result;
}
/// <summary>
/// Same pattern as abs: a scalar goes to Module1.cy and a MatVal to Module1.cx.
/// </summary>
public static object acos(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.cy(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.cx(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.de and a MatVal to Module1.dd.
/// </summary>
public static object acosh(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.de(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.dd(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.dm and a MatVal to Module1.dl.
/// </summary>
public static object acot(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.dm(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.dl(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.dt and a MatVal to Module1.ds.
/// </summary>
public static object acoth(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.dt(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ds(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.dz and a MatVal to Module1.dy.
/// </summary>
public static object acsc(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.dz(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.dy(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ef and a MatVal to Module1.ee.
/// </summary>
public static object acsch(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ef(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ee(mat);}
return result;
}
/// <summary>
/// Binary dispatch pattern: each of the four NumVal/MatVal combinations of a and b maps to its own
/// Module1 routine (el, en, em, eo). The right argument is examined only after the left one passes.
/// When both are wrong, only argument 1 is reported. A bad b is reported as argument 2 from
/// whichever branch found it. For example, add(NumVal, MatVal) reaches Module1.en and add(MatVal,
/// MatVal) reaches Module1.eo.
/// </summary>
public static object add(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.el(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
// For a scalar plus a matrix, the matrix is passed first and the scalar second, the same order as
// the matrix-plus-scalar call to Module1.em below.
result = Module1.en(rightMat,left);}else{
// Raised against argument 2 with the matrix wording; the members that say vector use the other
// message.
Mpl.Run.AppException.Raise("must be a scalar or a matrix",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.em(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.eo(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a matrix",2);return null;}}}else{
// Reached when a is neither a NumVal nor a MatVal; b is not inspected at all in that case.
Mpl.Run.AppException.Raise("must be a scalar or a matrix",1);return null;}}
return result;
}
/// <summary>
/// Same four-way dispatch as add, but the scalar-with-matrix case keeps the written order, passing
/// left before rightMat to Module1.fz. The other cases go to ga, fy and gd.
/// </summary>
public static object angle(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.ga(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.fz(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.fy(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.gd(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.hr and a MatVal to Module1.hq.
/// </summary>
public static object arg(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.hr(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.hq(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.hx and a MatVal to Module1.hw.
/// </summary>
public static object asec(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.hx(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.hw(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.id and a MatVal to Module1.ic.
/// </summary>
public static object asech(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.id(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ic(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ik and a MatVal to Module1.ij.
/// </summary>
public static object asin(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ik(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ij(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.iu and a MatVal to Module1.it.
/// </summary>
public static object asinh(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.iu(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.it(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ja and a MatVal to Module1.iz.
/// </summary>
public static object atan(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ja(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.iz(mat);}
return result;
}
/// <summary>
/// Four-way dispatch like angle, with operand order preserved in every case. Two scalars go to jh,
/// scalar then MatVal to jg, MatVal then scalar to jf, and two MatVals to jk.
/// </summary>
public static object atan2(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.jh(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.jg(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.jf(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.jk(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.kw and a MatVal to Module1.kv.
/// </summary>
public static object atanh(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.kw(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.kv(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.li and a MatVal to Module1.lc.
/// </summary>
public static object ceil(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.li(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.lc(mat);}
return result;
}
/// <summary>
/// Two-argument member set apart from ceil only by its capital letter. It picks lj, le, ld or lm
/// from the NumVal/MatVal types of a then b, and keeps the operand order.
/// </summary>
public static object Ceil(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.lj(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.le(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.ld(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.lm(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ln and a MatVal to Module1.lf.
/// </summary>
public static object ceilFuzzy(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ln(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.lf(mat);}
return result;
}
/// <summary>
/// Two-argument form, order preserved: lo for two scalars, lh for scalar then MatVal, lg for MatVal
/// then scalar, lr for two MatVals.
/// </summary>
public static object CeilFuzzy(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.lo(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.lh(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.lg(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.lr(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.oy and a MatVal to Module1.ox.
/// </summary>
public static object cnorm(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.oy(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ox(mat);}
return result;
}
/// <summary>
/// Unlike most unary members, rejects a non-numeric argument with the matrix wording. A scalar goes
/// to Module1.pd and a MatVal to Module1.pe.
/// </summary>
public static object conjugate(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.pd(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a matrix",1);return null;}
result = Module1.pe(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.pk and a MatVal to Module1.pj.
/// </summary>
public static object cos(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.pk(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.pj(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.pr and a MatVal to Module1.pq.
/// </summary>
public static object cosh(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.pr(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.pq(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.px and a MatVal to Module1.pw.
/// </summary>
public static object cot(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.px(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.pw(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.qd and a MatVal to Module1.qc.
/// </summary>
public static object coth(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.qd(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.qc(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.qk and a MatVal to Module1.qj.
/// </summary>
public static object csc(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.qk(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.qj(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.qr and a MatVal to Module1.qq.
/// </summary>
public static object csch(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.qr(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.qq(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.qx and a MatVal to Module1.qw.
/// </summary>
public static object csign(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.qx(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.qw(mat);}
return result;
}
/// <summary>
/// Two-argument dispatch with order preserved: rg for two scalars, rf for scalar then MatVal, rd
/// for MatVal then scalar, rj for two MatVals.
/// </summary>
public static object delta(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.rg(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.rf(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.rd(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.rj(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ta and a MatVal to Module1.sy.
/// </summary>
public static object erf(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ta(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.sy(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.tb and a MatVal to Module1.sz.
/// </summary>
public static object erfc(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.tb(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.sz(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.tm and a MatVal to Module1.tl.
/// </summary>
public static object exp(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.tm(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.tl(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.tt and a MatVal to Module1.ts.
/// </summary>
public static object fact(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.tt(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ts(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.uh and a MatVal to Module1.ub.
/// </summary>
public static object floor(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.uh(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ub(mat);}
return result;
}
/// <summary>
/// Two-argument form of floor, order preserved: ui, ud, uc or ul, chosen by the types of a then b.
/// </summary>
public static object Floor(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.ui(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ud(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.uc(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ul(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.um and a MatVal to Module1.ue.
/// </summary>
public static object floorFuzzy(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.um(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ue(mat);}
return result;
}
/// <summary>
/// Two-argument form, order preserved: un, ug, uf or uq, chosen by the types of a then b.
/// </summary>
public static object FloorFuzzy(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.un(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ug(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.uf(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.uq(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.xv and a MatVal to Module1.xu.
/// </summary>
public static object heaviside(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.xv(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.xu(mat);}
return result;
}
/// <summary>
/// Uses the matrix wording for a rejected argument. A scalar goes to Module1.acj and a MatVal to
/// Module1.ack.
/// </summary>
public static object im(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.acj(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a matrix",1);return null;}
result = Module1.ack(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.yf and a MatVal to Module1.yb.
/// </summary>
public static object log0(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.yf(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.yb(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.yg and a MatVal to Module1.yc.
/// </summary>
public static object log(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.yg(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.yc(mat);}
return result;
}
/// <summary>
/// Two-argument dispatch with order preserved: yh, ye, yd or yk, chosen by the types of a then b.
/// </summary>
public static object logb(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.yh(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ye(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.yd(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.yk(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Two-argument dispatch with order preserved: aag, aaf, aae or aaj, chosen by the types of a then
/// b.
/// </summary>
public static object mod(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.aag(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.aaf(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.aae(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.aaj(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Uses the matrix wording for a rejected argument. A scalar goes to Module1.abv and a MatVal to
/// Module1.abw.
/// </summary>
public static object neg(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.abv(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a matrix",1);return null;}
result = Module1.abw(mat);}
return result;
}
/// <summary>
/// Computes the scalar case inline rather than through a Module1 wrapper; a is the radicand and b
/// the degree. A scalar pair gets its number from Module1.mcnthroot and its unit from the radicand.
/// Every case involving a MatVal first checks that each MatVal has one column. It then hands the
/// original a and b to Mcd.MatVal.vectorize with NthManaged.NthFunction.
/// </summary>
public static object nthroot(object a,object b){object result;Mcd.NumVal radicand=a as Mcd.NumVal;if ((object)radicand!= null){Mcd.MatVal degreeMat;Mcd.NumVal degree=b as Mcd.NumVal;
if ((object)degree!= null){Mcd.NumVal root;Mcd.Dim dim;Mcd.Dim rootDim;
// mcnthroot writes into the fresh root's Data through the first ref, reading the radicand and
// degree through the other two. The degree's unit is then passed to Mcd.Dim.Id, tagged with
// argument position 2, before the result's unit is derived.
root = new Mcd.NumVal();Module1.mcnthroot(ref root.Data,ref radicand.Data,ref degree.Data);dim=((Mcd.DimVal)radicand).m_dim;Mcd.Dim.Id(((Mcd.DimVal)degree).m_dim,2);
// A unitless radicand, detected by reference identity with Mcd.Dim.identity, keeps that shared
// object. Otherwise Dim.Root receives only degree.Data.rp, so a degree of 3+2i contributes 3 to
// the unit calculation.
if ((object)dim==(object)Mcd.Dim.identity){rootDim=dim;}else{rootDim=Mcd.Dim.Root(dim,degree.Data.rp);}
((Mcd.DimVal)root).m_dim=rootDim;
result = root;}else{
degreeMat = (b as Mcd.MatVal);if ((object)degreeMat!= null){
// The shape test looks only at m_cols. A 3x1 column passes, while a 1x3 row or a 3x2 matrix is
// reported as argument 2.
if (degreeMat.Data.m_cols != 1){Mpl.Run.AppException.Raise("must be vector",2);}
result = Mcd.MatVal.vectorize(NthManaged.NthFunction, new object[]{a,b});}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal radicandMat;Mcd.MatVal degreeMat;
radicandMat = (a as Mcd.MatVal);if ((object)radicandMat!= null){
if (radicandMat.Data.m_cols != 1){Mpl.Run.AppException.Raise("must be vector",1);}
// A scalar degree needs no shape check, so a plain type test is enough before vectorizing.
if (b is Mcd.NumVal){
result = Mcd.MatVal.vectorize(NthManaged.NthFunction, new object[]{a,b});}else{
degreeMat = (b as Mcd.MatVal);if ((object)degreeMat!= null){
if (degreeMat.Data.m_cols != 1){Mpl.Run.AppException.Raise("must be vector",2);}
result = Mcd.MatVal.vectorize(NthManaged.NthFunction, new object[]{a,b});}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Mirror of nthroot with the roles swapped: a is the index and b the value. The unit comes from b,
/// and the index's real part drives Dim.Root. Vector cases go to vectorize with
/// RootNManaged.RootNFunction under the same one-column rule.
/// </summary>
public static object rootn(object a,object b){object result;Mcd.NumVal index=a as Mcd.NumVal;if ((object)index!= null){Mcd.MatVal valueMat;Mcd.NumVal value=b as Mcd.NumVal;
if ((object)value!= null){Mcd.NumVal root;Mcd.Dim dim;Mcd.Dim rootDim;
// Module1.mcrootn receives the index before the value. The index's unit goes to Mcd.Dim.Id tagged
// with position 1, matching where the index sits in this signature.
root = new Mcd.NumVal();Module1.mcrootn(ref root.Data,ref index.Data,ref value.Data);dim=((Mcd.DimVal)value).m_dim;Mcd.Dim.Id(((Mcd.DimVal)index).m_dim,1);
// Same identity shortcut as nthroot; for example, index 2 with a unitless value leaves the
// identity unit object untouched.
if ((object)dim==(object)Mcd.Dim.identity){rootDim=dim;}else{rootDim=Mcd.Dim.Root(dim,index.Data.rp);}
((Mcd.DimVal)root).m_dim=rootDim;
result = root;}else{
valueMat = (b as Mcd.MatVal);if ((object)valueMat!= null){
if (valueMat.Data.m_cols != 1){Mpl.Run.AppException.Raise("must be vector",2);}
result = Mcd.MatVal.vectorize(RootNManaged.RootNFunction, new object[]{a,b});}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal indexMat;Mcd.MatVal valueMat;
indexMat = (a as Mcd.MatVal);if ((object)indexMat!= null){
if (indexMat.Data.m_cols != 1){Mpl.Run.AppException.Raise("must be vector",1);}
// Here b is the value, so a one-column MatVal index with a scalar value goes straight to
// vectorize.
if (b is Mcd.NumVal){
result = Mcd.MatVal.vectorize(RootNManaged.RootNFunction, new object[]{a,b});}else{
valueMat = (b as Mcd.MatVal);if ((object)valueMat!= null){
if (valueMat.Data.m_cols != 1){Mpl.Run.AppException.Raise("must be vector",2);}
result = Mcd.MatVal.vectorize(RootNManaged.RootNFunction, new object[]{a,b});}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Uses the matrix wording for a rejected argument. A scalar goes to Module1.ach and a MatVal to
/// Module1.aci.
/// </summary>
public static object re(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ach(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a matrix",1);return null;}
result = Module1.aci(mat);}
return result;
}
/// <summary>
/// Two-argument dispatch with order preserved: acv, acs, acr or acy, chosen by the types of a then
/// b.
/// </summary>
public static object round(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.acv(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.acs(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.acr(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.acy(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Capitalized counterpart of round, order preserved: acz, acu, act or adc, chosen by the types of
/// a then b.
/// </summary>
public static object Round(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.acz(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.acu(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.act(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.adc(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.aga and a MatVal to Module1.afz.
/// </summary>
public static object sec(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.aga(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.afz(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.agg and a MatVal to Module1.agf.
/// </summary>
public static object sech(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.agg(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.agf(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.agm and a MatVal to Module1.agl.
/// </summary>
public static object sign(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.agm(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.agl(mat);}
return result;
}
/// <summary>
/// Two-argument dispatch with order preserved: agt, ags, agr or agw, chosen by the types of a then
/// b.
/// </summary>
public static object signum(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.agt(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ags(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.agr(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.agw(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.aik and a MatVal to Module1.aij.
/// </summary>
public static object sin(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.aik(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.aij(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.air and a MatVal to Module1.aiq.
/// </summary>
public static object sinc(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.air(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.aiq(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.aix and a MatVal to Module1.aiw.
/// </summary>
public static object sinh(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.aix(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.aiw(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ajj and a MatVal to Module1.aji.
/// </summary>
public static object sqrt(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ajj(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.aji(mat);}
return result;
}
/// <summary>
/// Four-way dispatch like add, with the same operand handling. For a scalar minus a MatVal,
/// Module1.ajs is called with the MatVal first and the scalar second. Which operand is subtracted
/// from which is therefore settled inside ajs, not by the argument order here.
/// </summary>
public static object sub(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.ajq(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ajs(rightMat,left);}else{
Mpl.Run.AppException.Raise("must be a scalar or a matrix",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.ajr(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.ajt(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a matrix",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a matrix",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.ald and a MatVal to Module1.alc.
/// </summary>
public static object tan(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ald(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.alc(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.alj and a MatVal to Module1.ali.
/// </summary>
public static object tanh(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.alj(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ali(mat);}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.alx and a MatVal to Module1.alr.
/// </summary>
public static object trunc(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.alx(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.alr(mat);}
return result;
}
/// <summary>
/// Two-argument form of trunc, order preserved: aly, alt, als or amb, chosen by the types of a then
/// b.
/// </summary>
public static object Trunc(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.aly(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.alt(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.als(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.amb(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Same unary pattern: a scalar goes to Module1.amc and a MatVal to Module1.alu.
/// </summary>
public static object truncFuzzy(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.amc(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.alu(mat);}
return result;
}
/// <summary>
/// Two-argument form, order preserved: amd, alw, alv or amg, chosen by the types of a then b.
/// </summary>
public static object TruncFuzzy(object a,object b){object result;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null){Mcd.MatVal rightMat;Mcd.NumVal right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.amd(left,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.alw(left,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{Mcd.MatVal leftMat;Mcd.NumVal right;Mcd.MatVal rightMat;
leftMat = (a as Mcd.MatVal);if ((object)leftMat!= null){right=b as Mcd.NumVal;
if ((object)right!= null){
result = Module1.alv(leftMat,right);}else{
rightMat = (b as Mcd.MatVal);if ((object)rightMat!= null){
result = Module1.amg(leftMat,rightMat);}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",2);return null;}}}else{
Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}}
return result;
}
/// <summary>
/// Dispatched like the math members: a scalar goes to Module1.ajd and a MatVal to Module1.ajc.
/// </summary>
public static object sleep(object a){Mcd.MatVal mat;object result;Mcd.NumVal num=a as Mcd.NumVal;if ((object)num!= null){
result = Module1.ajd(num);}else{
mat = (a as Mcd.MatVal);if ((object)mat==null){Mpl.Run.AppException.Raise("must be a scalar or a vector",1);return null;}
result = Module1.ajc(mat);}
return result;
}
/// <summary>
/// Compares two real scalars. Both must be NumVal with a zero imaginary part, otherwise the first
/// failing argument is reported as 'must be real'; a MatVal fails this too. The result is boxed
/// true when a's real part is strictly greater, and null rather than false otherwise. For example,
/// gthan(3, 2) gives true, while gthan(2, 2) and gthan(1, 2) give null.
/// </summary>
public static object gthan(object a,object b){Mcd.NumVal right;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null && left.Data.ip == 0d){
right = b as Mcd.NumVal;
if ((object)right!= null && right.Data.ip == 0d){object result;
if ((left.Data.rp>right.Data.rp)){
result=true;}else{
result=null;}
return result;}
// Reached when a passed but b is not a real NumVal.
Mpl.Run.AppException.Raise("must be real",2);return null;}
// Reached when a itself is not a real NumVal; b is never examined.
Mpl.Run.AppException.Raise("must be real",1);
return null;
}
/// <summary>
/// Mirror of gthan using strict less-than: lthan(1, 2) gives true and lthan(2, 2) gives null. The
/// imaginary part must be exactly 0.0, so any nonzero value, however tiny, fails the real check.
/// </summary>
public static object lthan(object a,object b){Mcd.NumVal right;Mcd.NumVal left=a as Mcd.NumVal;if ((object)left!= null && left.Data.ip == 0d){
right = b as Mcd.NumVal;
if ((object)right!= null && right.Data.ip == 0d){object result;
if ((left.Data.rp<right.Data.rp)){
result=true;}else{
result=null;}
return result;}
Mpl.Run.AppException.Raise("must be real",2);return null;}
Mpl.Run.AppException.Raise("must be real",1);
return null;
}
/// <summary>
/// Turns text into a single NumVal. Module1.ajo supplies the string for argument 1 with the message
/// 'must be string', surrounding whitespace is trimmed, and the invariant-culture try_parse_complex
/// fills result.
/// </summary>
public static object str2num(object a){string text;Mcd.NumVal result=null;
text = (Module1.ajo(a,1,"must be string")).Trim();
// The provider is fixed to InvariantCulture rather than the current culture; for example, ' 2 ' is
// trimmed to '2' before parsing.
if (!Core.try_parse_complex(((System.IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture)),text,ref result)){
// If Raise returns, result keeps whatever the failed parse left in it, starting from null.
Mpl.Run.AppException.Raise("invalid argument",1);}
return result;
}
/// <summary>
/// Converts each character of the untrimmed string to its UTF-16 code as a double inside a MatVal.
/// An empty string yields the shared Mcd.NumVal.Zero scalar instead of an empty matrix.
/// </summary>
public static object str2vec(object a){string text;uint length;
text = Module1.ajo(a,1,"must be string");
// The length is held as uint and cast back to int to size the array; a string length is never
// negative, so the round trip keeps the value.
length = (uint)text.Length;
if (length == 0){
return Mcd.NumVal.Zero;}else{
char[] chars = text.ToCharArray();double[] values=new double[(int)length];
// Array.CopyTo widens each char to double element by element, so 'AB' becomes {65.0, 66.0}. Both
// arrays have the same length, so the copy fits exactly.
chars.CopyTo((System.Array)values,0);
return new Mcd.MatVal(values);}
}
/// <summary>
/// Returns Module1._isnan's integer result for x unchanged.
/// </summary>
public static int isnan( double x ){return Module1._isnan(x);
}
/// <summary>
/// Forwards to the IFormatProvider overload with InvariantCulture. b is a raw pointer that receives
/// the parsed number, so callers need an unsafe context or a pinned address. MarshalAs U1 makes the
/// bool cross to native code as a single byte.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
public static unsafe bool try_parse_number(string a,double* b ){return Core.try_parse_number(((System.IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture)),a,b);
}
/// <summary>
/// Same invariant-culture forwarding for complex text. b is passed by ref and is what str2num
/// returns after parsing. The return is marshaled as one byte, like try_parse_number.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
public static bool try_parse_complex(string a,ref Mcd.NumVal b ){return Core.try_parse_complex(((System.IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture)),a,ref b);
}
}}
