/*
 * Runs registered EventHandler callbacks when the current AppDomain unloads or the process exits.
 * The static constructor creates the lock and the single instance, whose constructor hooks both
 * events. AddHandler pushes handlers onto the underlying Stack, and SingletonDomainUnload calls
 * them under the same lock, newest first, because a Stack enumerates from the top.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using Microsoft.VisualC;

namespace Shutdown {

  class ModuleUninitializer : Stack {

	static Object @lock ;
	internal static ModuleUninitializer _ModuleUninitializer;

	[SecurityCritical]
	static ModuleUninitializer() {
		@lock= new object() ;
		_ModuleUninitializer= new ModuleUninitializer() ;
	}


	[SecuritySafeCritical]
	ModuleUninitializer() {
		EventHandler handler= new EventHandler(SingletonDomainUnload) ;
		AppDomain d= AppDomain.CurrentDomain ;
		d.DomainUnload+= handler ;
		d.ProcessExit+= handler ;
	}

	[SecuritySafeCritical]
	internal void AddHandler(EventHandler handler) {
		bool acquired= false ;
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
			RuntimeHelpers.PrepareConstrainedRegions();
			// The ref overload sets acquired only once the lock is really held, so the finally
			// block never exits a lock it did not take.
			Monitor.Enter(@lock,ref acquired);
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
			base.Push(handler) ;
		} finally {
			if (acquired) Monitor.Exit(@lock);
		}		
	}

	[SecurityCritical,PrePrepareMethod]
	void SingletonDomainUnload(Object source, EventArgs arguments) {
		bool acquired= false ;
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(@lock,ref acquired);
			foreach (EventHandler handler in this)
				handler(source,arguments) ;
		} finally {
			if (acquired) Monitor.Exit(@lock);
		}
	}

  }


}
