using System;

namespace Engine
{
	/// <summary>
	/// Raised with the engine's new busy or up-to-date state (IEngine.OnBusy, OnUpToDate).
	/// </summary>
	public delegate void BooleanCallback(bool b);

	/// <summary>
	/// A component that a host registers with an engine under a handle. Its values are read and
	/// written by place name, only while the component is locked.
	/// </summary>
	public interface IMathcadComponent
	{
		void LockComponent();
		void UnlockComponent();
		object GetValue(string place);
		void SetValue(string place, object value);
	}
}
