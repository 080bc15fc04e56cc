/*
 * Declares a Task contract with a single void Do method, beside internal generic void delegates
 * that take their arguments as separate typed parameters.
 */
namespace Engine {
	interface Task {
		/// <summary>
		/// Do takes no input and returns nothing, so any data a task needs must already be held by
		/// the implementing object.
		/// </summary>
		void Do();
	}

	internal delegate void TaskDelegate0();
	internal delegate void TaskDelegate1<T1>(T1 t1);
	internal delegate void TaskDelegate2<T1, T2>(T1 t1, T2 t2);
	internal delegate void TaskDelegate3<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
	internal delegate void TaskDelegate4<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);
	/// <summary>
	/// Fixed-arity delegates, one per argument count from zero to seven.
	/// </summary>
	internal delegate void TaskDelegate5<T1, T2, T3, T4, T5>(T1 t1, T2 t2, T3 t3, T4 t4,
			T5 t5);
	internal delegate void TaskDelegate6<T1, T2, T3, T4, T5, T6>(T1 t1, T2 t2, T3 t3, T4 t4,
			T5 t5, T6 t6);
	internal delegate void TaskDelegate7<T1, T2, T3, T4, T5, T6, T7>(T1 t1, T2 t2, T3 t3, T4 t4,
			T5 t5, T6 t6, T7 t7);
}
