/*
 * Converts values between symbolic expression trees and numbers, and runs symbolic evaluation
 * through a MuPad or Axiom evaluator. symeval first simplifies a tree with pse, which resolves
 * subscripts, row and column picks, sizes and elementwise applications over literal matrices. It
 * then passes each scalar result through a closure that emits text for the chosen evaluator and
 * wraps the reply, and svectorize applies that closure inside matrices. maybe_to_numeric and its
 * wrappers turn literals, ranges and negations into numbers, and can fall back to a MuPad
 * evaluation. The update helpers size a matrix with sym_zero_ as filler before writing to it, and
 * raw SRaw text is reparsed before use.
 */
using System;
using Mpl.Run;
using MplPrelude;
using McdRun;

namespace EfiSymbolics {

public class values
{
  /// <summary>
  /// Raw delegate that sym_vec binds to a two-slot array holding the cell function and the operand
  /// list; it then takes a row and a column index.
  /// </summary>
  public static Delegate vec_elem_at_rule;
  /// <summary>
  /// Curried svectorize, so svectorize can partially apply itself to one function and recurse into
  /// matrix contents.
  /// </summary>
  public static Object svectorize1;
  /// <summary>
  /// Applied only to a format singleton in symeval, which leaves a one-argument emitter for that
  /// format.
  /// </summary>
  public static Object emitExpression2;
  public static Object make_raw_in_fn;
  public static Delegate mupad_eval_rule;
  public static Delegate axiom_eval_rule;
  public static Object symeval7;
  public static Object pse8;
  /// <summary>
  /// Partially applied to an evaluator and mapped over operand lists in pse; Update also builds
  /// symeval_axiom and symeval_mupad from it.
  /// </summary>
  public static Object psymeval9;
  public static Object make_app_fn;
  public static Delegate apply1_rule;
  public static Delegate apply2_rule;
  public static Object symeval_axiom;
  public static Object symeval_mupad;
  public static Object mask_entry_fn;
  public static Object default_matrix;
  /// <summary>
  /// Filler cell for every matrix that sym_realloc and the update helpers resize.
  /// </summary>
  public static Object sym_zero_;
  public static Object to_symbolic15;
  public static Object sym;
  public static Object default_symbolic_evaluator;
  public static Object sym_op_range216;
  public static Object sym_op_range2_i;
  public static Object make_imag_number_fn;
  public static Object make_sym_imag;
  public static Object make_sym_real;
  public static Object sym_mc__25_;
  /// <summary>
  /// Wraps T_UNDEFINED, the token on which symbolic_to_bool raises "must be scalar".
  /// </summary>
  public static Object sym_no_value_;
  public static Object sym_keyword_fully;

  /// <summary>
  /// The function fields are built first and Update runs last. Update calls through psymeval9 and
  /// reads to_symbolic15, sym_op_range216 and make_imag_number_fn, so running it earlier would cast
  /// null fields to Function.
  /// </summary>
  static values()
  {
    vec_elem_at_rule = new F<Object, Object[], int, int>(vec_elem_at);
    svectorize1 = DelegateFunction.make(new F<Object, Object, Object>(svectorize), 2);
    emitExpression2 = DelegateFunction.make(new F<Object, Object, Object>(EfiSymbolicsEmitter.values.emitExpression), 2);
    make_raw_in_fn = DelegateFunction.make(new F<Object, Object, Object>(make_raw_in), 2);
    mupad_eval_rule = new F<Object, Object[], Object>(mupad_eval_at);
    axiom_eval_rule = new F<Object, Object[], Object>(axiom_eval_at);
    symeval7 = DelegateFunction.make(new F<Object, Object, Object>(symeval), 2);
    pse8 = DelegateFunction.make(new F<Object, Object, Object>(pse), 2);
    psymeval9 = DelegateFunction.make(new F<Object, Object, Object>(psymeval), 2);
    make_app_fn = DelegateFunction.make(new F<Object, Object, Object>(make_app), 2);
    apply1_rule = new F<Object, Object, Object>(apply1);
    apply2_rule = new F<Object, Object, Object>(apply2);
    mask_entry_fn = DelegateFunction.make(new F<Object, Object>(mask_entry), 1);
    to_symbolic15 = DelegateFunction.make(new F<Object, Object>(to_symbolic), 1);
    sym_op_range216 = DelegateFunction.make(new F<Object, Object, Object>(sym_op_range2), 2);
    make_imag_number_fn = DelegateFunction.make(new F<Object, Object>(make_imag_number), 1);
    Update();
  }

  /// <summary>
  /// Derives the remaining fields from the function objects and library singletons. Each call
  /// allocates fresh sym_zero_ and sym_no_value_ literal objects and parses the numeric text for
  /// sym_mc__25_ again.
  /// </summary>
  public static void Update()
  {
    symeval_axiom = ((Function)psymeval9)
            .Call_1<Object, Object>(DorroNia.Axiom.singleton);
    symeval_mupad = ((Function)psymeval9)
            .Call_1<Object, Object>(DorroNia.MuPad.singleton);
    default_matrix = McdRun.values.__n824e9f58c5d7bc64a620ac4c;
    sym_zero_ = new SolteBex.Literal(new DorroNia.ITok(0));
    sym = to_symbolic15;
    default_symbolic_evaluator = DorroNia.MuPad.singleton;
    sym_op_range2_i = sym_op_range216;
    make_sym_imag = make_imag_number_fn;
    make_sym_real = SolteBex.values.parseMathcadNumber;
    sym_mc__25_ = ((Function)(Object)SolteBex.values.parseMathcadNumber)
            .Call_1<Object, Object>("0.01");
    sym_no_value_ = new SolteBex.Literal(DorroNia.T_UNDEFINED.singleton);
    sym_keyword_fully = make_sym("keyword_fully");
  }

  /// <summary>
  /// Builds an n1-by-n2 symbolic matrix and fills each cell with a3 called as (row, column). a1 and
  /// a2 must be boxed ints, or the unboxing casts throw. The array layout [matrix, cell function,
  /// column count, row count] is the one fill_cells reads by index.
  /// </summary>
  public static Object fillmat(Object a1, Object a2, 
                                    Object a3)
  {
    int n1 = ((int)(a1));

    int n2 = ((int)(a2));

    Object v4 = Elveno.Symbolics._sym_new_matrix(n1, n2);

    Object[] args5 = new Object[4];
    args5[0] = v4;
    args5[1] = a3;
    args5[2] = n2;
    args5[3] = n1;

    fill_cells(args5, 0, 0);
    return v4;
  }

