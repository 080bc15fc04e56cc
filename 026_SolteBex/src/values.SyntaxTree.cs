/*
 * Defines syntax-tree node classes, each a Mpl.Run.Tag subclass with a numeric tag from 0 to 15,
 * and tree walks that dispatch on that tag. betaReduce substitutes a replacement for occurrences
 * of a variable: it builds a new node at each level and recurses into child lists, matrices and
 * pairs. freeOf reports whether a variable does not occur free. Both walks stop at a lambda whose
 * parameters contain the variable. Results follow the runtime's truth convention: null is false
 * and Mpl.Run.True.singleton is true. The static constructor wraps these methods as function
 * values so they can be passed to map and allTrue.
 */
namespace SolteBex{
public partial class values{
public static object betaReduce(object variable,object replacement,object expr){
// env packs both values so one closure can carry them; betaReduceIn reads them back by position,
// index 0 as the variable and index 1 as the replacement.
object[] env=new object[]{variable,replacement};
// The whole expression is compared first, so an expression equal to the variable is replaced
// before its tag is examined.
if(expr_eq(expr,variable)!=null){
return replacement;
}
switch(((Mpl.Run.Tag)expr).m_tag){
case 1:
{
Seq seq=(Seq)expr;
// The closure binds env to aw, which wraps betaReduceIn, giving a one-argument function that map
// applies to each item; the other list-holding cases reuse this pattern.
return (object)new Seq((object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)seq.Field1));
}
case 2:
{
Parens parens=(Parens)expr;
return (object)new Parens((object)betaReduceIn(env,(object)parens.Field1));
}
case 3:
{
SMat mat=(SMat)expr;
return (object)new SMat((object)smap_1((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)mat.Field1));
}
case 4:
{
App app=(App)expr;
return (object)new App((object)betaReduceIn(env,(object)app.Field1),(object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)app.Field2));
}
case 5:
{
SLam lam=(SLam)expr;
// If the variable is among this lambda's parameters it is bound inside, so the body is not touched
// and a new SLam with the same fields is returned.
if(expr_in(variable,lam.Field1)!=null){
return (object)new SLam((object)lam.Field1,(object)lam.Field2);
}
return (object)new SLam((object)lam.Field1,(object)betaReduceIn(env,(object)lam.Field2));
}
case 6:
{
SList list=(SList)expr;
return (object)new SList((object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)list.Field1));
}
case 7:
{
SPiecewise piecewise=(SPiecewise)expr;
object reduce=(object)Mpl.Run.Function.closure<object[]>(aw,env,2);
// Each piece is a two-element pair. ax wraps mapPair, so binding reduce to it turns a piece [c, v]
// into [reduce(c), reduce(v)].
return (object)new SPiecewise((object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object>(ax,reduce,2),(object)piecewise.Field1));
}
case 8:
{
Progn progn=(Progn)expr;
return (object)new Progn((object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)progn.Field1));
}
case 9:
{
NLam nlam=(NLam)expr;
// The first field is kept as is; only the second field's list is substituted.
return (object)new NLam((object)nlam.Field1,(object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)nlam.Field2));
}
case 10:
{
SNPair pair=(SNPair)expr;
// Only the first field is reduced; the second is copied unchanged.
return (object)new SNPair((object)betaReduceIn(env,(object)pair.Field1),(object)pair.Field2);
}
case 11:
{
SVec vec=(SVec)expr;
return (object)new SVec((object)betaReduceIn(env,(object)vec.Field1),(object)MplPrelude.values.map((object)Mpl.Run.Function.closure<object[]>(aw,env,2),(object)vec.Field2));
}
case 14:
{
SRaw raw=(SRaw)expr;
// Substitution does not enter SRaw's fields, whereas freeOf parses them before checking.
return (object)new SRaw((object)raw.Field1,(object)raw.Field2);
}
case 12:
case 13:
case 15:
// Tags 12, 13 and 15 (SVec1, SVec2, SAxiomTop) have no substitution rule and raise AppException.
throw new Mpl.Run.AppException("pattern match exception");
case 0:
// Tag 0 and any tag not listed above land here, and the cast to Literal throws
// InvalidCastException for any other class.
default:
{
Literal literal=(Literal)expr;
object token=literal.Field1;
int tokenTag=((Mpl.Run.Tag)token).m_tag;
// A token with tag 2 must be a DorroNia.LabeledId, or the cast throws.
if(tokenTag==2){
DorroNia.LabeledId labeledId=(DorroNia.LabeledId)token;
if(expr_eq(expr,variable)!=null){
return replacement;
}
return expr;
}
// Tag 0 and tags 3 through 305 are returned unchanged without comparing them to the variable.
if(tokenTag==0||(tokenTag>=3&&tokenTag<=305)){
return expr;
}
// The remaining token tags, 1 and anything above 305, must be DorroNia.Id, or the cast throws.
DorroNia.Id id=(DorroNia.Id)token;
if(expr_eq(expr,variable)!=null){
return replacement;
}
return expr;
}
}
}
/// <summary>
/// Adapts the packed env array to betaReduce's three parameters; its signature matches the
/// F&lt;object,object[],object&gt; wrapper stored in aw.
/// </summary>
public static object betaReduceIn(object[] env,object expr){
return betaReduce(env[0],env[1],expr);
}
/// <summary>
/// pair must be a two-element object[]; the function is called once on each item and the results go
/// into a new array.
/// </summary>
public static object mapPair(object function,object pair){
object[] items=(object[])pair;
return (object)new object[]{((Mpl.Run.Function)function).Call_1<object,object>(items[0]),((Mpl.Run.Function)function).Call_1<object,object>(items[1])};
}
/// <summary>
/// Tags 12, 13 and 15 all map to "Other". Tag 0 and unlisted tags give "Literal" only if the object
/// is a Literal; otherwise the cast throws.
/// </summary>
public static object typeOf(object expr){
switch(((Mpl.Run.Tag)expr).m_tag){
case 1:
{
Seq seq=(Seq)expr;
return (object)"Seq";
}
case 2:
{
Parens parens=(Parens)expr;
return (object)"Parens";
}
case 3:
{
SMat mat=(SMat)expr;
return (object)"SMat";
}
case 4:
{
App app=(App)expr;
return (object)"App";
}
case 5:
{
SLam lam=(SLam)expr;
return (object)"SLam";
}
case 6:
{
SList list=(SList)expr;
return (object)"SList";
}
case 7:
{
SPiecewise piecewise=(SPiecewise)expr;
return (object)"SPiecewise";
}
case 8:
{
Progn progn=(Progn)expr;
return (object)"Progn";
}
case 9:
{
NLam nlam=(NLam)expr;
return (object)"NLam";
}
case 10:
{
SNPair pair=(SNPair)expr;
return (object)"SNPair";
}
case 11:
{
SVec vec=(SVec)expr;
return (object)"SVec";
}
case 14:
{
SRaw raw=(SRaw)expr;
return (object)"SRaw";
}
case 12:
case 13:
case 15:
return (object)"Other";
case 0:
default:
{
Literal literal=(Literal)expr;
return (object)"Literal";
}
}
}
/// <summary>
/// Scans the matrix row by row and stops at the first cell the predicate rejects. For a 2x3 matrix
/// it visits (0,0), (0,1), (0,2), then (1,0) through (1,2), and returns true only if all six pass.
/// </summary>
public static object allMatrixElemsTrue(object predicate,object value){
object matrix=(object)McdRun.values.as_matrix((object)value);
int cols=(int)(object)McdRun.values.cols((object)matrix);
int rows=(int)(object)McdRun.values.rows((object)matrix);
int row=0;
int col=0;
// With zero rows the loop never runs and the result is true. With zero columns each pass only
// advances the row, so the result is also true.
while(row!=rows){
// Reaching the column count ends a row, so row advances and col resets to zero.
if(col==cols){
row++;
col=0;
}else if(((Mpl.Run.Function)predicate).Call_1<object,object>((object)((Mcd.MatVal)matrix).mcd_get_2((uint)row,(uint)col))!=null){
col++;
}else{
return (object)null;
}
}
return Mpl.Run.True.singleton;
}
/// <summary>
/// Walks cons cells recursively, one call per element; a null list counts as empty and gives true.
/// The walk stops at the first element for which the predicate returns null.
/// </summary>
public static object allTrue(object predicate,object list){
if(list!=null){
Mpl.Run.Cons cell=(Mpl.Run.Cons)list;
if(((Mpl.Run.Function)predicate).Call_1<object,object>((object)cell.Field1)!=null){
return (object)allTrue((object)predicate,(object)cell.Field2);
}else{
return (object)null;
}
}else{
return (object)Mpl.Run.True.singleton;
}
}
public static object freeOf(object variable,object expr){
// An expression equal to the variable is itself an occurrence, so the result is false.
if(expr_eq(variable,expr)!=null){
return (object)null;
}
switch(((Mpl.Run.Tag)expr).m_tag){
case 1:
{
Seq seq=(Seq)expr;
// freeOf74 wraps freeOf with arity 2, so calling it with only the variable yields a one-argument
// predicate that allTrue tests on each item.
return allTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)seq.Field1);
}
case 2:
{
Parens parens=(Parens)expr;
return (object)freeOf(variable,(object)parens.Field1);
}
case 3:
{
SMat mat=(SMat)expr;
return allMatrixElemsTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)mat.Field1);
}
case 4:
{
App app=(App)expr;
// The applied part is checked first; the argument list is checked only if the variable is free
// there.
if(freeOf(variable,(object)app.Field1)!=null){
return allTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)app.Field2);
}else{
return (object)null;
}
}
case 5:
{
SLam lam=(SLam)expr;
// A variable bound by this lambda's parameters counts as free of the whole lambda.
if(expr_in(variable,lam.Field1)!=null){
return (object)Mpl.Run.True.singleton;
}
return (object)freeOf(variable,(object)lam.Field2);
}
case 6:
{
SList list=(SList)expr;
return allTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)list.Field1);
}
case 7:
{
SPiecewise piecewise=(SPiecewise)expr;
// ay wraps pairFreeOf; binding the variable gives a predicate that checks both items of each
// piece.
return allTrue((object)Mpl.Run.Function.closure<object>(ay,variable,2),(object)piecewise.Field1);
}
case 8:
{
Progn progn=(Progn)expr;
return allTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)progn.Field1);
}
case 9:
{
NLam nlam=(NLam)expr;
return allTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)nlam.Field2);
}
case 10:
{
SNPair pair=(SNPair)expr;
// Only the first field is checked, the same field betaReduce substitutes in.
return (object)freeOf(variable,(object)pair.Field1);
}
case 11:
{
SVec vec=(SVec)expr;
if(freeOf(variable,(object)vec.Field1)!=null){
return allTrue((object)((Mpl.Run.Function)freeOf74).Call_1<object,object>(variable),(object)vec.Field2);
}else{
return (object)null;
}
}
case 14:
{
SRaw raw=(SRaw)expr;
// The raw fields are parsed with parseString on every call, and the variable is then checked
// against the parsed tree.
return (object)freeOf(variable,(object)parseString(raw.Field1,raw.Field2));
}
case 12:
case 13:
case 15:
// These tags count as free, although betaReduce throws on the same tags.
return (object)Mpl.Run.True.singleton;
case 0:
default:
{
Literal literal=(Literal)expr;
// The top-of-method comparison has already failed here, so a literal that is not the variable
// counts as free.
return (object)Mpl.Run.True.singleton;
}
}
}
/// <summary>
/// Both items of a piece must be free; the second is checked only if the first passes.
/// </summary>
public static object pairFreeOf(object variable,object pair){
object[] items=(object[])pair;
if(freeOf(variable,items[0])!=null){
return (object)freeOf(variable,items[1]);
}
return (object)null;
}
/// <summary>
/// Runs before any static member of values is used, so the function fields the walks depend on (aw,
/// ax, freeOf74, ay) are set first. Some methods are wrapped as a bare F delegate cast to Function;
/// others go through DelegateFunction.make with an explicit arity. Update() is called only after
/// every field is assigned.
/// </summary>
static values(){
a=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(az);
b=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(ba);
c=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bc);
d=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bb);
e=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(be);
f=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bd);
g=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bh);
h=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bg);
i=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bi);
j=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bj);
tok_eq10=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(tok_eq),2);
k=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bk);
l=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bl);
anonymous1314=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(anonymous13),1);
m=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bn);
n=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bm);
build_subscript17=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(build_subscript),2);
o=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bo);
anonymous1920=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(anonymous19),2);
p=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bp);
anonymous2223=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(anonymous22),1);
q=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bq);
r=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bt);
s=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bs);
t=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(br);
anonymous2829=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(anonymous28),1);
build_matrix30=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(build_matrix),1);
build_hold31=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(build_hold),1);
build_mcfloat32=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(build_mcfloat),1);
build_xproc133=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(build_xproc1),1);
u=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bu);
v=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bw);
w=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bv);
x=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(bx);
y=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(ca);
z=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(bz);
aa=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(ch);
ab=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cg);
ac=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(ce);
ad=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cf);
ae=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(cd);
af=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cc);
ag=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cb);
ah=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(ck),1);
ai=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cl);
anonymous4950=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(anonymous49),1);
pfunc51=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(pfunc),1);
anonymous5253=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(anonymous52),1);
set_constructor54=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(set_constructor),1);
aj=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(cn),1);
ak=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(cp),1);
al=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cs);
am=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(cm),1);
an=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(cr),1);
ao=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(co),1);
ap=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(cq),1);
is_op63=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(is_op),2);
parseAxiomTop64=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(parseAxiomTop),1);
parseString65=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(parseString),2);
aq=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cu);
ar=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(ct);
at=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object>(cv),1);
au=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cw);
parseLiteralToken70=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(parseLiteralToken),2);
av=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(cx);
// Closures in betaReduce call aw, and map hands it one expression at a time with env already
// bound.
aw=(Mpl.Run.Function)new Mpl.Run.F<object,object[],object>(betaReduceIn);
ax=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(mapPair);
// Arity 2 here is what lets freeOf74.Call_1(variable) in freeOf yield a partial application rather
// than a result.
freeOf74=(object)Mpl.Run.DelegateFunction.make((System.Delegate)new Mpl.Run.F<object,object,object>(freeOf),2);
ay=(Mpl.Run.Function)new Mpl.Run.F<object,object,object>(pairFreeOf);
Update();
}
}
/// <summary>
/// Tag 0. Field1 holds a token whose own tag chooses how betaReduce compares it with the variable.
/// </summary>
public class Literal:Mpl.Run.Tag{
public object Field1;
public Literal(object value):base(0){
Field1=value;
}
public override string ToString(){
// ToString prints a node as "(Literal " plus the field plus ")". The other node classes use the
// same layout, with their fields separated by a space.
return Mpl.Run.DynamicType.MplConcat3((object)"(Literal ",Field1,(object)")");
}
}
/// <summary>
/// Tag 1. Field1 is a list that both walks process item by item.
/// </summary>
public class Seq:Mpl.Run.Tag{
public object Field1;
public Seq(object items):base(1){
Field1=items;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(Seq ",Field1,(object)")");
}
}
public class Parens:Mpl.Run.Tag{
public object Field1;
public Parens(object inner):base(2){
Field1=inner;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(Parens ",Field1,(object)")");
}
}
/// <summary>
/// Tag 3. betaReduce maps over Field1 with smap_1, and freeOf scans it as a matrix.
/// </summary>
public class SMat:Mpl.Run.Tag{
public object Field1;
public SMat(object matrix):base(3){
Field1=matrix;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(SMat ",Field1,(object)")");
}
}
/// <summary>
/// Tag 4. Both walks treat Field1 as a single expression and Field2 as a list.
/// </summary>
public class App:Mpl.Run.Tag{
public object Field1;
public object Field2;
public App(object function,object arguments):base(4){
Field1=function;
Field2=arguments;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(App ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 5. Field1 is tested with expr_in against the variable, and Field2 is the body that both
/// walks recurse into when the variable is not bound.
/// </summary>
public class SLam:Mpl.Run.Tag{
public object Field1;
public object Field2;
public SLam(object parameters,object body):base(5){
Field1=parameters;
Field2=body;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(SLam ",Field1,(object)" "),Field2,(object)")");
}
}
public class SList:Mpl.Run.Tag{
public object Field1;
public SList(object items):base(6){
Field1=items;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(SList ",Field1,(object)")");
}
}
/// <summary>
/// Tag 7. Field1 is a list of two-element pairs, handled by mapPair and pairFreeOf.
/// </summary>
public class SPiecewise:Mpl.Run.Tag{
public object Field1;
public SPiecewise(object pieces):base(7){
Field1=pieces;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(SPiecewise ",Field1,(object)")");
}
}
public class Progn:Mpl.Run.Tag{
public object Field1;
public Progn(object statements):base(8){
Field1=statements;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(Progn ",Field1,(object)")");
}
}
/// <summary>
/// Tag 9. Both walks process only Field2; Field1 is never inspected.
/// </summary>
public class NLam:Mpl.Run.Tag{
public object Field1;
public object Field2;
public NLam(object name,object body):base(9){
Field1=name;
Field2=body;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(NLam ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 10. Both walks look only at Field1.
/// </summary>
public class SNPair:Mpl.Run.Tag{
public object Field1;
public object Field2;
public SNPair(object first,object second):base(10){
Field1=first;
Field2=second;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(SNPair ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 11. Field1 is a single expression and Field2 a list.
/// </summary>
public class SVec:Mpl.Run.Tag{
public object Field1;
public object Field2;
public SVec(object first,object second):base(11){
Field1=first;
Field2=second;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(SVec ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 12. betaReduce throws on it, freeOf counts it as free, and typeOf reports "Other".
/// </summary>
public class SVec1:Mpl.Run.Tag{
public object Field1;
public object Field2;
public SVec1(object first,object second):base(12){
Field1=first;
Field2=second;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(SVec1 ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 13. It is handled by the same rules as tag 12 in all three walks.
/// </summary>
public class SVec2:Mpl.Run.Tag{
public object Field1;
public object Field2;
public SVec2(object first,object second):base(13){
Field1=first;
Field2=second;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(SVec2 ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 14. freeOf passes both fields to parseString, while betaReduce copies them unchanged.
/// </summary>
public class SRaw:Mpl.Run.Tag{
public object Field1;
public object Field2;
public SRaw(object first,object second):base(14){
Field1=first;
Field2=second;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)Mpl.Run.DynamicType.MplConcat3((object)"(SRaw ",Field1,(object)" "),Field2,(object)")");
}
}
/// <summary>
/// Tag 15. It shares the tag 12 and 13 handling in betaReduce, freeOf and typeOf.
/// </summary>
public class SAxiomTop:Mpl.Run.Tag{
public object Field1;
public SAxiomTop(object value):base(15){
Field1=value;
}
public override string ToString(){
return Mpl.Run.DynamicType.MplConcat3((object)"(SAxiomTop ",Field1,(object)")");
}
}
}
