/*
 * Snapshot of the current package and a reference to the used-package stack, saved and restored
 * around load_file.
 */
using System.Collections.Generic;

namespace alnerex
{
    [System.Serializable]
    struct InterpreterState
    {
        public Package package;
        public Stack<Package> pstack;

        public InterpreterState(Package p, Stack<Package> ps)
        {
            package = p;
            pstack = ps;
        }
    }
}
