using System;
using System.Collections.Generic;
using Mpl.Run;

namespace Mcd
{
    /// <summary>
    /// Options of a worksheet's calculation.
    /// </summary>
    [Serializable]
    public class RuntimeOptions
    {
        public static bool strict_comparisons;
        public static bool zero_over_zero_is_zero;

        public UnitSystem m_unit_system;
    }

    /// <summary>
    /// A named system of units; each unit is a Cons (name . value).
    /// </summary>
    [Serializable]
    public class UnitSystem
    {
        public readonly string Name;
        public readonly string Guid;
        public readonly List<Cons> Units = new List<Cons>();

        public UnitSystem(string name, string guid, Cons units)
        {
            Name = name;
            Guid = guid;
            for (Cons c = units; c != null; c = (Cons)c.Field2) {
                Units.Add((Cons)c.Field1);
            }
        }

        public DimVal Find(string name)
        {
            foreach (Cons u in Units) {
                if ((string)u.Field1 == name) {
                    return (DimVal)u.Field2;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Slots of the vector that describes a quick-plot trace.
    /// </summary>
    public enum QP_Trace_info
    {
        QP_Trace_coord,
        QP_Trace_style,
        QP_Trace_dim_x,
        QP_Trace_dim_y,
        QP_Trace_info_MAX
    }

    /// <summary>
    /// Slots of the vector that describes a quick-plot data set.
    /// </summary>
    public enum QP_data_info
    {
        QP_data_info_xlabels,
        QP_data_info_MAX
    }
}
