/*
 * Declares a run of Tag subclasses, each passing a fixed integer to the Tag base constructor and
 * returning its own class name from ToString. The integers run 219 through 305 in declaration
 * order, with no gaps or repeats. Every T_ type exposes a static singleton made by its field
 * initializer, so callers can share one instance, though the public constructors still allow more.
 * Op is the one Tag here that holds a value: all Op instances pass the same 305 and differ only in
 * Field1. LexState and LexResult are plain holders of three and two object fields, not Tags, whose
 * ToString assembles a parenthesized form through nested DynamicType.MplConcat3 calls.
 */
using Mpl.Run;
namespace DorroNia {
    /// <summary>
    /// T_READ_HSV_SAT opens the run at 219, the lowest number any type in this document passes to
    /// Tag; each later class is one higher in declaration order.
    /// </summary>
    public class T_READ_HSV_SAT : Tag {

        /// <summary>
        /// The static field initializer creates this instance before the field is first read. Every
        /// reader then gets the same object unless the field is assigned again.
        /// </summary>
        public static T_READ_HSV_SAT singleton = new T_READ_HSV_SAT();

        /// <summary>
        /// 219 goes to the Tag constructor. No other type here passes 219, so this type differs
        /// from its 86 neighbours by number as well as by class.
        /// </summary>
        public T_READ_HSV_SAT() : base(219) {
        }

        public override string ToString() {
            // The text is a string literal, not nameof, so renaming the class leaves this output
            // unchanged unless the literal is edited as well.
            return "T_READ_HSV_SAT";
        }
    }
    /// <summary>
    /// T_READ_HSV_VALUE takes 220. Each number is written out by hand, so moving a declaration does
    /// not renumber it.
    /// </summary>
    public class T_READ_HSV_VALUE : Tag {

        public static T_READ_HSV_VALUE singleton = new T_READ_HSV_VALUE();

        public T_READ_HSV_VALUE() : base(220) {
        }

        public override string ToString() {
            return "T_READ_HSV_VALUE";
        }
    }
    /// <summary>
    /// T_READ_HUE passes 221, between T_READ_HSV_VALUE at 220 and T_READ_IMAGE at 222.
    /// </summary>
    public class T_READ_HUE : Tag {

        public static T_READ_HUE singleton = new T_READ_HUE();

        public T_READ_HUE() : base(221) {
        }

        public override string ToString() {
            return "T_READ_HUE";
        }
    }
    /// <summary>
    /// T_READ_IMAGE passes 222, and T_READ_LIGHT follows at 223.
    /// </summary>
    public class T_READ_IMAGE : Tag {

        public static T_READ_IMAGE singleton = new T_READ_IMAGE();

        public T_READ_IMAGE() : base(222) {
        }

        public override string ToString() {
            return "T_READ_IMAGE";
        }
    }
    public class T_READ_LIGHT : Tag {

        public static T_READ_LIGHT singleton = new T_READ_LIGHT();

        public T_READ_LIGHT() : base(223) {
        }

        public override string ToString() {
            return "T_READ_LIGHT";
        }
    }
    /// <summary>
    /// T_READ_RED at 224 and T_READ_VALUE at 225 end the READ_ names that have an underscore after
    /// READ.
    /// </summary>
    public class T_READ_RED : Tag {

        public static T_READ_RED singleton = new T_READ_RED();

        public T_READ_RED() : base(224) {
        }

        public override string ToString() {
            return "T_READ_RED";
        }
    }
    public class T_READ_VALUE : Tag {

        public static T_READ_VALUE singleton = new T_READ_VALUE();

        public T_READ_VALUE() : base(225) {
        }

        public override string ToString() {
            return "T_READ_VALUE";
        }
    }
    /// <summary>
    /// T_READBIN at 226 has no underscore after READ, unlike T_READ_HUE. ToString returns the name
    /// exactly as spelled, so any text compared against it must match that spelling.
    /// </summary>
    public class T_READBIN : Tag {

        public static T_READBIN singleton = new T_READBIN();

        public T_READBIN() : base(226) {
        }

        public override string ToString() {
            return "T_READBIN";
        }
    }
    public class T_READBMP : Tag {

