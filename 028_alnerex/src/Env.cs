/*
 * Holds lexical frames in a parent chain and is used two ways. Frames built from a name list let
 * analysis map a symbol to a LocalVar, given as levels up plus index in the frame. Frames built
 * from a value array let execution follow those coordinates back to a storage slot.
 */
using System;
using utl_mgd;
using Engine;

namespace alnerex
{
    [Serializable]
    class Env
    {
        Env m_parent;
        PCons m_vars;
        int m_size;
        Object[] m_vals;

        public Env(Env parent, Object[] vals)
        {
            m_parent = parent;
            m_vals = vals;
        }

        public Env(Env parent, PCons vars)
        {
            m_parent = parent;
            m_vars = vars;
            m_size = PCons.length(vars);
        }
   
        /// <summary>
        /// Returns a ref so callers can both read and assign the slot that the LocalVar coordinates
        /// reach.
        /// </summary>
        public ref Object lookup(LocalVar v)
        {
            Env e = this;
            for (int i = v.level; i > 0; i--)
                e = e.m_parent;
            return ref e.m_vals[v.index];
        }

        public LocalVar lookup(Symbol s)
        {
            int level = 0;
            // The innermost match wins, so inner names shadow outer ones. Frames built from values
            // keep m_size 0 and are skipped, and null means the symbol is global.
            for (Env e = this; e != null; e = e.m_parent, level++)
            {
                PCons p = e.m_vars;
                           
                for (int i = 0; i < e.m_size; i++)
                {
                    if (s == p.hd)
                        return new LocalVar(s, level, i);
                    p = p.tl;
                }
            }
            return null;
        }
    }
}