  /// <summary>
  /// Walks the cells in row-major order through recursion: a2 is the row and a3 the column. When
  /// the column reaches the count in slot 2, the walk moves to the next row at column 0, and it
  /// stops when the row reaches slot 3. For a 2-by-3 fill, the cells run (0,0),(0,1),(0,2),(1,0)
  /// and on, in 9 nested calls. The return value is always null.
  /// </summary>
  public static Object fill_cells(Object[] a1, int a2, int a3)
  {
    if (a2 == (int)a1[3]) {
    return null;
    }

    if (a3 == (int)a1[2]) {
    return fill_cells(a1, a2 + 1, 0);
    }

    Object v9 = ((Function)a1[1])
           .Call_2<Object, int, int>(a2, a3);

    ((Mcd.MatVal) a1[0]).mcd_upd_2(a2, a3, v9);

    return fill_cells(a1, a2, a3 + 1);
  }

  /// <summary>
  /// Builds a new operand list in which each SMat operand is replaced by its element at (a2, a3)
  /// and every other operand is kept unchanged, so scalars broadcast. An empty list gives null. The
  /// indices are cast to uint for mcd_get_2.
  /// </summary>
  public static Object velem(Object a1, int a2, 
                                  int a3)
  {
    if (a1 == null) {
    return null;
    }

    Cons _53 = (Cons) a1;
    if (_53.Field1 is SolteBex.SMat) {
    SolteBex.SMat _54 = (SolteBex.SMat) _53.Field1;

    Object v21 = McdRun.values.as_matrix(_54.Field1);

    Object v19 = ((Mcd.MatVal)(Object) v21).mcd_get_2((uint)a2, (uint)a3);

    return new Cons(v19, velem(_53.Field2, a2, a3));
    } else {
    return new Cons(_53.Field1, velem(_53.Field2, a2, a3));
    }
  }

  /// <summary>
  /// Returns {rows, cols} for a matrix and {1, 1} for any other value, so a scalar and a real
  /// 1-by-1 matrix look the same to vsize.
  /// </summary>
  public static Object vsize1(Object a1)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _55 = (SolteBex.SMat) a1;

    Object v24 = McdRun.values.rows(McdRun.values.as_matrix(_55.Field1));

    Object v26 = McdRun.values.cols(McdRun.values.as_matrix(_55.Field1));