        public static T_READBMP singleton = new T_READBMP();

        public T_READBMP() : base(227) {
        }

        public override string ToString() {
            return "T_READBMP";
        }
    }
    public class T_READCSV : Tag {

        public static T_READCSV singleton = new T_READCSV();

        public T_READCSV() : base(228) {
        }

        public override string ToString() {
            return "T_READCSV";
        }
    }
    public class T_READDATA : Tag {

        public static T_READDATA singleton = new T_READDATA();

        public T_READDATA() : base(229) {
        }

        public override string ToString() {
            return "T_READDATA";
        }
    }
    public class T_READEXCEL : Tag {

        public static T_READEXCEL singleton = new T_READEXCEL();

        public T_READEXCEL() : base(230) {
        }

        public override string ToString() {
            return "T_READEXCEL";
        }
    }
    /// <summary>
    /// T_READFILE passes 231, in the middle of the READ names that have no underscore, which run
    /// from 226 to 236.
    /// </summary>
    public class T_READFILE : Tag {

        public static T_READFILE singleton = new T_READFILE();

        public T_READFILE() : base(231) {
        }

        public override string ToString() {
            return "T_READFILE";
        }
    }
    public class T_READPRN : Tag {

        public static T_READPRN singleton = new T_READPRN();

        public T_READPRN() : base(232) {
        }

        public override string ToString() {
            return "T_READPRN";
        }
    }
    public class T_READRAW : Tag {

        public static T_READRAW singleton = new T_READRAW();

        public T_READRAW() : base(233) {
        }

        public override string ToString() {
            return "T_READRAW";
        }
    }
    public class T_READRGB : Tag {

        public static T_READRGB singleton = new T_READRGB();

        public T_READRGB() : base(234) {
        }

        public override string ToString() {
            return "T_READRGB";
        }
    }
    public class T_READTEXT : Tag {

        public static T_READTEXT singleton = new T_READTEXT();

        public T_READTEXT() : base(235) {
        }

        public override string ToString() {
            return "T_READTEXT";
        }
    }
    /// <summary>
    /// T_READWAV at 236 is the last READ-named tag; the WRITE-named ones start right after it at
    /// 237.
    /// </summary>
    public class T_READWAV : Tag {

        public static T_READWAV singleton = new T_READWAV();

        public T_READWAV() : base(236) {
        }

        public override string ToString() {
            return "T_READWAV";
        }
    }
    /// <summary>
    /// T_WRITE_HLS at 237 and T_WRITE_HSV at 238 are the only WRITE names with an underscore. The
    /// plain WRITE names follow from 239.
    /// </summary>
    public class T_WRITE_HLS : Tag {

        public static T_WRITE_HLS singleton = new T_WRITE_HLS();

        public T_WRITE_HLS() : base(237) {
        }

        public override string ToString() {
            return "T_WRITE_HLS";
        }
    }
    public class T_WRITE_HSV : Tag {

        public static T_WRITE_HSV singleton = new T_WRITE_HSV();

        public T_WRITE_HSV() : base(238) {
        }

        public override string ToString() {
            return "T_WRITE_HSV";
        }
    }
    /// <summary>
    /// T_WRITEBIN passes 239, the first of the WRITE names without an underscore, which end at 249.
    /// </summary>
    public class T_WRITEBIN : Tag {

        public static T_WRITEBIN singleton = new T_WRITEBIN();

        public T_WRITEBIN() : base(239) {
        }

        public override string ToString() {
            return "T_WRITEBIN";
        }
    }
    public class T_WRITEBMP : Tag {

        public static T_WRITEBMP singleton = new T_WRITEBMP();

        public T_WRITEBMP() : base(240) {
        }

        public override string ToString() {
            return "T_WRITEBMP";
        }
    }
    public class T_WRITECSV : Tag {

        public static T_WRITECSV singleton = new T_WRITECSV();

        public T_WRITECSV() : base(241) {
        }

        public override string ToString() {
            return "T_WRITECSV";
        }
    }
    public class T_WRITEDATA : Tag {

        public static T_WRITEDATA singleton = new T_WRITEDATA();

        public T_WRITEDATA() : base(242) {
        }

