/*
 * Public entry point: NewInterpreter returns a freshly constructed InterpreterImp behind the
 * Interpreter interface.
 */
using System;

namespace alnerex
{
    public class Factory
    {
        public static Interpreter NewInterpreter()
        {
            return new InterpreterImp();
        }

        public static Interpreter LoadInterpreter(String path)
        {
            return null;
        }
    }
}