    return new Object[]{v24, v26};
    } else {
    return new Object[]{1, 1};
    }
  }

  /// <summary>
  /// Folds over the operand list, with a2 as the running {rows, cols} size. A 1-by-1 running size
  /// takes the next operand's size, and a 1-by-1 operand leaves the running size unchanged.
  /// Otherwise the helper must return non-null for both dimensions, or the call raises. Example:
  /// [scalar, 2x3, 2x3] starting from {1,1} gives {1,1}, then {2,3}, then {2,3} after the check
  /// passes. The sizes must be boxed ints.
  /// </summary>
  public static Object vsize(Object a1, Object a2)
  {
    Object[] _56 = (Object[]) a2;

    if (a1 == null) {
    // Returns a fresh array, so callers never share the running-size array.
    return new Object[]{_56[0], _56[1]};
    }

    Cons _57 = (Cons) a1;

    if ((int)_56[0] == 1 && (int)_56[1] == 1) {
    return vsize(_57.Field2, vsize1(_57.Field1));
    }

    Object[] v38 = (Object[]) vsize1(_57.Field1);

    if ((int)v38[0] == 1 && (int)v38[1] == 1) {
    return vsize(_57.Field2, new Object[]{_56[0], _56[1]});
    }

    if (MplPrelude.values.__nf16474a9900a44186e87098f(_56[0], v38[0]) != null &&
        MplPrelude.values.__nf16474a9900a44186e87098f(_56[1], v38[1]) != null) {
    return vsize(_57.Field2, new Object[]{_56[0], _56[1]});
    }

    return AppException.Raise("unequal vector dimensions");
  }

  /// <summary>
  /// a1 receives an operand list. When the combined size is 1-by-1, a1 is called once on the (0,0)
  /// pick of each operand. Otherwise each cell of a new matrix of the combined size is a1 applied
  /// to that cell's pick. Example: for [2x1 matrix M, scalar s], the result is a 2x1 matrix holding
  /// a1([M00, s]) and a1([M10, s]).
  /// </summary>
  public static Object sym_vec(Object a1, Object a2)
  {
    Object[] v66 = (Object[]) vsize(a2, new Object[]{1, 1});

    if ((int)v66[0] == 1 && (int)v66[1] == 1) {
    return ((Function)a1).Call_1<Object, Object>(velem(a2, 0, 0));
    }

    Object[] args64 = new Object[2];
    args64[0] = a1;
    args64[1] = a2;

    return new SolteBex.SMat(fillmat(v66[0], v66[1], Function.closure<Object[]>(vec_elem_at_rule, args64, 3)));
  }

  /// <summary>
  /// Runs as the cell function from fillmat. a1 is the [function, operands] pair set up in sym_vec,
  /// and (a2, a3) is the cell's row and column.
  /// </summary>
  public static Object vec_elem_at(Object[] a1, int a2, int a3)
  {
    Object v77 = a1[0];

    return ((Function)v77)
           .Call_1<Object, Object>(velem(a1[1], a2, a3));
  }

  /// <summary>
  /// For a matrix, sends the contents through smap_1 with svectorize partially applied to a1, so an
  /// element that is itself an SMat is vectorized again rather than handed to a1. Any other value
  /// goes straight to a1.
  /// </summary>
  public static Object svectorize(Object a1, Object a2)
  {
    if (a2 is SolteBex.SMat) {
    SolteBex.SMat _59 = (SolteBex.SMat) a2;

    Object v83 = SolteBex.values.smap_1(((Function)svectorize1).Call_1<Object, Object>(a1), _59.Field1);

    return new SolteBex.SMat(v83);
    } else {
    return ((Function)a1)
           .Call_1<Object, Object>(a2);
    }
  }

  /// <summary>
  /// Unlike to_numeric, can fall back to a MuPad evaluation before raising "must be scalar".
  /// </summary>
  public static Object to_numeric_e(Object a1)
  {
    return to_numeric_e_or_error(a1, "must be scalar");
  }

  /// <summary>
  /// Returns Just(number) or null. Raw text is reparsed and tried again. SNPair gives its stored
  /// second field without looking at the symbolic part. Integer, big-integer and float literals,
  /// the imaginary unit (0+1i), true (1) and false (0) convert. A two- or three-argument range
  /// becomes a range value, and a one-argument negation is negated. Every other shape gives null.
  /// </summary>
  public static Object maybe_to_numeric(Object a1)
  {
    if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _61 = (SolteBex.SRaw) a1;

    return maybe_to_numeric(SolteBex.values.parseString(_61.Field1, _61.Field2));
    } else if (a1 is SolteBex.SNPair) {
    SolteBex.SNPair _62 = (SolteBex.SNPair) a1;

    return new Just(_62.Field2);
    } else if (a1 is SolteBex.Literal) {
    SolteBex.Literal _63 = (SolteBex.Literal) a1;
    Object tok = _63.Field1;

    if (tok is DorroNia.ITok) {
    DorroNia.ITok _64 = (DorroNia.ITok) tok;

    return new Just(McdRun.values.iv(_64.Field1));
    } else if (tok is DorroNia.BigITok) {
    DorroNia.BigITok _65 = (DorroNia.BigITok) tok;

    // Big integers and floats hold their digits as text, and Elveno.Core.parse_number parses that
    // text.
    return new Just(Mcd.NumVal.RealDv(Elveno.Core.parse_number((string)(Object)_65.Field1)));
    } else if (tok is DorroNia.Float) {
    DorroNia.Float _66 = (DorroNia.Float) tok;

    return new Just(Mcd.NumVal.RealDv(Elveno.Core.parse_number((string)(Object)_66.Field1)));
    } else if (tok is DorroNia.TImagUnit) {
    return new Just(new Mcd.NumVal(0d, 1d));
    } else if (tok is DorroNia.T_TRUE) {
    return new Just(Mcd.NumVal.One);
    } else if (tok is DorroNia.T_FALSE) {
    return new Just(Mcd.NumVal.Zero);
    }
    // Any other literal token, such as an identifier or string, has no numeric form.
    return null;
    } else if (a1 is SolteBex.App) {
    SolteBex.App _67 = (SolteBex.App) a1;

    if (_67.Field1 is SolteBex.Literal) {
    Object op = ((SolteBex.Literal) _67.Field1).Field1;

    if (op is DorroNia.T_RANGE2) {
    Cons _70 = (Cons) _67.Field2;
    if (_70 != null) {
    Cons _71 = (Cons) _70.Field2;
    if (_71 != null && _71.Field2 == null) {
    // The endpoints use to_numeric_e, so a non-numeric endpoint raises instead of giving null, and
    // an endpoint may be sent to MuPad. The results are cast to DimVal for mkRange2.
    Object v102 = to_numeric_e(_70.Field1);

    Object v105 = to_numeric_e(_71.Field1);

    return new Just(Mcd.RngVal.mkRange2((Mcd.DimVal)v102, (Mcd.DimVal)v105));
    }
    }
    } else if (op is DorroNia.T_RANGE3) {
    Cons _73 = (Cons) _67.Field2;
    if (_73 != null) {
    Cons _74 = (Cons) _73.Field2;
    if (_74 != null) {
    Cons _75 = (Cons) _74.Field2;
    if (_75 != null && _75.Field2 == null) {
    Object v110 = to_numeric_e(_73.Field1);

    Object v113 = to_numeric_e(_74.Field1);

    Object v116 = to_numeric_e(_75.Field1);

    return new Just(Mcd.RngVal.mkRange3((Mcd.DimVal)v110, (Mcd.DimVal)v113, (Mcd.DimVal)v116));
    }
    }
    }
    } else if (op is DorroNia.T_NEG) {
    Cons _77 = (Cons) _67.Field2;
    if (_77 != null && _77.Field2 == null) {
    Object v121 = maybe_to_numeric(_77.Field1);

    // Unlike the other shapes, a negation whose operand does not convert throws a pattern match
    // exception instead of returning null.
    if (v121 != null) {
    return new Just(Elveno.Core.neg(((Just) v121).Field1));
    } else {
      throw new AppException("pattern match exception");
    }
    }
    }
    }
    // An App whose argument count does not match its operator, or whose head is not a literal,
    // falls through to null.
    return null;
    }

    return null;
  }

  /// <summary>
  /// a1 selects the evaluator. NLam values come back untouched. SNPair keeps its numeric half and
  /// evaluates only its symbolic half. Range nodes stay ranges, with each argument evaluated on its
  /// own. Every other tree is simplified by pse, and its scalars are then sent to the evaluator
  /// closure.
  /// </summary>
  public static Object symeval(Object a1, Object a2)
  {
    if (a2 is SolteBex.NLam) {
    return a2;
    } else if (a2 is SolteBex.SNPair) {
    SolteBex.SNPair _79 = (SolteBex.SNPair) a2;

    return new SolteBex.SNPair(symeval(a1, _79.Field1), _79.Field2);
    } else if (a2 is SolteBex.App) {
    SolteBex.App _80 = (SolteBex.App) a2;

    if (_80.Field1 is SolteBex.Literal) {
    Object op = ((SolteBex.Literal) _80.Field1).Field1;

    if (op is DorroNia.T_RANGE) {
    SolteBex.Literal v176 = new SolteBex.Literal(DorroNia.T_RANGE.singleton);

    return new SolteBex.App(v176, MplPrelude.values.map(((Function)symeval7).Call_1<Object, Object>(a1), _80.Field2));
    } else if (op is DorroNia.T_RANGE2) {
    SolteBex.Literal v181 = new SolteBex.Literal(DorroNia.T_RANGE2.singleton);

    return new SolteBex.App(v181, MplPrelude.values.map(((Function)symeval7).Call_1<Object, Object>(a1), _80.Field2));
    } else if (op is DorroNia.T_RANGE3) {
    SolteBex.Literal v186 = new SolteBex.Literal(DorroNia.T_RANGE3.singleton);

    return new SolteBex.App(v186, MplPrelude.values.map(((Function)symeval7).Call_1<Object, Object>(a1), _80.Field2));
    }
    }
    }

    // Axiom closure data: slot 0 is an output1d head that axiom_eval_at wraps around each
    // expression, and slot 1 is the Axiom emitter.
    Object v130 = new SolteBex.Literal(new DorroNia.Id("output1d"));

    Object v133 = ((Function)emitExpression2).Call_1<Object, Object>(DorroNia.Axiom.singleton);

    Object[] v129 = new Object[]{v130, v133};

    Object v135 = ((Function)emitExpression2).Call_1<Object, Object>(DorroNia.MuPad.singleton);

    // MuPad closure data: slot 0 turns the reply text into SRaw tagged with MuPad, and slot 1 is
    // the MuPad emitter. Both closures keep the emitter at index 1.
    Object v138 = ((Function)make_raw_in_fn).Call_1<Object, Object>(DorroNia.MuPad.singleton);

    Object[] v134 = new Object[]{v138, v135};

    // The closure is chosen before pse runs, so an unknown evaluator raises before any
    // simplification happens.
    Object v142;
    if (a1 is DorroNia.MuPad) {
    v142 = Function.closure<Object[]>(mupad_eval_rule, v134, 2);
    } else if (a1 is DorroNia.Axiom) {
    v142 = Function.closure<Object[]>(axiom_eval_rule, v129, 2);
    } else {
    v142 = AppException.Raise("no symbolic evaluator for format");
    }

    return svectorize(v142, pse(a1, a2));
  }

  /// <summary>
  /// Simplifies a tree before it reaches the evaluator. For the SVec forms, each operand goes
  /// through psymeval, and the head is then applied per cell through sym_vec. An NLam head is
  /// called directly, another head becomes App(head, operands), and SVec1 or SVec2 heads are bound
  /// to apply1 or apply2. Subscript, row, column, rows and cols nodes resolve only when their first
  /// operand is a literal SMat. Other trees that SolteBex.values.maps accepts are rebuilt with pse
  /// applied inside.
  /// </summary>
  public static Object pse(Object a1, Object a2)
  {
    if (a2 is SolteBex.SVec) {
    SolteBex.SVec _100 = (SolteBex.SVec) a2;

    if (_100.Field1 is SolteBex.NLam) {
    SolteBex.NLam _102 = (SolteBex.NLam) _100.Field1;

    return sym_vec(_102.Field1, MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), _100.Field2));
    } else {
    return sym_vec(((Function)make_app_fn).Call_1<Object, Object>(_100.Field1), MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), _100.Field2));
    }
    } else if (a2 is SolteBex.SVec1) {
    SolteBex.SVec1 _103 = (SolteBex.SVec1) a2;

    Object v204 = Function.closure<Object>(apply1_rule, _103.Field1, 2);

    return sym_vec(v204, MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), _103.Field2));
    } else if (a2 is SolteBex.SVec2) {
    SolteBex.SVec2 _104 = (SolteBex.SVec2) a2;

    Object v210 = Function.closure<Object>(apply2_rule, _104.Field1, 2);

    return sym_vec(v210, MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), _104.Field2));
    } else if (a2 is SolteBex.App) {
    SolteBex.App _105 = (SolteBex.App) a2;

    if (_105.Field1 is SolteBex.Literal) {
    Object op = ((SolteBex.Literal) _105.Field1).Field1;
    // This Cons cast runs for every literal head, so Field2 of a literal-headed App must be a Cons
    // list or null.
    Cons _108 = (Cons) _105.Field2;

    if (op is DorroNia.T_SUB1) {
    if (_108 != null && _108.Field1 is SolteBex.SMat) {
    SolteBex.SMat _110 = (SolteBex.SMat) _108.Field1;
    Cons _111 = (Cons) _108.Field2;
    Cons _112 = _111 != null ? (Cons) _111.Field2 : null;

    if (_112 != null && _112.Field2 == null) {
    // The operand shape is [matrix, index, offset]. Both the index and the offset go through
    // psymeval, and get_subs then adjusts the index by the offset through Elveno.Core.sub.
    Cons v217 = (Cons) MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), new Cons(_111.Field1, new Cons(_112.Field1, null)));
    Cons v218 = v217 != null ? (Cons) v217.Field2 : null;
    if (v218 == null || v218.Field2 != null) {
      throw new AppException("pattern match exception");
    }

    Object v220 = get_subs(v218.Field1, new Cons(v217.Field1, null));
    Cons v221 = v220 != null ? (Cons) ((Just) v220).Field1 : null;

    if (v221 != null && v221.Field2 == null) {
    return McdRun.values.get___n6b86b273ff34fce19d6b804e(_110.Field1, v221.Field1);
    }
    // When the index or offset does not reduce to a number, the original node a2 is returned, not
    // the evaluated operands.
    return a2;
    }
    }
    } else if (op is DorroNia.T_SUB2) {
    if (_108 != null && _108.Field1 is SolteBex.SMat) {
    SolteBex.SMat _113 = (SolteBex.SMat) _108.Field1;
    Cons _114 = (Cons) _108.Field2;
    Cons _115 = _114 != null ? (Cons) _114.Field2 : null;
    Cons _116 = _115 != null ? (Cons) _115.Field2 : null;

    if (_116 != null && _116.Field2 == null) {
    // Same as the one-index subscript, with the operand shape [matrix, row, column, offset]; both
    // indices are adjusted by the same offset.
    Cons v269 = (Cons) MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), new Cons(_114.Field1, new Cons(_115.Field1, new Cons(_116.Field1, null))));
    Cons v270 = v269 != null ? (Cons) v269.Field2 : null;
    Cons v271 = v270 != null ? (Cons) v270.Field2 : null;
    if (v271 == null || v271.Field2 != null) {
      throw new AppException("pattern match exception");
    }

    Object v272 = get_subs(v271.Field1, new Cons(v269.Field1, new Cons(v270.Field1, null)));
    Cons v273 = v272 != null ? (Cons) ((Just) v272).Field1 : null;
    Cons v274 = v273 != null ? (Cons) v273.Field2 : null;

    if (v274 != null && v274.Field2 == null) {
    return McdRun.values.get___nd4735e3a265e16eee03f5971(_113.Field1, v273.Field1, v274.Field1);
    }
    return a2;
    }
    }
    } else if (op is DorroNia.T_MATCOL || op is DorroNia.T_MATROW) {
    if (_108 != null && _108.Field1 is SolteBex.SMat) {
    SolteBex.SMat _127 = (SolteBex.SMat) _108.Field1;
    Cons _128 = (Cons) _108.Field2;
    Cons _129 = _128 != null ? (Cons) _128.Field2 : null;

    if (_129 != null && _129.Field2 == null) {
    Cons v420 = (Cons) MplPrelude.values.map(((Function)psymeval9).Call_1<Object, Object>(a1), new Cons(_128.Field1, new Cons(_129.Field1, null)));
    Cons v421 = v420 != null ? (Cons) v420.Field2 : null;
    if (v421 == null || v421.Field2 != null) {
      throw new AppException("pattern match exception");
    }

    Object v422 = get_subs(v421.Field1, new Cons(v420.Field1, null));
    Cons v423 = v422 != null ? (Cons) ((Just) v422).Field1 : null;

    if (v423 != null && v423.Field2 == null) {
    // The adjusted index must be a dimensionless DimVal. The result wraps one row or one column of
    // the literal matrix as a new SMat.
    int n424 = ((Mcd.DimVal)(Object) v423.Field1).asDimlessInt();

    if (op is DorroNia.T_MATCOL) {
    return new SolteBex.SMat(Mcd.MatVal.mcd_column(_127.Field1, n424));
    } else {
    return new SolteBex.SMat(Mcd.MatVal.mcd_row(_127.Field1, n424));
    }
    }
    return a2;
    }
    }
    } else if (op is DorroNia.T_ROWS) {
    if (_108 != null && _108.Field1 is SolteBex.SMat && _108.Field2 == null) {
    SolteBex.SMat _130 = (SolteBex.SMat) _108.Field1;

    // Rows and cols of a literal matrix become integer literals directly, with no call to the
    // evaluator.
    return new SolteBex.Literal(new DorroNia.ITok(McdRun.values.rows(McdRun.values.as_matrix(_130.Field1))));
    }
    } else if (op is DorroNia.T_COLS) {
    if (_108 != null && _108.Field1 is SolteBex.SMat && _108.Field2 == null) {
    SolteBex.SMat _131 = (SolteBex.SMat) _108.Field1;

    return new SolteBex.Literal(new DorroNia.ITok(McdRun.values.cols(McdRun.values.as_matrix(_131.Field1))));
    }
    } else if (op is DorroNia.T_APPLY) {
    if (_108 != null) {
    // T_APPLY carries its head as the first argument; the node is rebuilt as a plain App and
    // simplified again.
    return pse(a1, new SolteBex.App(_108.Field1, _108.Field2));
    }
    }
    }
    }

    if (SolteBex.values.maps(a2) != null) {
    return SolteBex.values.mapExpr(((Function)pse8).Call_1<Object, Object>(a1), a2);
    }
    return a2;
  }

  /// <summary>
  /// Tries a direct conversion first; only when that gives null is the value evaluated by MuPad and
  /// the conversion tried again. A matrix or non-numeric reply gives null, and symeval itself may
  /// raise.
  /// </summary>
  public static Object maybe_to_numeric_with_eval(Object a1)
  {
    Object v11 = maybe_to_numeric(a1);

    if (v11 == null) {
    Object v23 = symeval(DorroNia.MuPad.singleton, a1);

    Object v24 = maybe_to_numeric(v23);

    if (v24 == null) {
    return null;
    }

    return new Just(((Just) v24).Field1);
    } else {
    return new Just(((Just) v11).Field1);
    }
  }

  /// <summary>
  /// a2 is the error message and must be a string.
  /// </summary>
  public static Object to_numeric_e_or_error(Object a1, Object a2)
  {
    Object v28 = maybe_to_numeric_with_eval(a1);

    if (v28 == null) {
      return AppException.Raise((string) a2);
    }

    return ((Just) v28).Field1;
  }

  /// <summary>
  /// Evaluates, then turns a raw SRaw reply back into a tree, so pse's matrix and index checks see
  /// structured operands.
  /// </summary>
  public static Object psymeval(Object a1, Object a2)
  {
    Object v31 = symeval(a1, a2);

    if (v31 is SolteBex.SRaw) {
    SolteBex.SRaw _139 = (SolteBex.SRaw) v31;

    return SolteBex.values.parseString(_139.Field1, _139.Field2);
    } else {
    return v31;
    }
  }

  /// <summary>
  /// a1 is the offset and a2 the index list. A non-numeric offset gives null before any index is
  /// looked at.
  /// </summary>
  public static Object get_subs(Object a1, Object a2)
  {
    Object v18 = maybe_to_numeric(a1);

    if (v18 != null) {
    Object v19 = ((Just) v18).Field1;

    return get_subs1(v19, a2);
    } else
    return null;
  }

  /// <summary>
  /// Converts the tail before the head, which keeps the original order in the rebuilt list. An
  /// empty list gives Just(null), a successful empty result, while any non-numeric index makes the
  /// whole result null. Example: offset 1 with indices [3, 5] gives Just([sub(3,1), sub(5,1)]).
  /// </summary>
  public static Object get_subs1(Object a1, Object a2)
  {
    if (a2 == null) {
    return new Just((Object) null);
    }

    Cons _141 = (Cons) a2;

    Object v20 = get_subs1(a1, _141.Field2);

    Object v41 = maybe_to_numeric(_141.Field1);

    if (v41 != null && v20 != null) {
    Object v47 = Elveno.Core.sub(((Just) v41).Field1, a1);

    return new Just(new Cons(v47, ((Just) v20).Field1));
    }

    return null;
  }

  /// <summary>
  /// a1 holds [head, emitter]. The expression is wrapped as App(head, [a2]) before emitting, and
  /// the evaluator's text comes back wrapped in SAxiomTop without reparsing.
  /// </summary>
  public static Object axiom_eval_at(Object[] a1, Object a2)
  {
    Object v116 = new SolteBex.App(a1[0], new Cons(a2, null));

    Object v119 = ((Function)a1[1]).Call_1<Object, Object>(v116);

    Object v123 = EfiSymbolicsEmitter.values.emitToString(v119);

    return new SolteBex.SAxiomTop(Elveno.Symbolics.mc_axiom_eval(v123));
  }

  public static Object make_raw_in(Object a1, Object a2)
  {
    return new SolteBex.SRaw(a1,a2);
  }

  /// <summary>
  /// a1 holds [reply wrapper, emitter]. The reply text from mc_mupad_eval is passed to the wrapper,
  /// which symeval sets to build SRaw tagged with MuPad.
  /// </summary>
  public static Object mupad_eval_at(Object[] a1, Object a2)
  {
    Object v125 = a1[0];
    Object v128 = a1[1];

    Object v131 = ((Function)v128).Call_1<Object, Object>(a2);

    Object v130 = EfiSymbolicsEmitter.values.emitToString(v131);

    return ((Function)v125).Call_1<Object, Object>(Elveno.Symbolics.mc_mupad_eval(v130));
  }

  public static Object make_app(Object a1, Object a2)
  {
    return new SolteBex.App(a1,a2);
  }

  /// <summary>
  /// Adapts a one-argument function to an operand list; the list must hold exactly one element, or
  /// the call raises "bad_application".
  /// </summary>
  public static Object apply1(Object a1, Object a2)
  {
    if (a2 != null) {
    Cons _148 = (Cons) a2;

    if (_148.Field2 == null) {
    return ((Function)a1).Call_1<Object, Object>(_148.Field1);
    }
    }

    return AppException.Raise("bad_application");
  }

  /// <summary>
  /// Same as apply1 for exactly two operands; the first and second elements become the function's
  /// two arguments.
  /// </summary>
  public static Object apply2(Object a1, Object a2)
  {
    if (a2 != null) {
    Cons _149 = (Cons) a2;

    if (_149.Field2 != null) {
    Cons _150 = (Cons) _149.Field2;

    if (_150.Field2 == null) {
    return ((Function)a1).Call_2<Object, Object, Object>(_149.Field1, _150.Field1);
    }
    }
    }

    return AppException.Raise("bad_application");
  }

  /// <summary>
  /// a1 becomes symbolic text, which unitMonomial combines with the unit string a2; the result is
  /// parsed as MuPad.
  /// </summary>
  public static Object make_sym_cast(Object a1, Object a2)
  {
    Object v9 = Elveno.Symbolics.to_symbolic_string(a1);

    Object v10 = Elveno.Symbolics.unitMonomial(v9, (string) a2);

    return SolteBex.values.parseString(DorroNia.MuPad.singleton,v10);
  }

  /// <summary>
  /// Only a top-level matrix goes through FixForExport; raw text is parsed and exported again, and
  /// other values pass through unchanged.
  /// </summary>
  public static Object sym_export(Object a1)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _151 = (SolteBex.SMat) a1;

    return new SolteBex.SMat(Mcd.MatVal.FixForExport(_151.Field1));
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _152 = (SolteBex.SRaw) a1;

    Object v16 = SolteBex.values.parseString(_152.Field1, _152.Field2);

    return sym_export(v16);
    } else {
    return a1;
    }
  }

  /// <summary>
  /// Returns the number itself, not a boolean; only the error message differs from to_numeric_e.
  /// </summary>
  public static Object to_numeric_bool(Object a1)
  {
    return to_numeric_e_or_error(a1, "unable to evaluate conditional");
  }

  /// <summary>
  /// a1 is a mask made by make_mask, or null. When the mask lists "mc_ALL", the lookup for a2 is
  /// negated, so a listed name counts as unmasked. Otherwise the plain lookup decides. A null mask
  /// gives null.
  /// </summary>
  public static Object is_masked(Object a1, Object a2)
  {
    Object v47 = mask_lookup(a1, "mc_ALL");

    if (v47 != null) {
    Object v51 = mask_lookup(a1, a2);

    return MplPrelude.values.@not(v51);
    } else {
    return mask_lookup(a1, a2);
    }
  }

  /// <summary>
  /// The mask is a Just around a hash map. A missing key, or a missing mask, gives null; otherwise
  /// the stored value is returned.
  /// </summary>
  public static Object mask_lookup(Object a1, Object a2)
  {
    if (a1 == null) {
    return null;
    }

    Object v53 = ((Just) a1).Field1;

    Object v52 = Hashtable.values.hlookup(v53, a2);

    if (v52 == null) {
    return null;
    }

    return ((Just) v52).Field1;
  }

  /// <summary>
  /// A null name list gives no mask (null). Otherwise each name maps to True.singleton in a new
  /// hash map, wrapped in Just.
  /// </summary>
  public static Object make_mask(Object a1)
  {
    if (a1 == null) {
    return null;
    } else {
    Object v55 = MplPrelude.values.map(mask_entry_fn, a1);

    Object v56 = Hashtable.values.make_hash_map(v55);

    return new Just(v56);
    }
  }

  public static Object mask_entry(Object a1)
  {
    return new Object[]{a1, True.singleton};
  }

  /// <summary>
  /// Builds an unevaluated as_bool call; nothing is converted here.
  /// </summary>
  public static Object sym_as_bool(Object a1)
  {
    SolteBex.Literal v158 = new SolteBex.Literal(new DorroNia.Id("as_bool"));

    Object v159 = new Cons(a1,null);

    return new SolteBex.App(v158,v159);
  }

  /// <summary>
  /// The first argument is ignored and the second is returned as is.
  /// </summary>
  public static Object sym_unify(Object a1, Object a2)
  {
    return a2;
  }

  public static Object sym_as_matrix_value(Object a1)
  {
    return a1;
  }

  /// <summary>
  /// a2 and a3 are last indices, so the new size is (a2+1) by (a3+1) with sym_zero_ as filler. For
  /// example, (2, 0) gives 3-by-1. A value that is neither SMat nor SRaw is replaced by
  /// default_matrix, so its content is dropped.
  /// </summary>
  public static Object sym_realloc(Object a1, int a2, int a3)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _154 = (SolteBex.SMat) a1;

    Object v62 = Elveno.Symbolics._sym_realloc((Mcd.MatVal)(Object) _154.Field1, a2 + 1, a3 + 1, sym_zero_);

    return new SolteBex.SMat(v62);
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _155 = (SolteBex.SRaw) a1;

    Object v70 = SolteBex.values.parseString(_155.Field1, _155.Field2);

    return sym_realloc(v70, a2, a3);
    } else {
    return sym_realloc(new SolteBex.SMat(default_matrix), a2, a3);
    }
  }

  /// <summary>
  /// Answers with integer literal 1 or 0; raw text is parsed first.
  /// </summary>
  public static Object sym_is_matrix(Object a1)
  {
    if (a1 is SolteBex.SMat) {
    return new SolteBex.Literal(new DorroNia.ITok(1));
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _162 = (SolteBex.SRaw) a1;

    return sym_is_matrix(SolteBex.values.parseString(_162.Field1, _162.Field2));
    } else {
    return new SolteBex.Literal(new DorroNia.ITok(0));
    }
  }

  /// <summary>
  /// Only the column count is checked through the helper, so any matrix whose helper call with 1 is
  /// non-null counts as a vector, a 1-by-1 matrix included.
  /// </summary>
  public static Object sym_is_vector(Object a1)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _163 = (SolteBex.SMat) a1;

    Object v125 = McdRun.values.cols(McdRun.values.as_matrix(_163.Field1));

    Object v122 = MplPrelude.values.__nf16474a9900a44186e87098f(v125, 1) == null ? (Object) 0 : (Object) 1;

    return new SolteBex.Literal(new DorroNia.ITok(v122));
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _164 = (SolteBex.SRaw) a1;

    return sym_is_vector(SolteBex.values.parseString(_164.Field1, _164.Field2));
    } else {
    return new SolteBex.Literal(new DorroNia.ITok(0));
    }
  }

  /// <summary>
  /// a2 is the row index and a3 the new row, which can be a matrix, raw text or a scalar. The width
  /// is the larger of the matrix and row widths. The matrix is sized to index+1 rows and the row to
  /// one row of that width, both with sym_zero_ filler. Example: a 2x3 matrix, row index 4 and a
  /// 1x2 row ask for 5x3 and 1x3 before mcd_setrow writes row 4.
  /// </summary>
  public static Object sym_upd_matrow(Object a1, Object a2, Object a3)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _165 = (SolteBex.SMat) a1;

    Object v134 = as_row_value(a3);

    int n135 = ((Mcd.MatVal)(Object) _165.Field1).Cols;

    int n136 = ((Mcd.MatVal) v134).Cols;

    int n137 = Math.Max(n135, n136);

    int n144 = ((Mcd.DimVal) to_numeric_e(a2)).asDimlessInt();

    Object v144 = Elveno.Symbolics._sym_ensure_size((Mcd.MatVal)(Object) _165.Field1, n144 + 1, n137, sym_zero_);

    Object v146 = Elveno.Symbolics._sym_ensure_size((Mcd.MatVal) v134, 1, n137, sym_zero_);

    return new SolteBex.SMat(Mcd.MatVal.mcd_setrow(v144, n144, v146));
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _166 = (SolteBex.SRaw) a1;

    return sym_upd_matrow(SolteBex.values.parseString(_166.Field1, _166.Field2), a2, a3);
    } else {
    return sym_upd_matrow(new SolteBex.SMat(default_matrix), a2, a3);
    }
  }

  /// <summary>
  /// A scalar becomes a 1-by-1 array, so sym_upd_matrow can read Cols from any input.
  /// </summary>
  public static Object as_row_value(Object a1)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _168 = (SolteBex.SMat) a1;

    return _168.Field1;
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _169 = (SolteBex.SRaw) a1;

    return as_row_value(SolteBex.values.parseString(_169.Field1, _169.Field2));
    } else {
    return McdRun.values.init_array(1, 1, new Cons(a1, null));
    }
  }

  public static Object to_symbolic(Object a1)
  {
    Object v191 = Elveno.Symbolics.to_symbolic_string(a1);

    return SolteBex.values.parseString(DorroNia.MuPad.singleton,v191);
  }

  /// <summary>
  /// Builds an unevaluated T_MATROW node in the [matrix, index, offset] shape that pse resolves
  /// later; only the offset is made symbolic here.
  /// </summary>
  public static Object symgetm_row(Object a1, Object a2, Object a3)
  {
    SolteBex.Literal v196 = new SolteBex.Literal(DorroNia.T_MATROW.singleton);

    Object v197 = new Cons(a1, new Cons(a2, new Cons(to_symbolic(a3), null)));

    return new SolteBex.App(v196, v197);
  }

  /// <summary>
  /// Mirror of sym_upd_matrow for columns: the common height is the larger row count, and the
  /// matrix is sized to index+1 columns.
  /// </summary>
  public static Object sym_upd_matcol(Object a1, Object a2, Object a3)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _173 = (SolteBex.SMat) a1;

    Object v203 = as_col_value(a3);

    int n204 = ((Mcd.MatVal)(Object) _173.Field1).Rows;

    int n205 = ((Mcd.MatVal) v203).Rows;

    int n206 = Math.Max(n204, n205);

    int n213 = ((Mcd.DimVal) to_numeric_e(a2)).asDimlessInt();

    Object v213 = Elveno.Symbolics._sym_ensure_size((Mcd.MatVal)(Object) _173.Field1, n206, n213 + 1, sym_zero_);

    Object v215 = Elveno.Symbolics._sym_ensure_size((Mcd.MatVal) v203, n206, 1, sym_zero_);

    return new SolteBex.SMat(Mcd.MatVal.mcd_setcolumn(v213, n213, v215));
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _174 = (SolteBex.SRaw) a1;

    return sym_upd_matcol(SolteBex.values.parseString(_174.Field1, _174.Field2), a2, a3);
    } else {
    return sym_upd_matcol(new SolteBex.SMat(default_matrix), a2, a3);
    }
  }

  /// <summary>
  /// A scalar becomes a 1-by-1 array so that Rows can be read from it.
  /// </summary>
  public static Object as_col_value(Object a1)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _175 = (SolteBex.SMat) a1;

    return _175.Field1;
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _176 = (SolteBex.SRaw) a1;

    return as_col_value(SolteBex.values.parseString(_176.Field1, _176.Field2));
    } else {
    return McdRun.values.init_array(1, 1, new Cons(a1, null));
    }
  }

  public static Object symgetm_col(Object a1, Object a2, Object a3)
  {
    SolteBex.Literal v255 = new SolteBex.Literal(DorroNia.T_MATCOL.singleton);

    Object v256 = new Cons(a1, new Cons(a2, new Cons(to_symbolic(a3), null)));

    return new SolteBex.App(v255, v256);
  }

  /// <summary>
  /// a2 is the row and a3 the column, each converted to a dimensionless int. The matrix is sized to
  /// at least (row+1) by (column+1) before a4 is written. For example, row 1 and column 2 ask for
  /// 2-by-3.
  /// </summary>
  public static Object sym_upd_elem2(Object a1, Object a2, Object a3, Object a4)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _177 = (SolteBex.SMat) a1;

    int n266 = ((Mcd.DimVal) to_numeric_e(a3)).asDimlessInt();

    int n267 = ((Mcd.DimVal) to_numeric_e(a2)).asDimlessInt();

    Object v265 = Elveno.Symbolics._sym_ensure_size((Mcd.MatVal)(Object) _177.Field1, n267 + 1, n266 + 1, sym_zero_);

    return new SolteBex.SMat(Mcd.MatVal.mcd_setm_2(v265, n267, n266, a4));
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _178 = (SolteBex.SRaw) a1;

    return sym_upd_elem2(SolteBex.values.parseString(_178.Field1, _178.Field2), a2, a3, a4);
    } else {
    return sym_upd_elem2(new SolteBex.SMat(default_matrix), a2, a3, a4);
    }
  }

  /// <summary>
  /// Treats the target as a column: it is sized to (index+1) by 1 and written through
  /// DimVal.matrix_set_1.
  /// </summary>
  public static Object sym_upd_elem1(Object a1, Object a2, Object a3)
  {
    if (a1 is SolteBex.SMat) {
    SolteBex.SMat _179 = (SolteBex.SMat) a1;

    int n291 = ((Mcd.DimVal) to_numeric_e(a2)).asDimlessInt();

    Object v291 = Elveno.Symbolics._sym_ensure_size((Mcd.MatVal)(Object) _179.Field1, n291 + 1, 1, sym_zero_);

    Object v292 = ((Mcd.DimVal)(v291)).matrix_set_1(n291, a3);

    return new SolteBex.SMat(v292);
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _180 = (SolteBex.SRaw) a1;

    return sym_upd_elem1(SolteBex.values.parseString(_180.Field1, _180.Field2), a2, a3);
    } else {
    return sym_upd_elem1(new SolteBex.SMat(default_matrix), a2, a3);
    }
  }

  /// <summary>
  /// Produces the four-operand [matrix, row, column, offset] shape that pse's T_SUB2 case expects.
  /// </summary>
  public static Object symsubscript2(Object a1, Object a2, 
                                           Object a3, Object a4)
  {
    SolteBex.Literal v316 = new SolteBex.Literal(DorroNia.T_SUB2.singleton);

    Object v320 = new Cons(a1, new Cons(a2, new Cons(a3, new Cons(to_symbolic(a4), null))));

    return new SolteBex.App(v316, v320);
  }

  /// <summary>
  /// Produces the three-operand [matrix, index, offset] shape that pse's T_SUB1 case expects.
  /// </summary>
  public static Object symsubscript1(Object a1, Object a2, Object a3)
  {
    SolteBex.Literal v322 = new SolteBex.Literal(DorroNia.T_SUB1.singleton);

    Object v325 = new Cons(a1, new Cons(a2, new Cons(to_symbolic(a3), null)));

    return new SolteBex.App(v322, v325);
  }

  /// <summary>
  /// a3 must be an SList, or a pattern match exception is thrown. a1 and a2 give the row and column
  /// counts, and init_array fills the matrix from the list.
  /// </summary>
  public static Object make_sym_matrix(Object a1, Object a2, 
                                             Object a3)
  {
    if (a3 is SolteBex.SList) {
    SolteBex.SList _187 = (SolteBex.SList) a3;

    int n332 = ((Mcd.DimVal) to_numeric_e(a1)).asDimlessInt();

    int n333 = ((Mcd.DimVal) to_numeric_e(a2)).asDimlessInt();

    return new SolteBex.SMat(McdRun.values.init_array(n332, n333, _187.Field1));
    } else {
      throw new AppException("pattern match exception");
    }
  }

  public static Object i4_to_symbolic(int a1)
  {
    return new SolteBex.Literal(new DorroNia.ITok(a1));
  }

  /// <summary>
  /// Has no MuPad fallback: a value that does not convert directly raises "must be scalar".
  /// </summary>
  public static Object to_numeric(Object a1)
  {
    Object v335 = maybe_to_numeric(a1);

    if (v335 != null) {
    return ((Just) v335).Field1;
    } else {
      return AppException.Raise("must be scalar");
    }
  }

  /// <summary>
  /// Each bound may trigger a MuPad evaluation through to_numeric_e.
  /// </summary>
  public static Object sym_forRange3(Object a1, Object a2, Object a3)
  {
    return Mcd.Iterator.forRange((Mcd.DimVal) to_numeric_e(a1), (Mcd.DimVal) to_numeric_e(a2), (Mcd.DimVal) to_numeric_e(a3));
  }

  public static Object sym_forRange2(Object a1, Object a2)
  {
    return McdRun.values.forRange2(to_numeric_e(a1), to_numeric_e(a2));
  }

  /// <summary>
  /// A two-element list becomes T_RANGE2 and a three-element list T_RANGE3, keeping the same list
  /// as arguments. Shorter or longer lists raise "illegal range".
  /// </summary>
  public static Object make_sym_range(Object a1)
  {
    if (a1 != null) {
    Cons _194 = (Cons) a1;

    if (_194.Field2 != null) {
    Cons _195 = (Cons) _194.Field2;

    if (_195.Field2 == null) {
    SolteBex.Literal v343 = new SolteBex.Literal(DorroNia.T_RANGE2.singleton);

    return new SolteBex.App(v343, a1);
    }

    Cons _197 = (Cons) _195.Field2;

    if (_197.Field2 == null) {
    SolteBex.Literal v344 = new SolteBex.Literal(DorroNia.T_RANGE3.singleton);

    return new SolteBex.App(v344, a1);
    }
    }
    }

    return AppException.Raise("illegal range");
  }

  public static Object sym_op_range3(Object a1, Object a2, 
                                           Object a3)
  {
    return make_sym_range(new Cons(a1, new Cons(a2, new Cons(a3, null))));
  }

  public static Object sym_op_range2(Object a1, Object a2)
  {
    return make_sym_range(new Cons(a1, new Cons(a2, null)));
  }

  /// <summary>
  /// Builds the product node App(T_MULT, [a1, imaginary unit]).
  /// </summary>
  public static Object make_imag(Object a1)
  {
    SolteBex.Literal v427 = new SolteBex.Literal(DorroNia.TImagUnit.singleton);

    Object v428 = new Cons(a1, new Cons(v427, null));

    SolteBex.Literal v431 = new SolteBex.Literal(DorroNia.T_MULT.singleton);

    return new SolteBex.App(v431, v428);
  }

  /// <summary>
  /// a1 is numeric text, parsed by parseMathcadNumber before being multiplied by the imaginary
  /// unit.
  /// </summary>
  public static Object make_imag_number(Object a1)
  {
    Object v368 = ((Function)(Object)SolteBex.values.parseMathcadNumber)
           .Call_1<Object, Object>(a1);

    return make_imag(v368);
  }

  /// <summary>
  /// Returns True.singleton for true and null for false, the boolean form the methods below use.
  /// </summary>
  public static Object to_bool(Object a1)
  {
    if (!Elveno.Symbolics.to_bool((string) a1))
    return null;
    else
    return True.singleton;
  }

  /// <summary>
  /// Integer literals are true when the helper call with 0 gives null. Big integers and floats go
  /// to Elveno.Symbolics.to_bool as text. True and false map directly, and undefined raises.
  /// </summary>
  public static Object symbolic_to_bool(Object a1)
  {
    if (a1 is SolteBex.Literal) {
    SolteBex.Literal _207 = (SolteBex.Literal) a1;
    Object tok = _207.Field1;

    if (tok is DorroNia.ITok) {
    DorroNia.ITok _208 = (DorroNia.ITok) tok;

    return MplPrelude.values.@not(MplPrelude.values.__nf16474a9900a44186e87098f(_208.Field1, 0));
    } else if (tok is DorroNia.BigITok) {
    return to_bool(((DorroNia.BigITok) tok).Field1);
    } else if (tok is DorroNia.Float) {
    return to_bool(((DorroNia.Float) tok).Field1);
    } else if (tok is DorroNia.T_TRUE) {
    return True.singleton;
    } else if (tok is DorroNia.T_FALSE) {
    return null;
    } else if (tok is DorroNia.T_UNDEFINED) {
    return AppException.Raise("must be scalar");
    }
    } else if (a1 is SolteBex.SRaw) {
    SolteBex.SRaw _211 = (SolteBex.SRaw) a1;

    return symbolic_to_bool(SolteBex.values.parseString(_211.Field1, _211.Field2));
    }

    // Other literal tokens and every non-literal tree are wrapped in toBool and evaluated by
    // MuPad. The reply comes back through this method, so a reply that is not one of the handled
    // literals starts another round.
    SolteBex.Literal v476 = new SolteBex.Literal(new DorroNia.Id("toBool"));

    Object v473 = new SolteBex.App(v476, new Cons(a1, null));

    return symbolic_to_bool(symeval(DorroNia.MuPad.singleton, v473));
  }

  public static Object symbolic_as_bool(Object a1)
  {
    return symbolic_to_bool(a1);
  }

  /// <summary>
  /// The string is escaped by _mupad_escape before it is wrapped as a string token.
  /// </summary>
  public static Object make_sym_string(Object a1)
  {
    DorroNia.STok _217 = new DorroNia.STok(Elveno.Symbolics._mupad_escape((string) a1));

    SolteBex.Literal v478 = new SolteBex.Literal(_217);

    return v478;
  }

  public static Object make_raw(Object a1)
  {
    return new SolteBex.SRaw(DorroNia.MuPad.singleton,a1);
  }

  /// <summary>
  /// The name goes through mangle_hex, then to_mupad in VariableOnly mode, then hxraw, and is then
  /// wrapped as MuPad raw text.
  /// </summary>
  public static Object make_sym_var(Object a1)
  {
    Object v480 = EfiSymbolicsMuPadMap.values.to_mupad(EfiSymbolicsMuPadMap.VariableOnly.singleton,EfiSymbolicsMuPadMap.values.mangle_hex(a1));

    Object v481 = EfiSymbolicsMuPadMap.values.hxraw(v480);

    Object v482 = make_raw(v481);

    return v482;
  }

  public static Object make_sym(Object a1)
  {
    Object v484 = DorroNia.values.to_token(a1);

    SolteBex.Literal v483 = new SolteBex.Literal(v484);

    return v483;
  }

  /// <summary>
  /// a1 is the name, and a2 and a3 go to intern_labels. When labels_in_symbolics(null) is non-null,
  /// the labels stay attached in a LabeledId. Otherwise a name with the "VARIABLE" label becomes a
  /// MuPad variable, and every other name becomes a plain token.
  /// </summary>
  public static Object make_sym_labeled(Object a1, Object a2, 
                                              Object a3)
  {
    Object v486 = EfiSymbolicsLabels.values.intern_labels(a2,a3);

    Object v490 = EfiSymbolicsLabels.values.labels_in_symbolics(null);

    if ((v490 != null)) {
    DorroNia.LabeledId v487 = new DorroNia.LabeledId(a1,v486);

    return new SolteBex.Literal(v487);
    } else {
    Object v488 = EfiSymbolicsLabels.values.has_label("VARIABLE",v486);

    if ((v488 != null)) {
    return make_sym_var(a1);
    } else {
    return make_sym(a1);
    }
    }
  }
}
}