        public override string ToString() {
            return "T_WRITEDATA";
        }
    }
    public class T_WRITEEXCEL : Tag {

        public static T_WRITEEXCEL singleton = new T_WRITEEXCEL();

        public T_WRITEEXCEL() : base(243) {
        }

        public override string ToString() {
            return "T_WRITEEXCEL";
        }
    }
    public class T_WRITEFILE : Tag {

        public static T_WRITEFILE singleton = new T_WRITEFILE();

        public T_WRITEFILE() : base(244) {
        }

        public override string ToString() {
            return "T_WRITEFILE";
        }
    }
    public class T_WRITEPRN : Tag {

        public static T_WRITEPRN singleton = new T_WRITEPRN();

        public T_WRITEPRN() : base(245) {
        }

        public override string ToString() {
            return "T_WRITEPRN";
        }
    }
    public class T_WRITERAW : Tag {

        public static T_WRITERAW singleton = new T_WRITERAW();

        public T_WRITERAW() : base(246) {
        }

        public override string ToString() {
            return "T_WRITERAW";
        }
    }
    public class T_WRITERGB : Tag {

        public static T_WRITERGB singleton = new T_WRITERGB();

        public T_WRITERGB() : base(247) {
        }

        public override string ToString() {
            return "T_WRITERGB";
        }
    }
    public class T_WRITETEXT : Tag {

        public static T_WRITETEXT singleton = new T_WRITETEXT();

        public T_WRITETEXT() : base(248) {
        }

        public override string ToString() {
            return "T_WRITETEXT";
        }
    }
    /// <summary>
    /// T_WRITEWAV at 249 closes the WRITE run, and T_AS_I4 follows at 250.
    /// </summary>
    public class T_WRITEWAV : Tag {

        public static T_WRITEWAV singleton = new T_WRITEWAV();

        public T_WRITEWAV() : base(249) {
        }

        public override string ToString() {
            return "T_WRITEWAV";
        }
    }
    /// <summary>
    /// T_AS_I4 passes 250. The four AS tags take 250 to 253 in the order I4, F8, STRING, BOOL.
    /// </summary>
    public class T_AS_I4 : Tag {

        public static T_AS_I4 singleton = new T_AS_I4();

        public T_AS_I4() : base(250) {
        }

        public override string ToString() {
            return "T_AS_I4";
        }
    }
    public class T_AS_F8 : Tag {

        public static T_AS_F8 singleton = new T_AS_F8();

        public T_AS_F8() : base(251) {
        }

        public override string ToString() {
            return "T_AS_F8";
        }
    }
    public class T_AS_STRING : Tag {

        public static T_AS_STRING singleton = new T_AS_STRING();

        public T_AS_STRING() : base(252) {
        }

        public override string ToString() {
            return "T_AS_STRING";
        }
    }
    public class T_AS_BOOL : Tag {

        public static T_AS_BOOL singleton = new T_AS_BOOL();

        public T_AS_BOOL() : base(253) {
        }

        public override string ToString() {
            return "T_AS_BOOL";
        }
    }
    /// <summary>
    /// T_CLR_VEC passes 254, and T_BV follows at 255.
    /// </summary>
    public class T_CLR_VEC : Tag {

        public static T_CLR_VEC singleton = new T_CLR_VEC();

        public T_CLR_VEC() : base(254) {
        }

        public override string ToString() {
            return "T_CLR_VEC";
        }
    }
    public class T_BV : Tag {

        public static T_BV singleton = new T_BV();

        public T_BV() : base(255) {
        }

        public override string ToString() {
            return "T_BV";
        }
    }
    /// <summary>
    /// T_AND_ at 256 and T_OP_AND at 259 are separate types with separate numbers. The trailing
    /// underscore is part of both the class name and the ToString text.
    /// </summary>
    public class T_AND_ : Tag {

        public static T_AND_ singleton = new T_AND_();

        public T_AND_() : base(256) {
        }

        public override string ToString() {
            return "T_AND_";
        }
    }
    public class T_OR_ : Tag {

        public static T_OR_ singleton = new T_OR_();

        public T_OR_() : base(257) {
        }

        public override string ToString() {
            return "T_OR_";
        }
    }
    public class T_XOR_ : Tag {

