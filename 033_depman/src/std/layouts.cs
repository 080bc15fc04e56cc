// Native C++ standard-library layouts that Module1's glue takes by pointer (containers, trees,
// strings, iterators). The managed dependency manager (DepGraph.cs) keeps its state in managed
// collections, so these carry no fields: they only give the glue's pointer types a name.
namespace std
{
	/// <summary>
	/// Each struct here is empty, so sizeof gives 1 and pointer arithmetic on a pointer to one
	/// steps a single byte; such a pointer serves only as a typed address.
	/// </summary>
	internal struct CppValue { }
	internal struct HeapNative { }
	/// <summary>
	/// depman also declares MapBase and MovingBuffer, and these std ones are different types, so
	/// code that imports both namespaces must qualify the name or the reference is ambiguous.
	/// </summary>
	internal struct MapBase { }
	internal struct MovingBuffer { }
	internal struct PriorityMapNative { }
	internal struct _Container_base0 { }
	internal struct _Container_base12 { }
	internal struct _Nonscalar_ptr_iterator_tag { }
	internal struct ab { }
	internal struct ad { }
	internal struct ae { }
	internal struct af { }
	internal struct ag { }
	internal struct ai { }
	internal struct aj { }
	internal struct ak { }
	internal struct al { }
	internal struct am { }
	internal struct an { }
	/// <summary>
	/// A nested _Node is named through its outer struct, as ao._Node or ar._Node, so each one is a
	/// type of its own, and a pointer to one does not convert to a pointer to another without a
	/// cast.
	/// </summary>
	internal struct ao { internal struct _Node { } }
	internal struct ap { }
	internal struct aq { }
	internal struct ar { internal struct _Node { } }
	internal struct at { }
	internal struct au { }
	internal struct av { }
	internal struct aw { }
	internal struct ay { }
	internal struct az { }
	internal struct bn { }
	internal struct bo { }
	internal struct bp { internal struct _Node { } }
	internal struct br { }
	internal struct bs { }
	internal struct bt { }
	internal struct bu { }
	internal struct cd { }
	internal struct ce { }
	internal struct cf { }
	internal struct cj { }
	internal struct cn { }
	internal struct co { }
	internal struct cp { }
	internal struct cs { }
	internal struct cu { }
	internal struct cv { }
	internal struct cw { }
	internal struct cx { }
	internal struct cy { }
	internal struct cz { }
	internal struct db { }
	internal struct dc { }
	internal struct dd { }
	internal struct de { }
	internal struct df { }
	internal struct dg { }
	internal struct dj { }
	internal struct dl { internal struct _Node { } }
	internal struct dn { }
	internal struct dp { }
	internal struct dq { }
	internal struct dr { internal struct _Node { } }
	internal struct du { }
	internal struct dv { }
	internal struct dw { }
	internal struct dy { }
	internal struct dz { internal struct _Node { } }
	internal struct ea { }
	internal struct eb { }
	internal struct ec { internal struct _Node { } }
	internal struct ed { }
	internal struct ef { }
	internal struct eg { internal struct _Node { } }
	internal struct eh { }
	internal struct ek { }
	internal struct el { }
	internal struct em { }
	internal struct en { }
	internal struct er { }
	internal struct ev { }
	/// <summary>
	/// C# names are case-sensitive, so std.exception is a different type from System.Exception; it
	/// is a struct, so it cannot be thrown or caught.
	/// </summary>
	internal struct exception { }
	internal struct fa { }
	internal struct fb { }
	internal struct fd { }
	internal struct ff { }
	internal struct fn { }
	internal struct fo { internal struct _Node { } }
	internal struct fp { }
	internal struct fq { }
	internal struct fr { }
	internal struct fs { internal struct _Node { } }
	internal struct ft { }
	internal struct fz { }
	internal struct ga { }
	internal struct gb { }
	internal struct gc { }
	internal struct gj { }
	internal struct gk { internal struct _Node { } }
	internal struct gl { }
	internal struct gn { }
	internal struct z { }
}

namespace Engine.Unmanaged
{
	/// <summary>
	/// These two live in Engine.Unmanaged, so bv here is a different type from any struct of the
	/// same name elsewhere and must be reached through its own namespace.
	/// </summary>
	internal struct bv { }
	internal struct std_label_set { }
}
