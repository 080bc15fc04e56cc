// C runtime start-up glue types that Module1's unused native imports name; nothing here runs.
namespace e { internal struct Progress { internal enum State { } } }
internal struct _EXCEPTION_POINTERS { }