        public static T_XOR_ singleton = new T_XOR_();

        public T_XOR_() : base(258) {
        }

        public override string ToString() {
            return "T_XOR_";
        }
    }
    /// <summary>
    /// T_OP_AND at 259 opens four OP tags, 259 to 262: AND, OR, NOT and XOR. The
    /// underscore-suffixed group at 256 to 258 has only AND, OR and XOR.
    /// </summary>
    public class T_OP_AND : Tag {

        public static T_OP_AND singleton = new T_OP_AND();

        public T_OP_AND() : base(259) {
        }

        public override string ToString() {
            return "T_OP_AND";
        }
    }
    public class T_OP_OR : Tag {

        public static T_OP_OR singleton = new T_OP_OR();

        public T_OP_OR() : base(260) {
        }

        public override string ToString() {
            return "T_OP_OR";
        }
    }
    public class T_OP_NOT : Tag {

        public static T_OP_NOT singleton = new T_OP_NOT();

        public T_OP_NOT() : base(261) {
        }

        public override string ToString() {
            return "T_OP_NOT";
        }
    }
    public class T_OP_XOR : Tag {

        public static T_OP_XOR singleton = new T_OP_XOR();

        public T_OP_XOR() : base(262) {
        }

        public override string ToString() {
            return "T_OP_XOR";
        }
    }
    /// <summary>
    /// T_SIGNUM0 passes 263, and T_SIGN_IM follows at 264.
    /// </summary>
    public class T_SIGNUM0 : Tag {

        public static T_SIGNUM0 singleton = new T_SIGNUM0();

        public T_SIGNUM0() : base(263) {
        }

        public override string ToString() {
            return "T_SIGNUM0";
        }
    }
    public class T_SIGN_IM : Tag {

        public static T_SIGN_IM singleton = new T_SIGN_IM();

        public T_SIGN_IM() : base(264) {
        }

        public override string ToString() {
            return "T_SIGN_IM";
        }
    }
    /// <summary>
    /// T_DIRAC at 265 and T_XDIRAC at 266 are distinct types despite the shared stem.
    /// </summary>
    public class T_DIRAC : Tag {

        public static T_DIRAC singleton = new T_DIRAC();

        public T_DIRAC() : base(265) {
        }

        public override string ToString() {
            return "T_DIRAC";
        }
    }
    public class T_XDIRAC : Tag {

        public static T_XDIRAC singleton = new T_XDIRAC();

        public T_XDIRAC() : base(266) {
        }

        public override string ToString() {
            return "T_XDIRAC";
        }
    }
    /// <summary>
    /// T_RE passes 267, and T_IM follows at 268.
    /// </summary>
    public class T_RE : Tag {

        public static T_RE singleton = new T_RE();

        public T_RE() : base(267) {
        }

        public override string ToString() {
            return "T_RE";
        }
    }
    public class T_IM : Tag {

        public static T_IM singleton = new T_IM();

        public T_IM() : base(268) {
        }

        public override string ToString() {
            return "T_IM";
        }
    }
    /// <summary>
    /// T_LOG at 269 and T_XLOG at 270 are separate types, as are T_LN at 271 and T_XPSI at 272.
    /// </summary>
    public class T_LOG : Tag {

        public static T_LOG singleton = new T_LOG();

        public T_LOG() : base(269) {
        }

        public override string ToString() {
            return "T_LOG";
        }
    }
    public class T_XLOG : Tag {

        public static T_XLOG singleton = new T_XLOG();

        public T_XLOG() : base(270) {
        }

        public override string ToString() {
            return "T_XLOG";
        }
    }
    public class T_LN : Tag {

        public static T_LN singleton = new T_LN();

        public T_LN() : base(271) {
        }

        public override string ToString() {
            return "T_LN";
        }
    }
    public class T_XPSI : Tag {

        public static T_XPSI singleton = new T_XPSI();

        public T_XPSI() : base(272) {
        }

        public override string ToString() {
            return "T_XPSI";
        }
    }
    /// <summary>
    /// T_MOD_DIV passes 273, and T_MOD_REM follows at 274.
    /// </summary>
    public class T_MOD_DIV : Tag {

        public static T_MOD_DIV singleton = new T_MOD_DIV();

