/*
 * Parses a lambda parameter list into ordered names, counts of required and optional parameters,
 * and a rest flag, then reshapes call arguments to match. The constructor walks the list once and
 * compares each element by identity against the lisp &rest and &optional symbols. bind later uses
 * those counts to check arity. It builds an array with one slot per name, and when &rest is
 * present the last slot holds the remaining arguments as a list.
 */
using Engine;
using System;

namespace alnerex
{
    [Serializable]
    class ArgSpec
    {
        PCons m_param_names;
        int m_num_required_args;
        int m_num_optional_args;
        bool m_has_rest;

        public ArgSpec(Analyzer i, Object @params)
        {
            PCons q = @params as PCons;
            Object rest = i.intern("lisp.&rest");
            Object optional = i.intern("lisp.&optional");
            if (q != null)
            {
                bool optional_p = false;
                do
                {
                    Object p = q.hd;
                    if (p == rest)
                    {
                        PCons tl = (q.tl as PCons);
                        // &rest must be followed by exactly one non-null name that ends the list.
                        // Nothing after the rest name is read.
                        if (tl != null && tl.hd != null && tl.tl == null)
                        {
                            m_param_names = new PCons(tl.hd, m_param_names);
                            m_has_rest = true;
                            break;
                        }
                        else
                            Module1.dl("Invalid argument specification: ", @params);
                        break;
                    }

                    if (p == optional)
                    {
                        optional_p = true;
                        q = q.tl as PCons;
                    }
                    else
                    {
                        m_param_names = new PCons(p, m_param_names);
                        if (optional_p)
                            m_num_optional_args++;
                        else
                            m_num_required_args++;
                        q = q.tl as PCons;
                    }
                }
                while (q != null);
            }
            m_param_names = PCons.reverse(m_param_names);
        }

        public PCons @params() { return m_param_names; }

        /// <summary>
        /// Example: for (a &amp;optional b &amp;rest c) and args [1,2,3,4], the result is [1, 2,
        /// list from index 2]. For args [1], the result is [1, null, list from index 1], and the
        /// missing optional stays null.
        /// </summary>
        public Object[] bind(Object[] args)
        {
            int nargs = (args == null) ? 0 : args.Length;
            if (nargs < m_num_required_args)
                Module1.dl("too_few_arguments\t" + m_num_required_args + "\t" + nargs);
            if (!m_has_rest)
            {
                int max_nargs = m_num_required_args + m_num_optional_args;
                if (nargs > max_nargs)
                    Module1.dl("too_many_arguments\t" + max_nargs + "\t" + nargs);
            }
            // With no optionals and no rest, the caller's array is returned as is, even when it is
            // null.
            if (!m_has_rest && m_num_optional_args == 0)
                return args;
            int newargs_length = m_num_optional_args + m_num_required_args;
            if (m_has_rest)
                newargs_length++;
            Object[] newargs = new Object[newargs_length];
            int i = 0;
            for (; i < m_num_required_args; i++)
                newargs[i] = args[i];

            // cnt is the number of optional slots actually supplied. i keeps advancing through
            // them, so the rest list starts right after the last one.
            int cnt = Math.Min(nargs - m_num_required_args, m_num_optional_args);
            for (int j = cnt; j > 0; j--, i++)
                newargs[i] = args[i];
            if (m_has_rest)
                newargs[i] = PCons.FromArray(args, i);
            return newargs;
        }

        public override String ToString()
        {
            return PCons._ToString(m_param_names);
        }
    }
}
