/*
 * Wraps work for the depman dependency manager as actions that run Lisp functions and chain them
 * together. DefinitionAction hands Invoke to an inner action and reports a fixed set of
 * definitions. LispEval calls a Lisp function and uses LispGlue to turn its value into an
 * ActionResult; a Condition or ReaderException it throws becomes a result value the same way.
 * LispEvalWithState also passes in the state and lets the function return a new one. LispBind runs
 * an inner action, passes along any follow-up action it yields, and sends the final value to a
 * continuation or an error handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using alnerex;
using utl_mgd;
using depman;

namespace Engine {
  public class DefinitionAction : depman.Action {
    protected ICollection		m_defs;
    protected depman.Action		m_action;
    protected bool			m_child_only;

    /// <summary>
    /// b is stored as the child-only flag that IsChildOnly reports; U1 marshals each bool as a
    /// single byte.
    /// </summary>
    public DefinitionAction(ICollection defs, depman.Action a, [MarshalAs(UnmanagedType.U1)] bool b) {
      m_defs = defs;
      m_action = a;
      m_child_only = b;
    }

    //
    // depman
    //

    public virtual ActionResult Invoke(depman.Environment env, Object state) { return m_action.Invoke(env, state); }
    public virtual ICollection GetDefs() { return m_defs; }
    [return: MarshalAs(UnmanagedType.U1)] public virtual bool IsUndefine() { return false; }
    [return: MarshalAs(UnmanagedType.U1)] public virtual bool IsChildOnly() { return m_child_only; }
    public override string ToString() {
      StringBuilder sb = new StringBuilder();
      sb.Append("{DefinitionAction (defines");
      // m_defs is enumerated as strings and each one is quoted, so defs {"a","b"} give
      // {DefinitionAction (defines "a" "b"): inner}.
      foreach (string s in m_defs) {
	sb.Append(" \"");
	sb.Append(s);
	sb.Append("\"");
      }
      sb.Append("): ");
      sb.Append(m_action.ToString());
      sb.Append("}");
      return sb.ToString();
    }

    //
    // System.IDisposable interface
    //

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // The wrapper owns the inner action and disposes it only on the explicit Dispose path.
      if (disposing) {
	if (m_action != null) {
	  m_action.Dispose();
	}
      }
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }


  public class LispEval : depman.Action {
    protected ICollection	m_defs;
    protected Function	m_func;
    protected Function	m_finalizer;

    public LispEval(ICollection defs, Function func, Function finalizer) {
      m_defs = defs;
      m_func = func;
      m_finalizer = finalizer;
    }

    //
    // depman
    //

    public virtual ActionResult Invoke(depman.Environment env, Object state) {
      try {
	// The function sees only env, and the incoming state passes through unchanged.
	return LispGlue.ToResult( m_func.Invoke1(env), state );
      }
      catch (Condition e1) { return LispGlue.ToResult( LispGlue.ConditionToValue(e1), state ); }
      catch (ReaderException e) { return LispGlue.ToResult( LispGlue.ReaderErrorToValue(e), state ); }
    }
    public virtual ICollection GetDefs() { return m_defs; }
    [return: MarshalAs(UnmanagedType.U1)] public virtual bool IsUndefine() { return false; }
    [return: MarshalAs(UnmanagedType.U1)] public virtual bool IsChildOnly() { return false; }
    public override string ToString() {
      if (m_defs != null) {
	StringBuilder sb = new StringBuilder();
	sb.Append("{LispEval (defines");
	foreach (string s in m_defs) {
	  sb.Append(" \"");
	  sb.Append(s);
	  sb.Append("\"");
	}
	sb.Append("): ");
	sb.Append(m_func.ToString());
	sb.Append("}");
	return sb.ToString();
      }
      // Doubled braces are literal, so this yields {LispEval: f} when there are no definitions.
      return String.Format("{{LispEval: {0}}}", m_func);
    }

    //
    // System.IDisposable interface
    //

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
	if (m_finalizer != null) {
	  // Disposal invokes the finalizer function with no arguments; nothing is done to m_func.
	  m_finalizer.Invoke0();
	}
      }
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }


  public class LispEvalWithState : Engine.LispEval {
    public LispEvalWithState(ICollection defs, Function func, Function finalizer)
      : base(defs, func, finalizer) {
    }

    //
    // depman
    //

    public override ActionResult Invoke(depman.Environment env, Object state) {
      try {
	// The function gets env and state. A PCons result is read as a pair: for (v s2), v becomes the
	// result and s2 the new state. Any other result keeps the old state.
	Object result = m_func.Invoke2(env, state);
	PCons p = result as PCons;
	if (p != null) {
	  return LispGlue.ToResult( p.hd, p.tl.hd );
	}
	else {
	  return LispGlue.ToResult( result, state );
	}
      }
      catch (Condition e1) { return LispGlue.ToResult( LispGlue.ConditionToValue(e1), state ); }
      catch (ReaderException e) { return LispGlue.ToResult( LispGlue.ReaderErrorToValue(e), state ); }
    }
  }


  public class LispBind : depman.Action {
    private depman.Action	m_action;
    private Function	m_continuation;
    private Function	m_error_handler;

    /// <summary>
    /// which == 0 stores f as the continuation, and any other value stores it as the error handler.
    /// The unset slot stays null, and in that case Invoke returns the inner result as it is.
    /// </summary>
    public LispBind(depman.Action a, Function f, int which) {
      m_action = a;
      if (which == 0)
	m_continuation = f;
      else
	m_error_handler = f;
    }

    public LispBind(depman.Action a, Function f, Function e) {
      m_action = a;
      m_continuation = f;
      m_error_handler = e;
    }

    //
    // depman
    //

    public virtual ICollection GetDefs() { return null; }
    [return: MarshalAs(UnmanagedType.U1)] public virtual bool IsUndefine() { return false; }
    [return: MarshalAs(UnmanagedType.U1)] public virtual bool IsChildOnly() { return false; }

    public virtual ActionResult Invoke(depman.Environment env, Object state) {
      ActionResult r = m_action.Invoke(env, state);
      depman.Action n = r.GetNext();
      // If the inner action yields a follow-up, it is wrapped in a new LispBind with the same
      // functions. The continuation or handler therefore runs only once the chain produces a final
      // value, and r.state carries forward.
      if (n != null) {
	return new ActionResult( new LispBind(n, m_continuation, m_error_handler), r.state );
      }
      try {
	Object value = r.GetResult();
	if (LispGlue.IsError(r)) {
	  if (m_error_handler != null) {
	    // The handler receives the error value together with the state passed to this Invoke, not
	    // r.state. Its return value is cast with as, so a non-Action value becomes null.
	    return new ActionResult(m_error_handler.Invoke1(value) as depman.Action, state);
	  }
	  else {
	    return r;
	  }
	}
	else {
	  if (m_continuation != null) {
	    // The continuation's value is converted by ToResult under the inner action's resulting
	    // state.
	    return LispGlue.ToResult( m_continuation.Invoke1(value), r.state);
	  }
	  else {
	    return r;
	  }
	}
      }
      catch (Condition e1) { return LispGlue.ToResult( LispGlue.ConditionToValue(e1), state ); }
      catch (ReaderException e) { return LispGlue.ToResult( LispGlue.ReaderErrorToValue(e), state ); }
    }

    public override string ToString() {
      return String.Format("{{LispBind: {0} {1}}}", m_action, m_continuation);
    }

    //
    // System.IDisposable interface
    //

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
	if (m_action != null) {
	  m_action.Dispose();
	}
      }
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
