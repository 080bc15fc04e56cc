/*
 * Data node with two integers, a Hashtable, a MatVal and a fwd link.
 */
using System;
using System.Collections;

using Mcd;
using Mpl;
using Mpl.Run;

internal class ARRAY_LIST
{
    public Int32 child_id;
    public Int32 nan_index;
    public Hashtable parent_parr;
    public MatVal next_mat;
    public ARRAY_LIST fwd;
}
