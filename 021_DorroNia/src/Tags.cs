/*
 * Declares one Tag subclass per name. Each class hands a fixed integer to the Tag base
 * constructor, exposes a shared instance through a static singleton field, and overrides ToString
 * to return its own class name as a literal. The integers run without gaps from 108 on T_XEI to
 * 218 on T_READ_HSV_HUE, one per class, so no value repeats within this file. The classes share no
 * state with one another and need no call order. Each singleton is built by its own type's static
 * initialization before that field is first read.
 */
namespace DorroNia {
using Mpl.Run;



/// <summary>
/// T_XEI holds 108, the lowest number in the run, and every later class is exactly one above the
/// one before it. A class's position is therefore its number minus 107: T_XEI is first and T_E at
/// 109 is second.
/// </summary>
public class T_XEI : Tag {
  /// <summary>
  /// singleton is public and static but not readonly. It starts as the instance made here and stays
  /// that instance only as long as no other code assigns the field; the same holds for every
  /// singleton field below.
  /// </summary>
  public static T_XEI singleton = new T_XEI();
  /// <summary>
  /// This constructor is public and parameterless, so callers can make further T_XEI objects
  /// besides singleton. Each one passes the same 108 to Tag but is a separate object from
  /// singleton.
  /// </summary>
  public T_XEI() : base(108) {}
  /// <summary>
  /// The text is a typed literal rather than taken from the type at run time. Renaming the class
  /// changes what ToString prints only once this string is edited as well.
  /// </summary>
  public override string ToString() { return "T_XEI" ; }
}

/// <summary>
/// From here on, every class repeats the four members of T_XEI: the class deriving from Tag, a
/// singleton field, a constructor passing a fixed number and a ToString literal. Only the name and
/// the number differ.
/// </summary>
public class T_E : Tag {
  public static T_E singleton = new T_E();
  public T_E() : base(109) {}
  public override string ToString() { return "T_E" ; }
}

public class T_CONJUGATE : Tag {
  public static T_CONJUGATE singleton = new T_CONJUGATE();
  public T_CONJUGATE() : base(110) {}
  public override string ToString() { return "T_CONJUGATE" ; }
}

/// <summary>
/// T_PLUS to T_UMINUS take 111 to 116, and T_OP_ADD to T_OP_NEGATE take 118 to 123. Each of the
/// first six is exactly seven below the class at the same place in the second six; for example,
/// T_PLUS at 111 lines up with T_OP_ADD at 118.
/// </summary>
public class T_PLUS : Tag {
  public static T_PLUS singleton = new T_PLUS();
  public T_PLUS() : base(111) {}
  public override string ToString() { return "T_PLUS" ; }
}

public class T_MINUS : Tag {
  public static T_MINUS singleton = new T_MINUS();
  public T_MINUS() : base(112) {}
  public override string ToString() { return "T_MINUS" ; }
}

public class T_MULT : Tag {
  public static T_MULT singleton = new T_MULT();
  public T_MULT() : base(113) {}
  public override string ToString() { return "T_MULT" ; }
}

public class T_DIVIDE : Tag {
  public static T_DIVIDE singleton = new T_DIVIDE();
  public T_DIVIDE() : base(114) {}
  public override string ToString() { return "T_DIVIDE" ; }
}

public class T_POW : Tag {
  public static T_POW singleton = new T_POW();
  public T_POW() : base(115) {}
  public override string ToString() { return "T_POW" ; }
}

public class T_UMINUS : Tag {
  public static T_UMINUS singleton = new T_UMINUS();
  public T_UMINUS() : base(116) {}
  public override string ToString() { return "T_UMINUS" ; }
}

/// <summary>
/// T_SURD at 117 sits between those two runs of six, which is why the second run starts at 118 and
/// not 117.
/// </summary>
public class T_SURD : Tag {
  public static T_SURD singleton = new T_SURD();
  public T_SURD() : base(117) {}
  public override string ToString() { return "T_SURD" ; }
}

public class T_OP_ADD : Tag {
  public static T_OP_ADD singleton = new T_OP_ADD();
  public T_OP_ADD() : base(118) {}
  public override string ToString() { return "T_OP_ADD" ; }
}

public class T_OP_SUB : Tag {
  public static T_OP_SUB singleton = new T_OP_SUB();
  public T_OP_SUB() : base(119) {}
  public override string ToString() { return "T_OP_SUB" ; }
}

public class T_OP_MULT : Tag {
  public static T_OP_MULT singleton = new T_OP_MULT();
  public T_OP_MULT() : base(120) {}
  public override string ToString() { return "T_OP_MULT" ; }
}

public class T_OP_DIV : Tag {
  public static T_OP_DIV singleton = new T_OP_DIV();
  public T_OP_DIV() : base(121) {}
  public override string ToString() { return "T_OP_DIV" ; }
}

public class T_OP_POWER : Tag {
  public static T_OP_POWER singleton = new T_OP_POWER();
  public T_OP_POWER() : base(122) {}
  public override string ToString() { return "T_OP_POWER" ; }
}

public class T_OP_NEGATE : Tag {
  public static T_OP_NEGATE singleton = new T_OP_NEGATE();
  public T_OP_NEGATE() : base(123) {}
  public override string ToString() { return "T_OP_NEGATE" ; }
}

/// <summary>
/// T_SCALE at 124 follows T_OP_NEGATE directly. Together with T_POLAR, T_PERCENT and T_OP_APPLY it
/// fills 124 to 127.
/// </summary>
public class T_SCALE : Tag {
  public static T_SCALE singleton = new T_SCALE();
  public T_SCALE() : base(124) {}
  public override string ToString() { return "T_SCALE" ; }
}

public class T_POLAR : Tag {
  public static T_POLAR singleton = new T_POLAR();
  public T_POLAR() : base(125) {}
  public override string ToString() { return "T_POLAR" ; }
}

public class T_PERCENT : Tag {
  public static T_PERCENT singleton = new T_PERCENT();
  public T_PERCENT() : base(126) {}
  public override string ToString() { return "T_PERCENT" ; }
}

public class T_OP_APPLY : Tag {
  public static T_OP_APPLY singleton = new T_OP_APPLY();
  public T_OP_APPLY() : base(127) {}
  public override string ToString() { return "T_OP_APPLY" ; }
}

/// <summary>
/// T_CROSSPROD reaches 128, making it the 21st class, since 128 minus 107 is 21.
/// </summary>
public class T_CROSSPROD : Tag {
  public static T_CROSSPROD singleton = new T_CROSSPROD();
  public T_CROSSPROD() : base(128) {}
  public override string ToString() { return "T_CROSSPROD" ; }
}

/// <summary>
/// T_LT to T_NEQ take 129 to 134, and the T_MC_ classes with the same endings take 135 to 140 in
/// the same order. Each T_MC_ number is therefore six above its counterpart, as with T_EQ at 131
/// and T_MC_EQ at 137.
/// </summary>
public class T_LT : Tag {
  public static T_LT singleton = new T_LT();
  public T_LT() : base(129) {}
  public override string ToString() { return "T_LT" ; }
}

public class T_GT : Tag {
  public static T_GT singleton = new T_GT();
  public T_GT() : base(130) {}
  public override string ToString() { return "T_GT" ; }
}

public class T_EQ : Tag {
  public static T_EQ singleton = new T_EQ();
  public T_EQ() : base(131) {}
  public override string ToString() { return "T_EQ" ; }
}

public class T_LTEQ : Tag {
  public static T_LTEQ singleton = new T_LTEQ();
  public T_LTEQ() : base(132) {}
  public override string ToString() { return "T_LTEQ" ; }
}

public class T_GTEQ : Tag {
  public static T_GTEQ singleton = new T_GTEQ();
  public T_GTEQ() : base(133) {}
  public override string ToString() { return "T_GTEQ" ; }
}

public class T_NEQ : Tag {
  public static T_NEQ singleton = new T_NEQ();
  public T_NEQ() : base(134) {}
  public override string ToString() { return "T_NEQ" ; }
}

public class T_MC_LT : Tag {
  public static T_MC_LT singleton = new T_MC_LT();
  public T_MC_LT() : base(135) {}
  public override string ToString() { return "T_MC_LT" ; }
}

public class T_MC_GT : Tag {
  public static T_MC_GT singleton = new T_MC_GT();
  public T_MC_GT() : base(136) {}
  public override string ToString() { return "T_MC_GT" ; }
}

public class T_MC_EQ : Tag {
  public static T_MC_EQ singleton = new T_MC_EQ();
  public T_MC_EQ() : base(137) {}
  public override string ToString() { return "T_MC_EQ" ; }
}

public class T_MC_LTEQ : Tag {
  public static T_MC_LTEQ singleton = new T_MC_LTEQ();
  public T_MC_LTEQ() : base(138) {}
  public override string ToString() { return "T_MC_LTEQ" ; }
}

public class T_MC_GTEQ : Tag {
  public static T_MC_GTEQ singleton = new T_MC_GTEQ();
  public T_MC_GTEQ() : base(139) {}
  public override string ToString() { return "T_MC_GTEQ" ; }
}

public class T_MC_NEQ : Tag {
  public static T_MC_NEQ singleton = new T_MC_NEQ();
  public T_MC_NEQ() : base(140) {}
  public override string ToString() { return "T_MC_NEQ" ; }
}

/// <summary>
/// T_AND, T_OR, T_XOR and T_NOT fill 141 to 144 right after T_MC_NEQ. T_CONVOLVE and T_CONVOLVE_FN
/// follow at 145 and 146.
/// </summary>
public class T_AND : Tag {
  public static T_AND singleton = new T_AND();
  public T_AND() : base(141) {}
  public override string ToString() { return "T_AND" ; }
}

public class T_OR : Tag {
  public static T_OR singleton = new T_OR();
  public T_OR() : base(142) {}
  public override string ToString() { return "T_OR" ; }
}

public class T_XOR : Tag {
  public static T_XOR singleton = new T_XOR();
  public T_XOR() : base(143) {}
  public override string ToString() { return "T_XOR" ; }
}

public class T_NOT : Tag {
  public static T_NOT singleton = new T_NOT();
  public T_NOT() : base(144) {}
  public override string ToString() { return "T_NOT" ; }
}

public class T_CONVOLVE : Tag {
  public static T_CONVOLVE singleton = new T_CONVOLVE();
  public T_CONVOLVE() : base(145) {}
  public override string ToString() { return "T_CONVOLVE" ; }
}

public class T_CONVOLVE_FN : Tag {
  public static T_CONVOLVE_FN singleton = new T_CONVOLVE_FN();
  public T_CONVOLVE_FN() : base(146) {}
  public override string ToString() { return "T_CONVOLVE_FN" ; }
}

/// <summary>
/// The four T_IN_ classes with one-letter endings take 147 to 150 in the declared order C, Q, R, Z.
/// T_IN itself, with no ending, comes after them at 151.
/// </summary>
public class T_IN_C : Tag {
  public static T_IN_C singleton = new T_IN_C();
  public T_IN_C() : base(147) {}
  public override string ToString() { return "T_IN_C" ; }
}

public class T_IN_Q : Tag {
  public static T_IN_Q singleton = new T_IN_Q();
  public T_IN_Q() : base(148) {}
  public override string ToString() { return "T_IN_Q" ; }
}

public class T_IN_R : Tag {
  public static T_IN_R singleton = new T_IN_R();
  public T_IN_R() : base(149) {}
  public override string ToString() { return "T_IN_R" ; }
}

public class T_IN_Z : Tag {
  public static T_IN_Z singleton = new T_IN_Z();
  public T_IN_Z() : base(150) {}
  public override string ToString() { return "T_IN_Z" ; }
}

/// <summary>
/// T_IN, T_UNION, T_INTERSECT, T_SETMINUS and T_SUBSET hold 151 to 155, and the same names after a
/// doubled underscore hold 159 to 163 in the same order. Each of the second five is eight higher,
/// so T_IN at 151 and T__IN at 159 are separate types with separate numbers.
/// </summary>
public class T_IN : Tag {
  public static T_IN singleton = new T_IN();
  public T_IN() : base(151) {}
  public override string ToString() { return "T_IN" ; }
}

public class T_UNION : Tag {
  public static T_UNION singleton = new T_UNION();
  public T_UNION() : base(152) {}
  public override string ToString() { return "T_UNION" ; }
}

public class T_INTERSECT : Tag {
  public static T_INTERSECT singleton = new T_INTERSECT();
  public T_INTERSECT() : base(153) {}
  public override string ToString() { return "T_INTERSECT" ; }
}

public class T_SETMINUS : Tag {
  public static T_SETMINUS singleton = new T_SETMINUS();
  public T_SETMINUS() : base(154) {}
  public override string ToString() { return "T_SETMINUS" ; }
}

public class T_SUBSET : Tag {
  public static T_SUBSET singleton = new T_SUBSET();
  public T_SUBSET() : base(155) {}
  public override string ToString() { return "T_SUBSET" ; }
}

public class T_INTERVAL : Tag {
  public static T_INTERVAL singleton = new T_INTERVAL();
  public T_INTERVAL() : base(156) {}
  public override string ToString() { return "T_INTERVAL" ; }
}

/// <summary>
/// T_XIN at 157 and T_TENSOR_EPSILON at 158 sit between the two five-class runs. With T_INTERVAL at
/// 156, these three classes plus the five of the first run give the offset of eight: 151 plus 5
/// plus 3 is 159.
/// </summary>
public class T_XIN : Tag {
  public static T_XIN singleton = new T_XIN();
  public T_XIN() : base(157) {}
  public override string ToString() { return "T_XIN" ; }
}

public class T_TENSOR_EPSILON : Tag {
  public static T_TENSOR_EPSILON singleton = new T_TENSOR_EPSILON();
  public T_TENSOR_EPSILON() : base(158) {}
  public override string ToString() { return "T_TENSOR_EPSILON" ; }
}

/// <summary>
/// ToString keeps both underscores, so T__IN prints "T__IN" and never matches the "T_IN" printed by
/// the class at 151. Any code matching on the printed text must keep that difference.
/// </summary>
public class T__IN : Tag {
  public static T__IN singleton = new T__IN();
  public T__IN() : base(159) {}
  public override string ToString() { return "T__IN" ; }
}

public class T__UNION : Tag {
  public static T__UNION singleton = new T__UNION();
  public T__UNION() : base(160) {}
  public override string ToString() { return "T__UNION" ; }
}

public class T__INTERSECT : Tag {
  public static T__INTERSECT singleton = new T__INTERSECT();
  public T__INTERSECT() : base(161) {}
  public override string ToString() { return "T__INTERSECT" ; }
}

public class T__SETMINUS : Tag {
  public static T__SETMINUS singleton = new T__SETMINUS();
  public T__SETMINUS() : base(162) {}
  public override string ToString() { return "T__SETMINUS" ; }
}

public class T__SUBSET : Tag {
  public static T__SUBSET singleton = new T__SUBSET();
  public T__SUBSET() : base(163) {}
  public override string ToString() { return "T__SUBSET" ; }
}

/// <summary>
/// T_THE_INTEGERS, T_THE_RATIONALS, T_THE_REALS and T_THE_COMPLEXES take 164 to 167, directly after
/// T__SUBSET at 163.
/// </summary>
public class T_THE_INTEGERS : Tag {
  public static T_THE_INTEGERS singleton = new T_THE_INTEGERS();
  public T_THE_INTEGERS() : base(164) {}
  public override string ToString() { return "T_THE_INTEGERS" ; }
}

public class T_THE_RATIONALS : Tag {
  public static T_THE_RATIONALS singleton = new T_THE_RATIONALS();
  public T_THE_RATIONALS() : base(165) {}
  public override string ToString() { return "T_THE_RATIONALS" ; }
}

public class T_THE_REALS : Tag {
  public static T_THE_REALS singleton = new T_THE_REALS();
  public T_THE_REALS() : base(166) {}
  public override string ToString() { return "T_THE_REALS" ; }
}

public class T_THE_COMPLEXES : Tag {
  public static T_THE_COMPLEXES singleton = new T_THE_COMPLEXES();
  public T_THE_COMPLEXES() : base(167) {}
  public override string ToString() { return "T_THE_COMPLEXES" ; }
}

/// <summary>
/// T_ROOT through T_ROOTN fill 168 to 173 in six consecutive steps, in declaration order.
/// </summary>
public class T_ROOT : Tag {
  public static T_ROOT singleton = new T_ROOT();
  public T_ROOT() : base(168) {}
  public override string ToString() { return "T_ROOT" ; }
}

public class T_ROOT_BRACKET : Tag {
  public static T_ROOT_BRACKET singleton = new T_ROOT_BRACKET();
  public T_ROOT_BRACKET() : base(169) {}
  public override string ToString() { return "T_ROOT_BRACKET" ; }
}

public class T_SQR : Tag {
  public static T_SQR singleton = new T_SQR();
  public T_SQR() : base(170) {}
  public override string ToString() { return "T_SQR" ; }
}

public class T_SQRT : Tag {
  public static T_SQRT singleton = new T_SQRT();
  public T_SQRT() : base(171) {}
  public override string ToString() { return "T_SQRT" ; }
}

public class T_NTHROOT : Tag {
  public static T_NTHROOT singleton = new T_NTHROOT();
  public T_NTHROOT() : base(172) {}
  public override string ToString() { return "T_NTHROOT" ; }
}

public class T_ROOTN : Tag {
  public static T_ROOTN singleton = new T_ROOTN();
  public T_ROOTN() : base(173) {}
  public override string ToString() { return "T_ROOTN" ; }
}

/// <summary>
/// T_D holds 174, and T_D1 through T_D5 follow at 175 to 179. The digit in each of those names
/// equals its number minus 174; T_D3, for instance, is 177.
/// </summary>
public class T_D : Tag {
  public static T_D singleton = new T_D();
  public T_D() : base(174) {}
  public override string ToString() { return "T_D" ; }
}

public class T_D1 : Tag {
  public static T_D1 singleton = new T_D1();
  public T_D1() : base(175) {}
  public override string ToString() { return "T_D1" ; }
}

public class T_D2 : Tag {
  public static T_D2 singleton = new T_D2();
  public T_D2() : base(176) {}
  public override string ToString() { return "T_D2" ; }
}

public class T_D3 : Tag {
  public static T_D3 singleton = new T_D3();
  public T_D3() : base(177) {}
  public override string ToString() { return "T_D3" ; }
}

public class T_D4 : Tag {
  public static T_D4 singleton = new T_D4();
  public T_D4() : base(178) {}
  public override string ToString() { return "T_D4" ; }
}

public class T_D5 : Tag {
  public static T_D5 singleton = new T_D5();
  public T_D5() : base(179) {}
  public override string ToString() { return "T_D5" ; }
}

/// <summary>
/// T_DN at 180 comes right after T_D5, and T_XDN and T_XD then take 181 and 182.
/// </summary>
public class T_DN : Tag {
  public static T_DN singleton = new T_DN();
  public T_DN() : base(180) {}
  public override string ToString() { return "T_DN" ; }
}

public class T_XDN : Tag {
  public static T_XDN singleton = new T_XDN();
  public T_XDN() : base(181) {}
  public override string ToString() { return "T_XDN" ; }
}

public class T_XD : Tag {
  public static T_XD singleton = new T_XD();
  public T_XD() : base(182) {}
  public override string ToString() { return "T_XD" ; }
}

public class T_LIMIT : Tag {
  public static T_LIMIT singleton = new T_LIMIT();
  public T_LIMIT() : base(183) {}
  public override string ToString() { return "T_LIMIT" ; }
}

public class T_LIMITR : Tag {
  public static T_LIMITR singleton = new T_LIMITR();
  public T_LIMITR() : base(184) {}
  public override string ToString() { return "T_LIMITR" ; }
}

public class T_LIMITL : Tag {
  public static T_LIMITL singleton = new T_LIMITL();
  public T_LIMITL() : base(185) {}
  public override string ToString() { return "T_LIMITL" ; }
}

/// <summary>
/// The printed text keeps the lower-case u of T_MuLIMIT, so case-sensitive matching against it
/// needs that exact spelling. It holds 186, after T_LIMIT, T_LIMITR and T_LIMITL at 183 to 185.
/// </summary>
public class T_MuLIMIT : Tag {
  public static T_MuLIMIT singleton = new T_MuLIMIT();
  public T_MuLIMIT() : base(186) {}
  public override string ToString() { return "T_MuLIMIT" ; }
}

/// <summary>
/// T_SUB1 and T_SUB2 at 187 and 188 carry digits one apart, as their numbers are. Unlike the T_D
/// run, the digit here is the number minus 186.
/// </summary>
public class T_SUB1 : Tag {
  public static T_SUB1 singleton = new T_SUB1();
  public T_SUB1() : base(187) {}
  public override string ToString() { return "T_SUB1" ; }
}

public class T_SUB2 : Tag {
  public static T_SUB2 singleton = new T_SUB2();
  public T_SUB2() : base(188) {}
  public override string ToString() { return "T_SUB2" ; }
}

/// <summary>
/// T_MATCOL at 189 comes before T_MATROW at 190, so the two are one apart in that order.
/// </summary>
public class T_MATCOL : Tag {
  public static T_MATCOL singleton = new T_MATCOL();
  public T_MATCOL() : base(189) {}
  public override string ToString() { return "T_MATCOL" ; }
}

public class T_MATROW : Tag {
  public static T_MATROW singleton = new T_MATROW();
  public T_MATROW() : base(190) {}
  public override string ToString() { return "T_MATROW" ; }
}

/// <summary>
/// T_TRUE, T_FALSE, T_UNKNOWN and T_UNDEFINED hold 191 to 194 as an unbroken block of four.
/// </summary>
public class T_TRUE : Tag {
  public static T_TRUE singleton = new T_TRUE();
  public T_TRUE() : base(191) {}
  public override string ToString() { return "T_TRUE" ; }
}

public class T_FALSE : Tag {
  public static T_FALSE singleton = new T_FALSE();
  public T_FALSE() : base(192) {}
  public override string ToString() { return "T_FALSE" ; }
}

public class T_UNKNOWN : Tag {
  public static T_UNKNOWN singleton = new T_UNKNOWN();
  public T_UNKNOWN() : base(193) {}
  public override string ToString() { return "T_UNKNOWN" ; }
}

public class T_UNDEFINED : Tag {
  public static T_UNDEFINED singleton = new T_UNDEFINED();
  public T_UNDEFINED() : base(194) {}
  public override string ToString() { return "T_UNDEFINED" ; }
}

/// <summary>
/// T_LPAREN and T_RPAREN take 195 and 196, and T_LBRACKET and T_RBRACKET take 197 and 198, each
/// opening class one below its closing one. T_SET at 199 comes before T_COMMA and T_SEMI at 200 and
/// 201.
/// </summary>
public class T_LPAREN : Tag {
  public static T_LPAREN singleton = new T_LPAREN();
  public T_LPAREN() : base(195) {}
  public override string ToString() { return "T_LPAREN" ; }
}

public class T_RPAREN : Tag {
  public static T_RPAREN singleton = new T_RPAREN();
  public T_RPAREN() : base(196) {}
  public override string ToString() { return "T_RPAREN" ; }
}

public class T_LBRACKET : Tag {
  public static T_LBRACKET singleton = new T_LBRACKET();
  public T_LBRACKET() : base(197) {}
  public override string ToString() { return "T_LBRACKET" ; }
}

public class T_RBRACKET : Tag {
  public static T_RBRACKET singleton = new T_RBRACKET();
  public T_RBRACKET() : base(198) {}
  public override string ToString() { return "T_RBRACKET" ; }
}

public class T_SET : Tag {
  public static T_SET singleton = new T_SET();
  public T_SET() : base(199) {}
  public override string ToString() { return "T_SET" ; }
}

public class T_COMMA : Tag {
  public static T_COMMA singleton = new T_COMMA();
  public T_COMMA() : base(200) {}
  public override string ToString() { return "T_COMMA" ; }
}

public class T_SEMI : Tag {
  public static T_SEMI singleton = new T_SEMI();
  public T_SEMI() : base(201) {}
  public override string ToString() { return "T_SEMI" ; }
}

/// <summary>
/// T_LBRACE and T_RBRACE at 202 and 203 keep the same opening-then-closing order, one apart.
/// </summary>
public class T_LBRACE : Tag {
  public static T_LBRACE singleton = new T_LBRACE();
  public T_LBRACE() : base(202) {}
  public override string ToString() { return "T_LBRACE" ; }
}

public class T_RBRACE : Tag {
  public static T_RBRACE singleton = new T_RBRACE();
  public T_RBRACE() : base(203) {}
  public override string ToString() { return "T_RBRACE" ; }
}

/// <summary>
/// T_EVAL_AT at 204 is followed by T_FACTORIAL at 205, T_FACTORIAL2 at 206 and T_OP_FACTORIAL at
/// 207. T_FACTORIAL and T_OP_FACTORIAL are two apart, not seven like T_PLUS and T_OP_ADD.
/// </summary>
public class T_EVAL_AT : Tag {
  public static T_EVAL_AT singleton = new T_EVAL_AT();
  public T_EVAL_AT() : base(204) {}
  public override string ToString() { return "T_EVAL_AT" ; }
}

public class T_FACTORIAL : Tag {
  public static T_FACTORIAL singleton = new T_FACTORIAL();
  public T_FACTORIAL() : base(205) {}
  public override string ToString() { return "T_FACTORIAL" ; }
}

public class T_FACTORIAL2 : Tag {
  public static T_FACTORIAL2 singleton = new T_FACTORIAL2();
  public T_FACTORIAL2() : base(206) {}
  public override string ToString() { return "T_FACTORIAL2" ; }
}

public class T_OP_FACTORIAL : Tag {
  public static T_OP_FACTORIAL singleton = new T_OP_FACTORIAL();
  public T_OP_FACTORIAL() : base(207) {}
  public override string ToString() { return "T_OP_FACTORIAL" ; }
}

/// <summary>
/// T_APPENDDATA, T_APPENDPRN and T_GETWAVINFO hold 208 to 210.
/// </summary>
public class T_APPENDDATA : Tag {
  public static T_APPENDDATA singleton = new T_APPENDDATA();
  public T_APPENDDATA() : base(208) {}
  public override string ToString() { return "T_APPENDDATA" ; }
}

public class T_APPENDPRN : Tag {
  public static T_APPENDPRN singleton = new T_APPENDPRN();
  public T_APPENDPRN() : base(209) {}
  public override string ToString() { return "T_APPENDPRN" ; }
}

public class T_GETWAVINFO : Tag {
  public static T_GETWAVINFO singleton = new T_GETWAVINFO();
  public T_GETWAVINFO() : base(210) {}
  public override string ToString() { return "T_GETWAVINFO" ; }
}

/// <summary>
/// The T_READ_ classes start here and run to the end of the file. T_READ_BLUE is 211 and
/// T_READ_GREEN is 212.
/// </summary>
public class T_READ_BLUE : Tag {
  public static T_READ_BLUE singleton = new T_READ_BLUE();
  public T_READ_BLUE() : base(211) {}
  public override string ToString() { return "T_READ_BLUE" ; }
}

public class T_READ_GREEN : Tag {
  public static T_READ_GREEN singleton = new T_READ_GREEN();
  public T_READ_GREEN() : base(212) {}
  public override string ToString() { return "T_READ_GREEN" ; }
}

/// <summary>
/// T_READ_HLS at 213 is followed by the three classes whose names extend it, at 214 to 216.
/// T_READ_HSV at 217 is followed by one such class at 218.
/// </summary>
public class T_READ_HLS : Tag {
  public static T_READ_HLS singleton = new T_READ_HLS();
  public T_READ_HLS() : base(213) {}
  public override string ToString() { return "T_READ_HLS" ; }
}

public class T_READ_HLS_HUE : Tag {
  public static T_READ_HLS_HUE singleton = new T_READ_HLS_HUE();
  public T_READ_HLS_HUE() : base(214) {}
  public override string ToString() { return "T_READ_HLS_HUE" ; }
}

public class T_READ_HLS_LIGHT : Tag {
  public static T_READ_HLS_LIGHT singleton = new T_READ_HLS_LIGHT();
  public T_READ_HLS_LIGHT() : base(215) {}
  public override string ToString() { return "T_READ_HLS_LIGHT" ; }
}

public class T_READ_HLS_SAT : Tag {
  public static T_READ_HLS_SAT singleton = new T_READ_HLS_SAT();
  public T_READ_HLS_SAT() : base(216) {}
  public override string ToString() { return "T_READ_HLS_SAT" ; }
}

public class T_READ_HSV : Tag {
  public static T_READ_HSV singleton = new T_READ_HSV();
  public T_READ_HSV() : base(217) {}
  public override string ToString() { return "T_READ_HSV" ; }
}

/// <summary>
/// T_READ_HSV_HUE is last at 218, which makes the count 218 minus 108 plus 1, or 111 classes. A
/// class appended to continue the run would take 219.
/// </summary>
public class T_READ_HSV_HUE : Tag {
  public static T_READ_HSV_HUE singleton = new T_READ_HSV_HUE();
  public T_READ_HSV_HUE() : base(218) {}
  public override string ToString() { return "T_READ_HSV_HUE" ; }
}

}
