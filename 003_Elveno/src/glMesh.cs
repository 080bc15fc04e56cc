/*
 * LRect3 holds a 3D bounding box and its extents; glMesh stores a flat row-major vertex array
 * together with that box and maps vertices into the cube from -1 to 1.
 */
namespace Elveno
{
public class LRect3 {
	public double xmin, xmax, ymin, ymax, zmin, zmax;
	public double Dx, Dy, Dz;

	public LRect3() {
		xmin = xmax = ymin = ymax = zmin = zmax = 0;
	}
	public LRect3(double xmin_, double xmax_, double ymin_, double ymax_, double zmin_, double zmax_) {
		xmin = xmin_;
		xmax = xmax_;
		ymin = ymin_;
		ymax = ymax_;
		zmin = zmin_;
		zmax = zmax_;
		// The extents are computed only here, so later changes to the fields do not update them.
		Dx = xmax - xmin;
		Dy = ymax - ymin;
		Dz = zmax - zmin;
	}
} // LRect3

public class glMesh {
	private LRect3 rect;
	public int m_rows, m_cols;
	private shpPoint3D[] m_vertices;

	public glMesh(LRect3 rc, int rows, int cols, shpPoint3D[] vertices) {
		rect = rc;
		m_rows = rows;
		m_cols = cols;
		m_vertices = vertices;
	} // ctor
	public double getZ(int row, int col) {return m_vertices[row*m_cols + col].Z();}
	public void setZ(int row, int col, double z) {m_vertices[row*m_cols + col].Z(z);}
	public LRect3 Rect() {return rect;}
	public shpPoint3D Vertex(int row, int col) {
		return m_vertices[row*m_cols + col];
	} // Vertex
	/// <summary>
	/// Takes col before row and works on a copy, so the stored vertex is unchanged. Example: xmin
	/// 0, xmax 10 and x 2.5 give -0.5.
	/// </summary>
	public shpPoint3D NormalizedVertex(int col, int row) {
		LRect3 r = this.Rect();
		shpPoint3D p = new shpPoint3D(this.Vertex(row,col));
		p.X( -1.0 + 2.0 * (p.X() - r.xmin) / r.Dx );
		p.Y( -1.0 + 2.0 * (p.Y() - r.ymin) / r.Dy );
		p.Z( -1.0 + 2.0 * (p.Z() - r.zmin) / r.Dz );
		return p;
	} // NormalizedVertex
} // glMesh
} // Elveno