        public T_MOD_DIV() : base(273) {
        }

        public override string ToString() {
            return "T_MOD_DIV";
        }
    }
    public class T_MOD_REM : Tag {

        public static T_MOD_REM singleton = new T_MOD_REM();

        public T_MOD_REM() : base(274) {
        }

        public override string ToString() {
            return "T_MOD_REM";
        }
    }
    /// <summary>
    /// T_ZSEQ at 275 has no underscore after Z, while T_Z_SEQIN at 276 and T_Z_SEQGEN at 277 do.
    /// </summary>
    public class T_ZSEQ : Tag {

        public static T_ZSEQ singleton = new T_ZSEQ();

        public T_ZSEQ() : base(275) {
        }

        public override string ToString() {
            return "T_ZSEQ";
        }
    }
    public class T_Z_SEQIN : Tag {

        public static T_Z_SEQIN singleton = new T_Z_SEQIN();

        public T_Z_SEQIN() : base(276) {
        }

        public override string ToString() {
            return "T_Z_SEQIN";
        }
    }
    public class T_Z_SEQGEN : Tag {

        public static T_Z_SEQGEN singleton = new T_Z_SEQGEN();

        public T_Z_SEQGEN() : base(277) {
        }

        public override string ToString() {
            return "T_Z_SEQGEN";
        }
    }
    /// <summary>
    /// From here to 289 the types come in pairs: the name without an underscore after Z takes the
    /// even number and its underscored partner the next odd one. Here T_ZHULL is 278 and T_Z_HULL
    /// is 279, and their ToString results differ by that one underscore.
    /// </summary>
    public class T_ZHULL : Tag {

        public static T_ZHULL singleton = new T_ZHULL();

        public T_ZHULL() : base(278) {
        }

        public override string ToString() {
            return "T_ZHULL";
        }
    }
    public class T_Z_HULL : Tag {

        public static T_Z_HULL singleton = new T_Z_HULL();

        public T_Z_HULL() : base(279) {
        }

        public override string ToString() {
            return "T_Z_HULL";
        }
    }
    /// <summary>
    /// T_ZASSUMING is 280 and T_Z_ASSUMING is 281, following the even and odd pairing.
    /// </summary>
    public class T_ZASSUMING : Tag {

        public static T_ZASSUMING singleton = new T_ZASSUMING();

        public T_ZASSUMING() : base(280) {
        }

        public override string ToString() {
            return "T_ZASSUMING";
        }
    }
    public class T_Z_ASSUMING : Tag {

        public static T_Z_ASSUMING singleton = new T_Z_ASSUMING();

        public T_Z_ASSUMING() : base(281) {
        }

        public override string ToString() {
            return "T_Z_ASSUMING";
        }
    }
    /// <summary>
    /// T_ZIMPLIES is 282 and T_Z_IMPLIES is 283.
    /// </summary>
    public class T_ZIMPLIES : Tag {

        public static T_ZIMPLIES singleton = new T_ZIMPLIES();

        public T_ZIMPLIES() : base(282) {
        }

        public override string ToString() {
            return "T_ZIMPLIES";
        }
    }
    public class T_Z_IMPLIES : Tag {

        public static T_Z_IMPLIES singleton = new T_Z_IMPLIES();

        public T_Z_IMPLIES() : base(283) {
        }

        public override string ToString() {
            return "T_Z_IMPLIES";
        }
    }
    /// <summary>
    /// T_ZEQUIV is 284 and T_Z_EQUIV is 285.
    /// </summary>
    public class T_ZEQUIV : Tag {

        public static T_ZEQUIV singleton = new T_ZEQUIV();

        public T_ZEQUIV() : base(284) {
        }

        public override string ToString() {
            return "T_ZEQUIV";
        }
    }
    public class T_Z_EQUIV : Tag {

        public static T_Z_EQUIV singleton = new T_Z_EQUIV();

        public T_Z_EQUIV() : base(285) {
        }

        public override string ToString() {
            return "T_Z_EQUIV";
        }
    }
    /// <summary>
    /// T_FNEST at 286 pairs with T_Z_FNEST at 287, even though the first name has no Z at all.
    /// </summary>
    public class T_FNEST : Tag {

