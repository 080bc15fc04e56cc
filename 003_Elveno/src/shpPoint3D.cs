/*
 * Mutable 3D point whose coordinates are read through X(), Y() and Z() and set through the
 * one-argument overloads of the same names; the copy constructor copies the three values.
 */
namespace Elveno
{
public class shpPoint3D {
	private double x;
	private double y;
	private double z;

	public shpPoint3D() {
		x=y=z=0;
	}
	public shpPoint3D(shpPoint3D p) {
		this.X(p.X());
		this.Y(p.Y());
		this.Z(p.Z());
	}
	public shpPoint3D(double x, double y, double z) {
		this.X(x);
		this.Y(y);
		this.Z(z);
	}
	public double X() {return x;}
	public double Y() {return y;}
	public double Z() {return z;}
	public void X(double x_) {x = x_;}
	public void Y(double y_) {y = y_;}
	public void Z(double z_) {z = z_;}
} // shpPoint3D
} // Elveno
