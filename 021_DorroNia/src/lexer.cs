/*
 * Defines a closed set of marker objects, each a subclass of Mpl.Run.Tag that passes a fixed
 * integer to the base constructor. The integers form two separate runs. Axiom through Mathcad use
 * 0 to 4. STok through T_EI use 0 to 107 with no gaps. Because the runs overlap, the same integer
 * is given by two classes (Axiom and STok both pass 0), so the type is needed to tell them apart.
 * Six classes carry payload fields and build a parenthesised ToString from them. Every other class
 * has no fields, keeps one shared instance in a static singleton field, and returns its own class
 * name from ToString.
 */
namespace DorroNia {
/// <summary>
/// First of the five classes in the short run; Axiom, MuPad, XML, RL and Mathcad pass 0, 1, 2, 3
/// and 4 in that order.
/// </summary>
public class Axiom : Mpl.Run.Tag {
/// <summary>
/// Holds the shared instance that the static constructor creates, so callers can reuse one object
/// instead of allocating a new one on each use.
/// </summary>
public static Axiom singleton;
/// <summary>
/// The constructor is public, so extra instances can still be created; each is a different object
/// from singleton, and a reference comparison with singleton will not match it.
/// </summary>
public Axiom() : base((int)0) {}
/// <summary>
/// Returns a fixed literal that matches the class name, so printing the tag gives the bare name
/// with no parentheses or payload.
/// </summary>
public override string ToString() {
return "Axiom";
}
/// <summary>
/// The runtime runs a static constructor once, before the first static member access or instance
/// creation, so the first read of singleton already sees the instance built here.
/// </summary>
static Axiom() {
singleton = new Axiom();
}

}
/// <summary>
/// Second class of the short run; passes 1 and otherwise follows the same singleton pattern as
/// Axiom.
/// </summary>
public class MuPad : Mpl.Run.Tag {
public static MuPad singleton;
public MuPad() : base((int)1) {}
public override string ToString() {
return "MuPad";
}
/// <summary>
/// Runs once per process and fills singleton before any caller can read it.
/// </summary>
static MuPad() {
singleton = new MuPad();
}

}
/// <summary>
/// Passes 2. The integer belongs to the short run and is the same one T_OP_ABS... no, the same one
/// LabeledId passes in the long run.
/// </summary>
public class XML : Mpl.Run.Tag {
public static XML singleton;
public XML() : base((int)2) {}
public override string ToString() {
return "XML";
}
static XML() {
singleton = new XML();
}

}
/// <summary>
/// Passes 3, the same integer that ITok passes in the long run.
/// </summary>
public class RL : Mpl.Run.Tag {
public static RL singleton;
public RL() : base((int)3) {}
public override string ToString() {
return "RL";
}
static RL() {
singleton = new RL();
}

}
/// <summary>
/// Last class of the short run, passing 4; the next class starts the long run again at 0.
/// </summary>
public class Mathcad : Mpl.Run.Tag {
public static Mathcad singleton;
public Mathcad() : base((int)4) {}
public override string ToString() {
return "Mathcad";
}
static Mathcad() {
singleton = new Mathcad();
}

}
/// <summary>
/// Starts the long run at 0. The first six classes of this run (codes 0 to 5) store constructor
/// arguments; all later ones take no arguments.
/// </summary>
public class STok : Mpl.Run.Tag {
/// <summary>
/// Payload typed as object; the constructor stores its argument as given, with no check, so it may
/// be null or any type.
/// </summary>
public object Field1;
/// <summary>
/// The parameter name uses the @ prefix because as is a C# keyword and cannot be an identifier
/// without it.
/// </summary>
public STok(object @as) : base((int)0) {
Field1 = @as;
}
public override string ToString() {
// Passes three pieces in order to MplConcat3: the label "(STok ", the payload, and a closing
// parenthesis. For a payload x the pieces are "(STok ", x, ")".
return Mpl.Run.DynamicType.MplConcat3((object)"(STok ", (object)Field1, (object)")");
}

}
/// <summary>
/// Long-run code 1; a single-payload class with the same shape as STok.
/// </summary>
public class Id : Mpl.Run.Tag {
public object Field1;
public Id(object @as) : base((int)1) {
Field1 = @as;
}
public override string ToString() {
// Uses the same three-piece pattern as STok, with "(Id " as the label.
return Mpl.Run.DynamicType.MplConcat3((object)"(Id ", (object)Field1, (object)")");
}

}
/// <summary>
/// Long-run code 2; the only class in the file with two payload fields.
/// </summary>
public class LabeledId : Mpl.Run.Tag {
public object Field1;
public object Field2;
/// <summary>
/// The argument order matters: the first argument becomes Field1 and the second becomes Field2, and
/// ToString prints them in that order.
/// </summary>
public LabeledId(object @as, object by) : base((int)2) {
Field1 = @as;
Field2 = by;
}
public override string ToString() {
// Nests two three-argument calls. The inner call joins "(LabeledId ", Field1 and a single space.
// The outer call adds Field2 and ")". For Field1 a and Field2 b the pieces, in order, are
// "(LabeledId ", a, " ", b, ")".
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(LabeledId ", (object)Field1, (object)" "), (object)Field2, (object)")");
}

}
/// <summary>
/// Long-run code 3; stores a single payload argument without converting it.
/// </summary>
public class ITok : Mpl.Run.Tag {
public object Field1;
public ITok(object @as) : base((int)3) {
Field1 = @as;
}
public override string ToString() {
return Mpl.Run.DynamicType.MplConcat3((object)"(ITok ", (object)Field1, (object)")");
}

}
/// <summary>
/// Long-run code 4; a separate class from ITok with its own code and label, even though both hold
/// one object field.
/// </summary>
public class BigITok : Mpl.Run.Tag {
public object Field1;
public BigITok(object @as) : base((int)4) {
Field1 = @as;
}
public override string ToString() {
// The label "(BigITok " keeps this output distinct from ITok output when the payloads print the
// same.
return Mpl.Run.DynamicType.MplConcat3((object)"(BigITok ", (object)Field1, (object)")");
}

}
/// <summary>
/// Long-run code 5, the last class that carries a payload; every class after it has no fields and
/// uses a shared instance.
/// </summary>
public class Float : Mpl.Run.Tag {
public object Field1;
public Float(object @as) : base((int)5) {
Field1 = @as;
}
public override string ToString() {
// Same three-piece pattern, with "(Float " as the label.
return Mpl.Run.DynamicType.MplConcat3((object)"(Float ", (object)Field1, (object)")");
}

}
/// <summary>
/// Long-run code 6, the first field-less class of the long run. From here to T_EI each class adds
/// one to the previous code and repeats the singleton, ToString and static-constructor pattern.
/// </summary>
public class TProc : Mpl.Run.Tag {
public static TProc singleton;
public TProc() : base((int)6) {}
public override string ToString() {
// Field-less tags have no state to print, so ToString returns the class name as a constant.
return "TProc";
}
/// <summary>
/// Builds the shared instance once; the public instance constructor is still open for separate
/// copies.
/// </summary>
static TProc() {
singleton = new TProc();
}

}
public class TXProc1 : Mpl.Run.Tag {
public static TXProc1 singleton;
public TXProc1() : base((int)7) {}
public override string ToString() {
return "TXProc1";
}
static TXProc1() {
singleton = new TXProc1();
}

}
/// <summary>
/// Long-run code 8.
/// </summary>
public class TMatrix : Mpl.Run.Tag {
public static TMatrix singleton;
public TMatrix() : base((int)8) {}
public override string ToString() {
return "TMatrix";
}
static TMatrix() {
singleton = new TMatrix();
}

}
public class TImagUnit : Mpl.Run.Tag {
public static TImagUnit singleton;
public TImagUnit() : base((int)9) {}
public override string ToString() {
return "TImagUnit";
}
static TImagUnit() {
singleton = new TImagUnit();
}

}
/// <summary>
/// Long-run code 10, followed by T_RD_NINF at 11; these are two separate types with their own
/// singletons.
/// </summary>
public class T_INFINITY : Mpl.Run.Tag {
public static T_INFINITY singleton;
public T_INFINITY() : base((int)10) {}
public override string ToString() {
return "T_INFINITY";
}
static T_INFINITY() {
singleton = new T_INFINITY();
}

}
public class T_RD_NINF : Mpl.Run.Tag {
public static T_RD_NINF singleton;
public T_RD_NINF() : base((int)11) {}
public override string ToString() {
return "T_RD_NINF";
}
static T_RD_NINF() {
singleton = new T_RD_NINF();
}

}
/// <summary>
/// Long-run code 12; T_OTHERWISE follows at 13 and TMcFloat at 14.
/// </summary>
public class TPiecewise : Mpl.Run.Tag {
public static TPiecewise singleton;
public TPiecewise() : base((int)12) {}
public override string ToString() {
return "TPiecewise";
}
static TPiecewise() {
singleton = new TPiecewise();
}

}
public class T_OTHERWISE : Mpl.Run.Tag {
public static T_OTHERWISE singleton;
public T_OTHERWISE() : base((int)13) {}
public override string ToString() {
return "T_OTHERWISE";
}
static T_OTHERWISE() {
singleton = new T_OTHERWISE();
}

}
public class TMcFloat : Mpl.Run.Tag {
public static TMcFloat singleton;
public TMcFloat() : base((int)14) {}
public override string ToString() {
return "TMcFloat";
}
static TMcFloat() {
singleton = new TMcFloat();
}

}
/// <summary>
/// T_OP_ABS and T_MC_ABS take the adjacent codes 15 and 16. They are separate types, so a check
/// against one singleton never matches the other.
/// </summary>
public class T_OP_ABS : Mpl.Run.Tag {
public static T_OP_ABS singleton;
public T_OP_ABS() : base((int)15) {}
public override string ToString() {
return "T_OP_ABS";
}
static T_OP_ABS() {
singleton = new T_OP_ABS();
}

}
public class T_MC_ABS : Mpl.Run.Tag {
public static T_MC_ABS singleton;
public T_MC_ABS() : base((int)16) {}
public override string ToString() {
return "T_MC_ABS";
}
static T_MC_ABS() {
singleton = new T_MC_ABS();
}

}
/// <summary>
/// T_OP_NORM and T_MC_NORM use 17 and 18, and T_OP_DET and T_MC_DET continue the pairing at 19 and
/// 20.
/// </summary>
public class T_OP_NORM : Mpl.Run.Tag {
public static T_OP_NORM singleton;
public T_OP_NORM() : base((int)17) {}
public override string ToString() {
return "T_OP_NORM";
}
static T_OP_NORM() {
singleton = new T_OP_NORM();
}

}
public class T_MC_NORM : Mpl.Run.Tag {
public static T_MC_NORM singleton;
public T_MC_NORM() : base((int)18) {}
public override string ToString() {
return "T_MC_NORM";
}
static T_MC_NORM() {
singleton = new T_MC_NORM();
}

}
public class T_OP_DET : Mpl.Run.Tag {
public static T_OP_DET singleton;
public T_OP_DET() : base((int)19) {}
public override string ToString() {
return "T_OP_DET";
}
static T_OP_DET() {
singleton = new T_OP_DET();
}

}
public class T_MC_DET : Mpl.Run.Tag {
public static T_MC_DET singleton;
public T_MC_DET() : base((int)20) {}
public override string ToString() {
return "T_MC_DET";
}
static T_MC_DET() {
singleton = new T_MC_DET();
}

}
/// <summary>
/// T_VBAR passes 21 and T_VBAR2 passes 22; the shared name prefix does not link them, since each
/// has its own type, code and singleton.
/// </summary>
public class T_VBAR : Mpl.Run.Tag {
public static T_VBAR singleton;
public T_VBAR() : base((int)21) {}
public override string ToString() {
return "T_VBAR";
}
static T_VBAR() {
singleton = new T_VBAR();
}

}
public class T_VBAR2 : Mpl.Run.Tag {
public static T_VBAR2 singleton;
public T_VBAR2() : base((int)22) {}
public override string ToString() {
return "T_VBAR2";
}
static T_VBAR2() {
singleton = new T_VBAR2();
}

}
/// <summary>
/// Long-run codes 23 and 24 go to T_MU_NORM and T_MU_FROBENIUS, and T_EVAL takes 25.
/// </summary>
public class T_MU_NORM : Mpl.Run.Tag {
public static T_MU_NORM singleton;
public T_MU_NORM() : base((int)23) {}
public override string ToString() {
return "T_MU_NORM";
}
static T_MU_NORM() {
singleton = new T_MU_NORM();
}

}
public class T_MU_FROBENIUS : Mpl.Run.Tag {
public static T_MU_FROBENIUS singleton;
public T_MU_FROBENIUS() : base((int)24) {}
public override string ToString() {
return "T_MU_FROBENIUS";
}
static T_MU_FROBENIUS() {
singleton = new T_MU_FROBENIUS();
}

}
public class T_EVAL : Mpl.Run.Tag {
public static T_EVAL singleton;
public T_EVAL() : base((int)25) {}
public override string ToString() {
return "T_EVAL";
}
static T_EVAL() {
singleton = new T_EVAL();
}

}
/// <summary>
/// T_RANGE, T_RANGE2 and T_RANGE3 take 26, 27 and 28 as three distinct tags.
/// </summary>
public class T_RANGE : Mpl.Run.Tag {
public static T_RANGE singleton;
public T_RANGE() : base((int)26) {}
public override string ToString() {
return "T_RANGE";
}
static T_RANGE() {
singleton = new T_RANGE();
}

}
public class T_RANGE2 : Mpl.Run.Tag {
public static T_RANGE2 singleton;
public T_RANGE2() : base((int)27) {}
public override string ToString() {
return "T_RANGE2";
}
static T_RANGE2() {
singleton = new T_RANGE2();
}

}
public class T_RANGE3 : Mpl.Run.Tag {
public static T_RANGE3 singleton;
public T_RANGE3() : base((int)28) {}
public override string ToString() {
return "T_RANGE3";
}
static T_RANGE3() {
singleton = new T_RANGE3();
}

}
/// <summary>
/// Opens a run of six integral-named classes with codes 29 to 34, each its own type: T_INTEGRAL,
/// T_MC_INTEGRAL, T_MC_INDEF_INTEGRAL, T_OP_INTEGRAL, T_INTEGRAL_CB, T_INTEGRATE.
/// </summary>
public class T_INTEGRAL : Mpl.Run.Tag {
public static T_INTEGRAL singleton;
public T_INTEGRAL() : base((int)29) {}
public override string ToString() {
return "T_INTEGRAL";
}
static T_INTEGRAL() {
singleton = new T_INTEGRAL();
}

}
public class T_MC_INTEGRAL : Mpl.Run.Tag {
public static T_MC_INTEGRAL singleton;
public T_MC_INTEGRAL() : base((int)30) {}
public override string ToString() {
return "T_MC_INTEGRAL";
}
static T_MC_INTEGRAL() {
singleton = new T_MC_INTEGRAL();
}

}
public class T_MC_INDEF_INTEGRAL : Mpl.Run.Tag {
public static T_MC_INDEF_INTEGRAL singleton;
public T_MC_INDEF_INTEGRAL() : base((int)31) {}
public override string ToString() {
return "T_MC_INDEF_INTEGRAL";
}
static T_MC_INDEF_INTEGRAL() {
singleton = new T_MC_INDEF_INTEGRAL();
}

}
public class T_OP_INTEGRAL : Mpl.Run.Tag {
public static T_OP_INTEGRAL singleton;
public T_OP_INTEGRAL() : base((int)32) {}
public override string ToString() {
return "T_OP_INTEGRAL";
}
static T_OP_INTEGRAL() {
singleton = new T_OP_INTEGRAL();
}

}
public class T_INTEGRAL_CB : Mpl.Run.Tag {
public static T_INTEGRAL_CB singleton;
public T_INTEGRAL_CB() : base((int)33) {}
public override string ToString() {
return "T_INTEGRAL_CB";
}
static T_INTEGRAL_CB() {
singleton = new T_INTEGRAL_CB();
}

}
public class T_INTEGRATE : Mpl.Run.Tag {
public static T_INTEGRATE singleton;
public T_INTEGRATE() : base((int)34) {}
public override string ToString() {
return "T_INTEGRATE";
}
static T_INTEGRATE() {
singleton = new T_INTEGRATE();
}

}
/// <summary>
/// Long-run code 35; T_MIXEDNUM sits between the integral-named run and the sum-named classes.
/// </summary>
public class T_MIXEDNUM : Mpl.Run.Tag {
public static T_MIXEDNUM singleton;
public T_MIXEDNUM() : base((int)35) {}
public override string ToString() {
return "T_MIXEDNUM";
}
static T_MIXEDNUM() {
singleton = new T_MIXEDNUM();
}

}
/// <summary>
/// The sum- and product-named classes take 36 to 40: T_SUM, T_RANGESUM, T_SIGMASUM, T_PRODUCT,
/// T_RANGEPRODUCT.
/// </summary>
public class T_SUM : Mpl.Run.Tag {
public static T_SUM singleton;
public T_SUM() : base((int)36) {}
public override string ToString() {
return "T_SUM";
}
static T_SUM() {
singleton = new T_SUM();
}

}
public class T_RANGESUM : Mpl.Run.Tag {
public static T_RANGESUM singleton;
public T_RANGESUM() : base((int)37) {}
public override string ToString() {
return "T_RANGESUM";
}
static T_RANGESUM() {
singleton = new T_RANGESUM();
}

}
public class T_SIGMASUM : Mpl.Run.Tag {
public static T_SIGMASUM singleton;
public T_SIGMASUM() : base((int)38) {}
public override string ToString() {
return "T_SIGMASUM";
}
static T_SIGMASUM() {
singleton = new T_SIGMASUM();
}

}
public class T_PRODUCT : Mpl.Run.Tag {
public static T_PRODUCT singleton;
public T_PRODUCT() : base((int)39) {}
public override string ToString() {
return "T_PRODUCT";
}
static T_PRODUCT() {
singleton = new T_PRODUCT();
}

}
public class T_RANGEPRODUCT : Mpl.Run.Tag {
public static T_RANGEPRODUCT singleton;
public T_RANGEPRODUCT() : base((int)40) {}
public override string ToString() {
return "T_RANGEPRODUCT";
}
static T_RANGEPRODUCT() {
singleton = new T_RANGEPRODUCT();
}

}
/// <summary>
/// T_SIN passes 41. The trigonometric-named classes continue one code at a time, with their
/// inverse-named forms following and ending at T_ACOT with 52.
/// </summary>
public class T_SIN : Mpl.Run.Tag {
public static T_SIN singleton;
public T_SIN() : base((int)41) {}
public override string ToString() {
return "T_SIN";
}
static T_SIN() {
singleton = new T_SIN();
}

}
public class T_COS : Mpl.Run.Tag {
public static T_COS singleton;
public T_COS() : base((int)42) {}
public override string ToString() {
return "T_COS";
}
static T_COS() {
singleton = new T_COS();
}

}
public class T_TAN : Mpl.Run.Tag {
public static T_TAN singleton;
public T_TAN() : base((int)43) {}
public override string ToString() {
return "T_TAN";
}
static T_TAN() {
singleton = new T_TAN();
}

}
public class T_SEC : Mpl.Run.Tag {
public static T_SEC singleton;
public T_SEC() : base((int)44) {}
public override string ToString() {
return "T_SEC";
}
static T_SEC() {
singleton = new T_SEC();
}

}
public class T_CSC : Mpl.Run.Tag {
public static T_CSC singleton;
public T_CSC() : base((int)45) {}
public override string ToString() {
return "T_CSC";
}
static T_CSC() {
singleton = new T_CSC();
}

}
public class T_COT : Mpl.Run.Tag {
public static T_COT singleton;
public T_COT() : base((int)46) {}
public override string ToString() {
return "T_COT";
}
static T_COT() {
singleton = new T_COT();
}

}
public class T_ASIN : Mpl.Run.Tag {
public static T_ASIN singleton;
public T_ASIN() : base((int)47) {}
public override string ToString() {
return "T_ASIN";
}
static T_ASIN() {
singleton = new T_ASIN();
}

}
public class T_ACOS : Mpl.Run.Tag {
public static T_ACOS singleton;
public T_ACOS() : base((int)48) {}
public override string ToString() {
return "T_ACOS";
}
static T_ACOS() {
singleton = new T_ACOS();
}

}
public class T_ATAN : Mpl.Run.Tag {
public static T_ATAN singleton;
public T_ATAN() : base((int)49) {}
public override string ToString() {
return "T_ATAN";
}
static T_ATAN() {
singleton = new T_ATAN();
}

}
public class T_ASEC : Mpl.Run.Tag {
public static T_ASEC singleton;
public T_ASEC() : base((int)50) {}
public override string ToString() {
return "T_ASEC";
}
static T_ASEC() {
singleton = new T_ASEC();
}

}
public class T_ACSC : Mpl.Run.Tag {
public static T_ACSC singleton;
public T_ACSC() : base((int)51) {}
public override string ToString() {
return "T_ACSC";
}
static T_ACSC() {
singleton = new T_ACSC();
}

}
public class T_ACOT : Mpl.Run.Tag {
public static T_ACOT singleton;
public T_ACOT() : base((int)52) {}
public override string ToString() {
return "T_ACOT";
}
static T_ACOT() {
singleton = new T_ACOT();
}

}
/// <summary>
/// T_SINH starts the next block of twelve at 53, ending with T_ACOTH at 64.
/// </summary>
public class T_SINH : Mpl.Run.Tag {
public static T_SINH singleton;
public T_SINH() : base((int)53) {}
public override string ToString() {
return "T_SINH";
}
static T_SINH() {
singleton = new T_SINH();
}

}
public class T_COSH : Mpl.Run.Tag {
public static T_COSH singleton;
public T_COSH() : base((int)54) {}
public override string ToString() {
return "T_COSH";
}
static T_COSH() {
singleton = new T_COSH();
}

}
public class T_TANH : Mpl.Run.Tag {
public static T_TANH singleton;
public T_TANH() : base((int)55) {}
public override string ToString() {
return "T_TANH";
}
static T_TANH() {
singleton = new T_TANH();
}

}
public class T_SECH : Mpl.Run.Tag {
public static T_SECH singleton;
public T_SECH() : base((int)56) {}
public override string ToString() {
return "T_SECH";
}
static T_SECH() {
singleton = new T_SECH();
}

}
public class T_CSCH : Mpl.Run.Tag {
public static T_CSCH singleton;
public T_CSCH() : base((int)57) {}
public override string ToString() {
return "T_CSCH";
}
static T_CSCH() {
singleton = new T_CSCH();
}

}
public class T_COTH : Mpl.Run.Tag {
public static T_COTH singleton;
public T_COTH() : base((int)58) {}
public override string ToString() {
return "T_COTH";
}
static T_COTH() {
singleton = new T_COTH();
}

}
public class T_ASINH : Mpl.Run.Tag {
public static T_ASINH singleton;
public T_ASINH() : base((int)59) {}
public override string ToString() {
return "T_ASINH";
}
static T_ASINH() {
singleton = new T_ASINH();
}

}
public class T_ACOSH : Mpl.Run.Tag {
public static T_ACOSH singleton;
public T_ACOSH() : base((int)60) {}
public override string ToString() {
return "T_ACOSH";
}
static T_ACOSH() {
singleton = new T_ACOSH();
}

}
public class T_ATANH : Mpl.Run.Tag {
public static T_ATANH singleton;
public T_ATANH() : base((int)61) {}
public override string ToString() {
return "T_ATANH";
}
static T_ATANH() {
singleton = new T_ATANH();
}

}
public class T_ASECH : Mpl.Run.Tag {
public static T_ASECH singleton;
public T_ASECH() : base((int)62) {}
public override string ToString() {
return "T_ASECH";
}
static T_ASECH() {
singleton = new T_ASECH();
}

}
public class T_ACSCH : Mpl.Run.Tag {
public static T_ACSCH singleton;
public T_ACSCH() : base((int)63) {}
public override string ToString() {
return "T_ACSCH";
}
static T_ACSCH() {
singleton = new T_ACSCH();
}

}
public class T_ACOTH : Mpl.Run.Tag {
public static T_ACOTH singleton;
public T_ACOTH() : base((int)64) {}
public override string ToString() {
return "T_ACOTH";
}
static T_ACOTH() {
singleton = new T_ACOTH();
}

}
/// <summary>
/// Long-run code 65; T_ERFC through T_DILOG fill 66 to 69.
/// </summary>
public class T_ERF : Mpl.Run.Tag {
public static T_ERF singleton;
public T_ERF() : base((int)65) {}
public override string ToString() {
return "T_ERF";
}
static T_ERF() {
singleton = new T_ERF();
}

}
public class T_ERFC : Mpl.Run.Tag {
public static T_ERFC singleton;
public T_ERFC() : base((int)66) {}
public override string ToString() {
return "T_ERFC";
}
static T_ERFC() {
singleton = new T_ERFC();
}

}
public class T_PSI : Mpl.Run.Tag {
public static T_PSI singleton;
public T_PSI() : base((int)67) {}
public override string ToString() {
return "T_PSI";
}
static T_PSI() {
singleton = new T_PSI();
}

}
public class T_ZETA : Mpl.Run.Tag {
public static T_ZETA singleton;
public T_ZETA() : base((int)68) {}
public override string ToString() {
return "T_ZETA";
}
static T_ZETA() {
singleton = new T_ZETA();
}

}
public class T_DILOG : Mpl.Run.Tag {
public static T_DILOG singleton;
public T_DILOG() : base((int)69) {}
public override string ToString() {
return "T_DILOG";
}
static T_DILOG() {
singleton = new T_DILOG();
}

}
/// <summary>
/// Long-run code 70, then T_MOD at 71, T_GCD at 72 and T_LCM at 73.
/// </summary>
public class T_ARG : Mpl.Run.Tag {
public static T_ARG singleton;
public T_ARG() : base((int)70) {}
public override string ToString() {
return "T_ARG";
}
static T_ARG() {
singleton = new T_ARG();
}

}
public class T_MOD : Mpl.Run.Tag {
public static T_MOD singleton;
public T_MOD() : base((int)71) {}
public override string ToString() {
return "T_MOD";
}
static T_MOD() {
singleton = new T_MOD();
}

}
public class T_GCD : Mpl.Run.Tag {
public static T_GCD singleton;
public T_GCD() : base((int)72) {}
public override string ToString() {
return "T_GCD";
}
static T_GCD() {
singleton = new T_GCD();
}

}
public class T_LCM : Mpl.Run.Tag {
public static T_LCM singleton;
public T_LCM() : base((int)73) {}
public override string ToString() {
return "T_LCM";
}
static T_LCM() {
singleton = new T_LCM();
}

}
/// <summary>
/// T_MIN and T_MAX take 74 and 75; the rounding-named classes that follow take 76 to 79.
/// </summary>
public class T_MIN : Mpl.Run.Tag {
public static T_MIN singleton;
public T_MIN() : base((int)74) {}
public override string ToString() {
return "T_MIN";
}
static T_MIN() {
singleton = new T_MIN();
}

}
public class T_MAX : Mpl.Run.Tag {
public static T_MAX singleton;
public T_MAX() : base((int)75) {}
public override string ToString() {
return "T_MAX";
}
static T_MAX() {
singleton = new T_MAX();
}

}
public class T_CEIL : Mpl.Run.Tag {
public static T_CEIL singleton;
public T_CEIL() : base((int)76) {}
public override string ToString() {
return "T_CEIL";
}
static T_CEIL() {
singleton = new T_CEIL();
}

}
public class T_FLOOR : Mpl.Run.Tag {
public static T_FLOOR singleton;
public T_FLOOR() : base((int)77) {}
public override string ToString() {
return "T_FLOOR";
}
static T_FLOOR() {
singleton = new T_FLOOR();
}

}
public class T_ROUND : Mpl.Run.Tag {
public static T_ROUND singleton;
public T_ROUND() : base((int)78) {}
public override string ToString() {
return "T_ROUND";
}
static T_ROUND() {
singleton = new T_ROUND();
}

}
public class T_TRUNC : Mpl.Run.Tag {
public static T_TRUNC singleton;
public T_TRUNC() : base((int)79) {}
public override string ToString() {
return "T_TRUNC";
}
static T_TRUNC() {
singleton = new T_TRUNC();
}

}
/// <summary>
/// Long-run code 80; the row, column, length and identity classes continue through 84.
/// </summary>
public class T_RANK : Mpl.Run.Tag {
public static T_RANK singleton;
public T_RANK() : base((int)80) {}
public override string ToString() {
return "T_RANK";
}
static T_RANK() {
singleton = new T_RANK();
}

}
public class T_ROWS : Mpl.Run.Tag {
public static T_ROWS singleton;
public T_ROWS() : base((int)81) {}
public override string ToString() {
return "T_ROWS";
}
static T_ROWS() {
singleton = new T_ROWS();
}

}
public class T_COLS : Mpl.Run.Tag {
public static T_COLS singleton;
public T_COLS() : base((int)82) {}
public override string ToString() {
return "T_COLS";
}
static T_COLS() {
singleton = new T_COLS();
}

}
public class T_LENGTH : Mpl.Run.Tag {
public static T_LENGTH singleton;
public T_LENGTH() : base((int)83) {}
public override string ToString() {
return "T_LENGTH";
}
static T_LENGTH() {
singleton = new T_LENGTH();
}

}
public class T_IDENTITY : Mpl.Run.Tag {
public static T_IDENTITY singleton;
public T_IDENTITY() : base((int)84) {}
public override string ToString() {
return "T_IDENTITY";
}
static T_IDENTITY() {
singleton = new T_IDENTITY();
}

}
/// <summary>
/// T_SUBMATRIX passes 85, T_STACK 86 and T_AUGMENT 87. T_MUSUBMATRIX at 88 is a separate type from
/// T_SUBMATRIX.
/// </summary>
public class T_SUBMATRIX : Mpl.Run.Tag {
public static T_SUBMATRIX singleton;
public T_SUBMATRIX() : base((int)85) {}
public override string ToString() {
return "T_SUBMATRIX";
}
static T_SUBMATRIX() {
singleton = new T_SUBMATRIX();
}

}
public class T_STACK : Mpl.Run.Tag {
public static T_STACK singleton;
public T_STACK() : base((int)86) {}
public override string ToString() {
return "T_STACK";
}
static T_STACK() {
singleton = new T_STACK();
}

}
public class T_AUGMENT : Mpl.Run.Tag {
public static T_AUGMENT singleton;
public T_AUGMENT() : base((int)87) {}
public override string ToString() {
return "T_AUGMENT";
}
static T_AUGMENT() {
singleton = new T_AUGMENT();
}

}
public class T_MUSUBMATRIX : Mpl.Run.Tag {
public static T_MUSUBMATRIX singleton;
public T_MUSUBMATRIX() : base((int)88) {}
public override string ToString() {
return "T_MUSUBMATRIX";
}
static T_MUSUBMATRIX() {
singleton = new T_MUSUBMATRIX();
}

}
public class T_TRANSPOSE : Mpl.Run.Tag {
public static T_TRANSPOSE singleton;
public T_TRANSPOSE() : base((int)89) {}
public override string ToString() {
return "T_TRANSPOSE";
}
static T_TRANSPOSE() {
singleton = new T_TRANSPOSE();
}

}
/// <summary>
/// Long-run code 90; the lookup-named classes follow at 91 to 94.
/// </summary>
public class T_MATCH : Mpl.Run.Tag {
public static T_MATCH singleton;
public T_MATCH() : base((int)90) {}
public override string ToString() {
return "T_MATCH";
}
static T_MATCH() {
singleton = new T_MATCH();
}

}
public class T_LOOKUP : Mpl.Run.Tag {
public static T_LOOKUP singleton;
public T_LOOKUP() : base((int)91) {}
public override string ToString() {
return "T_LOOKUP";
}
static T_LOOKUP() {
singleton = new T_LOOKUP();
}

}
public class T_VLOOKUP : Mpl.Run.Tag {
public static T_VLOOKUP singleton;
public T_VLOOKUP() : base((int)92) {}
public override string ToString() {
return "T_VLOOKUP";
}
static T_VLOOKUP() {
singleton = new T_VLOOKUP();
}

}
public class T_HLOOKUP : Mpl.Run.Tag {
public static T_HLOOKUP singleton;
public T_HLOOKUP() : base((int)93) {}
public override string ToString() {
return "T_HLOOKUP";
}
static T_HLOOKUP() {
singleton = new T_HLOOKUP();
}

}
public class T_VHLOOKUP : Mpl.Run.Tag {
public static T_VHLOOKUP singleton;
public T_VHLOOKUP() : base((int)94) {}
public override string ToString() {
return "T_VHLOOKUP";
}
static T_VHLOOKUP() {
singleton = new T_VHLOOKUP();
}

}
/// <summary>
/// T_CSORT and T_RSORT use 95 and 96.
/// </summary>
public class T_CSORT : Mpl.Run.Tag {
public static T_CSORT singleton;
public T_CSORT() : base((int)95) {}
public override string ToString() {
return "T_CSORT";
}
static T_CSORT() {
singleton = new T_CSORT();
}

}
public class T_RSORT : Mpl.Run.Tag {
public static T_RSORT singleton;
public T_RSORT() : base((int)96) {}
public override string ToString() {
return "T_RSORT";
}
static T_RSORT() {
singleton = new T_RSORT();
}

}
/// <summary>
/// The Bessel-named classes take 97 to 100, in the order I, J, K, Y.
/// </summary>
public class T_BESSEL_I : Mpl.Run.Tag {
public static T_BESSEL_I singleton;
public T_BESSEL_I() : base((int)97) {}
public override string ToString() {
return "T_BESSEL_I";
}
static T_BESSEL_I() {
singleton = new T_BESSEL_I();
}

}
public class T_BESSEL_J : Mpl.Run.Tag {
public static T_BESSEL_J singleton;
public T_BESSEL_J() : base((int)98) {}
public override string ToString() {
return "T_BESSEL_J";
}
static T_BESSEL_J() {
singleton = new T_BESSEL_J();
}

}
public class T_BESSEL_K : Mpl.Run.Tag {
public static T_BESSEL_K singleton;
public T_BESSEL_K() : base((int)99) {}
public override string ToString() {
return "T_BESSEL_K";
}
static T_BESSEL_K() {
singleton = new T_BESSEL_K();
}

}
public class T_BESSEL_Y : Mpl.Run.Tag {
public static T_BESSEL_Y singleton;
public T_BESSEL_Y() : base((int)100) {}
public override string ToString() {
return "T_BESSEL_Y";
}
static T_BESSEL_Y() {
singleton = new T_BESSEL_Y();
}

}
/// <summary>
/// Long-run code 101.
/// </summary>
public class T_AIRY_AI : Mpl.Run.Tag {
public static T_AIRY_AI singleton;
public T_AIRY_AI() : base((int)101) {}
public override string ToString() {
return "T_AIRY_AI";
}
static T_AIRY_AI() {
singleton = new T_AIRY_AI();
}

}
/// <summary>
/// Its name differs from T_AIRY_AI only by an extra underscore, yet it is a separate type with code
/// 102 and its own ToString text. Mixing the two names up selects a different tag.
/// </summary>
public class T__AIRY_AI : Mpl.Run.Tag {
public static T__AIRY_AI singleton;
public T__AIRY_AI() : base((int)102) {}
public override string ToString() {
return "T__AIRY_AI";
}
static T__AIRY_AI() {
singleton = new T__AIRY_AI();
}

}
public class T_AIRY_BI : Mpl.Run.Tag {
public static T_AIRY_BI singleton;
public T_AIRY_BI() : base((int)103) {}
public override string ToString() {
return "T_AIRY_BI";
}
static T_AIRY_BI() {
singleton = new T_AIRY_BI();
}

}
/// <summary>
/// Code 104. It pairs with T_AIRY_BI at 103 in the same way T__AIRY_AI pairs with T_AIRY_AI.
/// </summary>
public class T__AIRY_BI : Mpl.Run.Tag {
public static T__AIRY_BI singleton;
public T__AIRY_BI() : base((int)104) {}
public override string ToString() {
return "T__AIRY_BI";
}
static T__AIRY_BI() {
singleton = new T__AIRY_BI();
}

}
/// <summary>
/// Long-run code 105; T_EXP follows at 106.
/// </summary>
public class T_LAMBERTW : Mpl.Run.Tag {
public static T_LAMBERTW singleton;
public T_LAMBERTW() : base((int)105) {}
public override string ToString() {
return "T_LAMBERTW";
}
static T_LAMBERTW() {
singleton = new T_LAMBERTW();
}

}
public class T_EXP : Mpl.Run.Tag {
public static T_EXP singleton;
public T_EXP() : base((int)106) {}
public override string ToString() {
return "T_EXP";
}
static T_EXP() {
singleton = new T_EXP();
}

}
/// <summary>
/// Highest code in the file, 107, which ends the gap-free long run that starts at 0.
/// </summary>
public class T_EI : Mpl.Run.Tag {
public static T_EI singleton;
public T_EI() : base((int)107) {}
public override string ToString() {
return "T_EI";
}
static T_EI() {
singleton = new T_EI();
}

}
}
