/*
 * Defines a unit system named "none" from eight base units, one per dimension from mass to money,
 * each tied to a value kept in a static field. The static constructor runs Update once, and any
 * later Update call reassigns all nine fields from new calls. mc_UnitsOf ignores its argument.
 */
using Mcd;
using Mpl;
using Mpl.Run;

namespace McdStaticUnitSystemNone {
	public class values {

		public static object mc_D;

		public static object mc_S;

		public static object mc_C;

		public static object mc_K;

		public static object mc_Q;

		public static object mc_T;

		public static object mc_L;

		public static object mc_M;

		public static object system;

		static values(){
			Update();
		}

		public static void Update(){
			// The eight unit fields must be set before system, because each unit call below reads
			// its field; moving system first would pass null values.
			mc_D = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_S = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_C = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_K = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_Q = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_T = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_L = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			mc_M = global::McdRun.values.__n6cf861cbae77b7b79e99c896(1);
			// The units form a Cons list in the order M, L, T, Q, K, C, S, D, ended by null.
			system = global::McdRun.values.unit_system(new object[] { "none",4,"B2D057CB-916D-4BBF-BA8E-9D67051C7F35",new Cons(global::McdRun.values.unit(new object[] { "M","M","M",mc_M,"Value {Mass 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "L","L","L",mc_L,"Value {Length 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "T","T","T",mc_T,"Value {Time 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "Q","Q","Q",mc_Q,"Value {Current 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "K","K","K",mc_K,"Value {Temperature 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "C","C","C",mc_C,"Value {Luminosity 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "S","S","S",mc_S,"Value {Substance 60000}" }),new Cons(global::McdRun.values.unit(new object[] { "D","D","D",mc_D,"Value {Money 60000}" }),null)))))))),	null
			});
		}

		/// <summary>
		/// Returns NumVal.One for any input, null included.
		/// </summary>
		public static object mc_UnitsOf(object value){
			return Mcd.NumVal.One;
		}

	}

}