        public static T_FNEST singleton = new T_FNEST();

        public T_FNEST() : base(286) {
        }

        public override string ToString() {
            return "T_FNEST";
        }
    }
    public class T_Z_FNEST : Tag {

        public static T_Z_FNEST singleton = new T_Z_FNEST();

        public T_Z_FNEST() : base(287) {
        }

        public override string ToString() {
            return "T_Z_FNEST";
        }
    }
    /// <summary>
    /// T_FCONCAT at 288 and T_Z_FCONCAT at 289 end the paired stretch.
    /// </summary>
    public class T_FCONCAT : Tag {

        public static T_FCONCAT singleton = new T_FCONCAT();

        public T_FCONCAT() : base(288) {
        }

        public override string ToString() {
            return "T_FCONCAT";
        }
    }
    public class T_Z_FCONCAT : Tag {

        public static T_Z_FCONCAT singleton = new T_Z_FCONCAT();

        public T_Z_FCONCAT() : base(289) {
        }

        public override string ToString() {
            return "T_Z_FCONCAT";
        }
    }
    /// <summary>
    /// T_HOLD passes 290 and is followed by T_NULL at 291.
    /// </summary>
    public class T_HOLD : Tag {

        public static T_HOLD singleton = new T_HOLD();

        public T_HOLD() : base(290) {
        }

        public override string ToString() {
            return "T_HOLD";
        }
    }
    /// <summary>
    /// T_NULL is an ordinary object: once initialized, its singleton field holds a non-null
    /// reference like every other tag here.
    /// </summary>
    public class T_NULL : Tag {

        public static T_NULL singleton = new T_NULL();

        public T_NULL() : base(291) {
        }

        public override string ToString() {
            return "T_NULL";
        }
    }
    public class T_REALLY : Tag {

        public static T_REALLY singleton = new T_REALLY();

        public T_REALLY() : base(292) {
        }

        public override string ToString() {
            return "T_REALLY";
        }
    }
    /// <summary>
    /// T_ERROR passes 293, between T_REALLY at 292 and T_MC_DISP_NUM at 294.
    /// </summary>
    public class T_ERROR : Tag {

        public static T_ERROR singleton = new T_ERROR();

        public T_ERROR() : base(293) {
        }

        public override string ToString() {
            return "T_ERROR";
        }
    }
    /// <summary>
    /// T_MC_DISP_NUM at 294 begins five MC-prefixed tags, which run to T_MC_GLOBAL at 298.
    /// </summary>
    public class T_MC_DISP_NUM : Tag {

        public static T_MC_DISP_NUM singleton = new T_MC_DISP_NUM();

        public T_MC_DISP_NUM() : base(294) {
        }

        public override string ToString() {
            return "T_MC_DISP_NUM";
        }
    }
    public class T_MC_DISP_SYM : Tag {

        public static T_MC_DISP_SYM singleton = new T_MC_DISP_SYM();

        public T_MC_DISP_SYM() : base(295) {
        }

        public override string ToString() {
            return "T_MC_DISP_SYM";
        }
    }
    public class T_MC_ASSIGN : Tag {

        public static T_MC_ASSIGN singleton = new T_MC_ASSIGN();

        public T_MC_ASSIGN() : base(296) {
        }

        public override string ToString() {
            return "T_MC_ASSIGN";
        }
    }
    public class T_MC_DEFINE : Tag {

        public static T_MC_DEFINE singleton = new T_MC_DEFINE();

        public T_MC_DEFINE() : base(297) {
        }

        public override string ToString() {
            return "T_MC_DEFINE";
        }
    }
    public class T_MC_GLOBAL : Tag {

        public static T_MC_GLOBAL singleton = new T_MC_GLOBAL();

        public T_MC_GLOBAL() : base(298) {
        }

        public override string ToString() {
            return "T_MC_GLOBAL";
        }
    }
    /// <summary>
    /// T_HIDDEN passes 299, and T_AXIOM_RESULT follows at 300.
    /// </summary>
    public class T_HIDDEN : Tag {

        public static T_HIDDEN singleton = new T_HIDDEN();

        public T_HIDDEN() : base(299) {
        }

