/*
 * Each wrapper keeps its target in a field set once by its constructor and passes every argument,
 * out parameter and return value straight through, so results, error codes and exceptions are the
 * target's own. Objects the target returns, such as worksheets or input lists, go back to the
 * client as the target gave them, with no new wrapper from this code. The shared base class owns
 * the finalizer, so any wrapper whose target implements IReleasableRealSubject gets the event
 * release without code of its own.
 */
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.Automation
{
    // The COM-visible objects that a client holds. Each stands for a real subject inside the
    // program and forwards every call to it. When the client lets go of a proxy and it is
    // collected, a real subject that holds client event sinks is told to release them.

    public abstract class RealSubjectProxy<T> where T : class
    {
        /// <summary>
        /// The target every call goes to. It is readonly, so a wrapper stays bound to one target
        /// for its whole life, and the finalizer releases events for that same object.
        /// </summary>
        protected readonly T RealSubject;

        protected RealSubjectProxy(T realSubject)
        {
            RealSubject = realSubject;
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread, at a time the runtime chooses. It can
        /// only run once neither COM clients nor managed code still reference the wrapper, so event
        /// release can come well after the client's last Release.
        /// </summary>
        ~RealSubjectProxy()
        {
            // The as cast yields null both for a target that does not implement
            // IReleasableRealSubject and for a null target, so such wrappers skip the release.
            var releasable = RealSubject as IReleasableRealSubject;
            // The try covers the release because an exception escaping a finalizer ends the
            // process; any failure there is dropped without a trace.
            try
            {
                if (releasable != null)
                    releasable.ReleaseComEvents();
            }
            catch
            {
                // Nothing may leave a finalizer.
            }
        }
    }

    /// <summary>The application object served under CLSID_CommApplication.</summary>
    [ComVisible(true), Guid("A00E8B95-D415-433F-A04E-D298A54A7BB7"), ClassInterface(ClassInterfaceType.None)]
    public class Application : RealSubjectProxy<IMathcadPrimeApplication3>, IMathcadPrimeApplication3
    {
        /// <summary>
        /// The Guid attribute above is the class identifier. With ClassInterfaceType.None, COM
        /// clients reach this object only through its implemented interfaces:
        /// IMathcadPrimeApplication3 and the two it extends.
        /// </summary>
        public Application(IMathcadPrimeApplication3 realSubject) : base(realSubject) { }

        public bool Visible { get { return RealSubject.Visible; } set { RealSubject.Visible = value; } }
        public void Activate() { RealSubject.Activate(); }
        public void Quit(SaveOption saveOptionArg) { RealSubject.Quit(saveOptionArg); }
        public IMathcadPrimeWorksheet ActiveWorksheet { get { return RealSubject.ActiveWorksheet; } }
        public IMathcadPrimeWorksheet Open(string documentPathArg) { return RealSubject.Open(documentPathArg); }
        /// <summary>
        /// The sink goes to the target untouched; a target that keeps sinks is asked by the base
        /// finalizer to let them go.
        /// </summary>
        public int InitializeEvents(IMathcadPrimeEvents eventsArg) { return RealSubject.InitializeEvents(eventsArg); }
        public IMathcadPrimeWorksheets Worksheets { get { return RealSubject.Worksheets; } }
        public void CloseAll(SaveOption saveOptionArg) { RealSubject.CloseAll(saveOptionArg); }
        public string GetVersion() { return RealSubject.GetVersion(); }
        /// <summary>
        /// subscribeAllArg is passed on as well. This wrapper keeps no record of which events are
        /// subscribed, so SubscribeEvent and UnsubscribeEvent depend wholly on the target.
        /// </summary>
        public int InitializeEvents2(IMathcadPrimeEvents2 eventsArg, bool subscribeAllArg) { return RealSubject.InitializeEvents2(eventsArg, subscribeAllArg); }
        public int SubscribeEvent(MathcadPrimeEvents primeEventArg) { return RealSubject.SubscribeEvent(primeEventArg); }
        public int UnsubscribeEvent(MathcadPrimeEvents primeEventArg) { return RealSubject.UnsubscribeEvent(primeEventArg); }
        public IMathcadPrimeWorksheetReadonlyOptions CreateWorksheetReadonlyOptions() { return RealSubject.CreateWorksheetReadonlyOptions(); }
        /// <summary>
        /// OpenEx and CreateWorksheetReadonlyOptions exist only on this class; the options object a
        /// client fills in is handed back to the target as it came.
        /// </summary>
        public IMathcadPrimeWorksheet3 OpenEx(string documentPathArg, IMathcadPrimeWorksheetReadonlyOptions optionsArg) { return RealSubject.OpenEx(documentPathArg, optionsArg); }
    }

    /// <summary>The application object served under the obsolete CLSID; it has no third interface.</summary>
    [ComVisible(true), Guid("A3E4E622-5CFF-4973-96EB-1E3EAB5151C8"), ClassInterface(ClassInterfaceType.None)]
    public class ApplicationObsolete : RealSubjectProxy<IMathcadPrimeApplication2>, IMathcadPrimeApplication2
    {
        /// <summary>
        /// This class lists only IMathcadPrimeApplication2, so with ClassInterfaceType.None a COM
        /// query on it for the third application interface fails, even when the target could serve
        /// it.
        /// </summary>
        public ApplicationObsolete(IMathcadPrimeApplication2 realSubject) : base(realSubject) { }

        public bool Visible { get { return RealSubject.Visible; } set { RealSubject.Visible = value; } }
        public void Activate() { RealSubject.Activate(); }
        public void Quit(SaveOption saveOptionArg) { RealSubject.Quit(saveOptionArg); }
        public IMathcadPrimeWorksheet ActiveWorksheet { get { return RealSubject.ActiveWorksheet; } }
        public IMathcadPrimeWorksheet Open(string documentPathArg) { return RealSubject.Open(documentPathArg); }
        public int InitializeEvents(IMathcadPrimeEvents eventsArg) { return RealSubject.InitializeEvents(eventsArg); }
        public IMathcadPrimeWorksheets Worksheets { get { return RealSubject.Worksheets; } }
        public void CloseAll(SaveOption saveOptionArg) { RealSubject.CloseAll(saveOptionArg); }
        public string GetVersion() { return RealSubject.GetVersion(); }
        public int InitializeEvents2(IMathcadPrimeEvents2 eventsArg, bool subscribeAllArg) { return RealSubject.InitializeEvents2(eventsArg, subscribeAllArg); }
        public int SubscribeEvent(MathcadPrimeEvents primeEventArg) { return RealSubject.SubscribeEvent(primeEventArg); }
        public int UnsubscribeEvent(MathcadPrimeEvents primeEventArg) { return RealSubject.UnsubscribeEvent(primeEventArg); }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Inputs : RealSubjectProxy<IMathcadPrimeInputs>, IMathcadPrimeInputs
    {
        /// <summary>
        /// Inputs and Outputs are shaped alike but wrap different interfaces, so each wrapper
        /// accepts only its own kind of target.
        /// </summary>
        public Inputs(IMathcadPrimeInputs realSubject) : base(realSubject) { }

        public int Count { get { return RealSubject.Count; } }
        public string GetAliasByIndex(int indexArg) { return RealSubject.GetAliasByIndex(indexArg); }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Outputs : RealSubjectProxy<IMathcadPrimeOutputs>, IMathcadPrimeOutputs
    {
        public Outputs(IMathcadPrimeOutputs realSubject) : base(realSubject) { }

        public int Count { get { return RealSubject.Count; } }
        public string GetAliasByIndex(int indexArg) { return RealSubject.GetAliasByIndex(indexArg); }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class InputsOutputsStates : RealSubjectProxy<IMathcadPrimeInputsOutputsStates>, IMathcadPrimeInputsOutputsStates
    {
        public InputsOutputsStates(IMathcadPrimeInputsOutputsStates realSubject) : base(realSubject) { }

        public int ScalarInputsCount { get { return RealSubject.ScalarInputsCount; } }
        public int ScalarOutputsCount { get { return RealSubject.ScalarOutputsCount; } }

        /// <summary>
        /// The out parameters are filled by the target's own call, which meets C#'s rule that they
        /// be assigned before return; the int status is the target's.
        /// </summary>
        public int GetInputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg)
        {
            return RealSubject.GetInputScalarStateByIndex(indexArg, out aliasArg, out valueArg, out unitsArg);
        }

        public int GetOutputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg)
        {
            return RealSubject.GetOutputScalarStateByIndex(indexArg, out aliasArg, out valueArg, out unitsArg);
        }

        public int GetInputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg)
        {
            return RealSubject.GetInputScalarStateByAlias(aliasArg, out valueArg, out unitsArg);
        }

        public int GetOutputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg)
        {
            return RealSubject.GetOutputScalarStateByAlias(aliasArg, out valueArg, out unitsArg);
        }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class InputsOutputsConflicts : RealSubjectProxy<IMathcadPrimeInputsOutputsConflicts>, IMathcadPrimeInputsOutputsConflicts
    {
        public InputsOutputsConflicts(IMathcadPrimeInputsOutputsConflicts realSubject) : base(realSubject) { }

        /// <summary>
        /// Each Add call forwards at once. Nothing is collected or de-duplicated here, so two calls
        /// with the same alias reach the target twice.
        /// </summary>
        public void AddGeneralWarning(string warningArg) { RealSubject.AddGeneralWarning(warningArg); }
        public void AddGeneralError(string errorArg) { RealSubject.AddGeneralError(errorArg); }
        public void AddItemWarning(string aliasArg, string warningArg) { RealSubject.AddItemWarning(aliasArg, warningArg); }
        public void AddItemError(string aliasArg, string errorArg) { RealSubject.AddItemError(aliasArg, errorArg); }
    }

    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class ValuesSetter : RealSubjectProxy<IMathcadPrimeValuesSetter>, IMathcadPrimeValuesSetter
    {
        public ValuesSetter(IMathcadPrimeValuesSetter realSubject) : base(realSubject) { }

        public void AddScalarValue(string aliasArg, double valueArg, string unitsArg) { RealSubject.AddScalarValue(aliasArg, valueArg, unitsArg); }
        /// <summary>
        /// The two-dimensional object array is passed through without any check of its shape or
        /// element types.
        /// </summary>
        public void AddMatrixValue(string aliasArg, object[,] valueArg, string unitsArg) { RealSubject.AddMatrixValue(aliasArg, valueArg, unitsArg); }
        public void AddStringValue(string aliasArg, string valueArg) { RealSubject.AddStringValue(aliasArg, valueArg); }
        public void AddSExprValue(string aliasArg, string sexpressionArg) { RealSubject.AddSExprValue(aliasArg, sexpressionArg); }
        public IMathcadPrimeSetValueResults SetValues(int secondsArg) { return RealSubject.SetValues(secondsArg); }
    }
}