        public override string ToString() {
            return "T_HIDDEN";
        }
    }
    public class T_AXIOM_RESULT : Tag {

        public static T_AXIOM_RESULT singleton = new T_AXIOM_RESULT();

        public T_AXIOM_RESULT() : base(300) {
        }

        public override string ToString() {
            return "T_AXIOM_RESULT";
        }
    }
    /// <summary>
    /// T_CONVERT passes 301, and T_PRIME_FACTOR follows at 302.
    /// </summary>
    public class T_CONVERT : Tag {

        public static T_CONVERT singleton = new T_CONVERT();

        public T_CONVERT() : base(301) {
        }

        public override string ToString() {
            return "T_CONVERT";
        }
    }
    public class T_PRIME_FACTOR : Tag {

        public static T_PRIME_FACTOR singleton = new T_PRIME_FACTOR();

        public T_PRIME_FACTOR() : base(302) {
        }

        public override string ToString() {
            return "T_PRIME_FACTOR";
        }
    }
    public class T_SQUARE_MATRIX : Tag {

        public static T_SQUARE_MATRIX singleton = new T_SQUARE_MATRIX();

        public T_SQUARE_MATRIX() : base(303) {
        }

        public override string ToString() {
            return "T_SQUARE_MATRIX";
        }
    }
    /// <summary>
    /// T_RECTANGULAR_MATRIX at 304 is the last singleton tag. Only Op's 305 is higher.
    /// </summary>
    public class T_RECTANGULAR_MATRIX : Tag {

        public static T_RECTANGULAR_MATRIX singleton = new T_RECTANGULAR_MATRIX();

        public T_RECTANGULAR_MATRIX() : base(304) {
        }

        public override string ToString() {
            return "T_RECTANGULAR_MATRIX";
        }
    }
    /// <summary>
    /// Op has no singleton, because each instance carries its own Field1. Every Op passes the same
    /// 305, so the number alone does not tell two Ops apart.
    /// </summary>
    public class Op : Tag {

        public Op(object @as) : base(305) {
            this.Field1 = @as;
        }

        /// <summary>
        /// The field is public and writable, and ToString reads its value at call time.
        /// </summary>
        public object Field1;

        public override string ToString() {
            // The three pieces reach MplConcat3 in display order: the opening text, then Field1,
            // then the closing parenthesis. Field1 is passed as object, so MplConcat3 decides how
            // non-string values and null appear.
            return DynamicType.MplConcat3("(Op ", Field1, ")");
        }
    }
    /// <summary>
    /// LexState does not derive from Tag, so it carries no number. Its three untyped fields are set
    /// only by the constructor or by direct assignment.
    /// </summary>
    public class LexState {

        public LexState(object @as, object by, object @do) {
            this.Field1 = @as;
            this.Field2 = by;
            this.Field3 = @do;
        }

        /// <summary>
        /// All three fields are typed object, so nothing here checks what they hold, and readers
        /// must cast.
        /// </summary>
        public object Field1;
        public object Field2;
        public object Field3;

        public override string ToString() {
            // The innermost call gets the opening text, Field1 and a space. Its result becomes the
            // first argument of the middle call, which adds Field2 and a space, and the outer call
            // adds Field3 and the closing parenthesis. A fourth field would need one more wrapping
            // call.
            return DynamicType.MplConcat3(DynamicType.MplConcat3(DynamicType.MplConcat3("(LexState ", Field1, " "), Field2, " "), Field3, ")");
        }
    }
    /// <summary>
    /// LexResult is the two-field counterpart of LexState and likewise has no Tag base.
    /// </summary>
    public class LexResult {

        /// <summary>
        /// The arguments go to Field1 and Field2 in parameter order, with no checks, so null is
        /// accepted.
        /// </summary>
        public LexResult(object @as, object by) {
            this.Field1 = @as;
            this.Field2 = by;
        }

        public object Field1;
        public object Field2;

        public override string ToString() {
            // Two nested calls: the inner one joins the opening text, Field1 and a space, and the
            // outer one adds Field2 and the closing parenthesis.
            return DynamicType.MplConcat3(DynamicType.MplConcat3("(LexResult ", Field1, " "), Field2, ")");
        }
    }
}
