/*
 * Checks Image routines on small synthetic images. M builds a matrix from a function of row and
 * column, Noise gives random grey levels from a fixed seed, Square is a 200-valued square on 10,
 * and Near compares shapes and then every element within a tolerance. Tests cover colour
 * conversion, spatial and Fourier filters, morphology, geometry, transforms, histograms and raw
 * files.
 */
using System;
using System.IO;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class ImageTests
{
    static MatVal M(int rows, int cols, Func<int, int, double> f)
    {
        MatVal m = new MatVal(rows, cols);
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < cols; c++) m.set_real(r, c, f(r, c));
        return m;
    }

    static NumVal N(double x) { return new NumVal(x); }

    /// <summary>
    /// The fixed seed makes two Noise(n) calls give the same image, which the rotate check depends
    /// on.
    /// </summary>
    static MatVal Noise(int n) { Random g = new Random(3); return M(n, n, (r, c) => g.Next(256)); }

    // A 9x9 image: a 5x5 square of 200 on 10.
    static readonly MatVal Square = M(9, 9, (r, c) => r >= 2 && r <= 6 && c >= 2 && c <= 6 ? 200 : 10);

    static void Near(object expected, object actual, double tol)
    {
        MatVal a = (MatVal)expected, b = (MatVal)actual;
        Assert.Equal(a.Rows, b.Rows);
        Assert.Equal(a.Cols, b.Cols);
        // Near walks the flat element index, so any shapes that match are compared cell by cell.
        for (int i = 0; i < a.Isize; i++) Assert.Equal(a.get_real(i), b.get_real(i), tol);
    }

    [Fact]
    public void ColourSpacesArePackedSideBySideAndInvert()
    {
        MatVal r = Noise(6), g = (MatVal)Image.rotate90(r), b = (MatVal)Image.vertflip(r);
        // Three 6x6 planes come back side by side as 18 columns. extract2 takes plane k, and
        // converting back must return augment3 of the inputs.
        MatVal hsv = (MatVal)Image.rgb_to_hsv3(r, g, b);
        Assert.Equal(18, hsv.Cols);
        Near(Image.augment3(r, g, b), Image.hsv_to_rgb3(Image.extract2(hsv, N(0)), Image.extract2(hsv, N(1)), Image.extract2(hsv, N(2))), 1e-9);
        // For pure red, Y = 0.299 * 255 = 76.245 and Cr = 128 + 0.5 * 255 = 255.5.
        MatVal ycc = (MatVal)Image.rgb_to_ycbcr3(M(1, 1, (i, j) => 255), M(1, 1, (i, j) => 0), M(1, 1, (i, j) => 0));
        Assert.Equal(76.245, ycc.get_real(0, 0), 9);
        Assert.Equal(255.5, ycc.get_real(0, 2), 9);
        Assert.Equal(11.0, ((MatVal)Image.rgb_to_gray3(M(1, 1, (i, j) => 10), M(1, 1, (i, j) => 10), M(1, 1, (i, j) => 20))).get_real(0), 9);
    }

    [Fact]
    public void SpatialFiltersAndEdges()
    {
        MatVal ramp = M(3, 3, (r, c) => 3 * r + c);
        // The kernel [0, 1] shifts each row right by one, and column 0 keeps its own value.
        Near(M(3, 3, (r, c) => 3 * r + Math.Max(c - 1, 0)), Image.convolve(ramp, M(1, 2, (r, c) => c), N(0), N(0)), 0);
        MatVal salt = M(5, 5, (r, c) => r == 2 && c == 2 ? 255 : 7);
        // A median removes the lone 255 pixel, and Sobel on a constant image gives 0 everywhere.
        Near(M(5, 5, (r, c) => 7), Image.medfilt(salt), 0);
        Near(M(5, 5, (r, c) => 0), Image.sobel(M(5, 5, (r, c) => 7)), 0);
        // Canny marks (2, 4) on the square's top edge but not its centre (4, 4) or the far corner
        // (0, 0).
        MatVal edges = (MatVal)Image.canny(Square, N(1), N(20), N(100));
        Assert.Equal(255, edges.get_real(2, 4));
        Assert.Equal(0, edges.get_real(4, 4));
        Assert.Equal(0, edges.get_real(0, 0));
    }

    [Fact]
    public void FourierFiltersUndoEachOther()
    {
        MatVal a = Noise(16);
        // Deconvolving with the same width undoes the Gaussian blur to within 1e-5.
        Near(a, Image.gaussdeconv(Image.gaussconv(a, N(0.7)), N(0.7), N(1e-12)), 1e-5);
        // A kernel of one 1 at (0, 1) shifts the columns round by one.
        Near(M(16, 16, (r, c) => a.get_real(r, (c + 15) % 16)), Image.matconv(a, M(1, 2, (r, c) => c)), 1e-9);
    }

    [Fact]
    public void MorphologyAndRegions()
    {
        MatVal box = M(3, 3, (r, c) => 1);
        // A 3x3 box with origin (2, 2) shrinks the square to rows and columns 3 to 5 and sets
        // those cells to 255. erode8 must give the same result.
        MatVal er = (MatVal)Image.erode(1, Square, box, N(2), N(2), N(100));
        Near(M(9, 9, (r, c) => r >= 3 && r <= 5 && c >= 3 && c <= 5 ? 255 : 0), er, 0);
        Near(er, Image.erode8(Square, N(100)), 0);
        // dilate4 grows (1, 4), just above the top edge, but not the diagonal (1, 1).
        Assert.Equal(255, ((MatVal)Image.dilate4(Square, N(100))).get_real(1, 4));
        Assert.Equal(0, ((MatVal)Image.dilate4(Square, N(100))).get_real(1, 1));
        // From the centre (4, 4), the nearest cell outside the square, in row 1, is 3 away.
        Assert.Equal(3, ((MatVal)Image.distform(Square, N(100))).get_real(4, 4), 12);
        MatVal two = M(6, 8, (r, c) => (r < 2 && c < 2) || (r > 3 && c > 4) ? 1 : 0);
        // The two blocks get separate labels, and the lower one is 2.
        Assert.Equal(2, ((MatVal)Image.concomp(two, N(0), N(4))).get_real(5, 7));
        // Growing from (4, 4) fills the square, which includes (6, 6) but not (7, 6).
        Assert.Equal(255, ((MatVal)Image.reg_grow(Square, N(4), N(4), N(5))).get_real(6, 6));
        Assert.Equal(0, ((MatVal)Image.reg_grow(Square, N(4), N(4), N(5))).get_real(7, 6));
    }

    [Fact]
    public void GeometryKeepsOrientationAndOrigin()
    {
        MatVal a = M(2, 3, (r, c) => 3 * r + c);
        // After rotate90, the first row holds the last column of the input.
        Near(M(3, 2, (r, c) => new double[,] { { 2, 5 }, { 1, 4 }, { 0, 3 } }[r, c]), Image.rotate90(a), 0);
        Near(Image.rotate180(Noise(8)), Image.rotate(Noise(8), N(Math.PI)), 1e-9);
        // With origin 1, position (2, 2) means index (1, 1).
        Near(M(3, 3, (r, c) => r > 0 && c > 0 ? 1 : 0), Image.putregion(1, M(3, 3, (r, c) => 0), M(2, 2, (r, c) => 1), N(2), N(2)), 0);
        MatVal rows = M(2, 3, (r, c) => r + 1), cols = M(2, 3, (r, c) => Math.Min(c + 2, 3));
        // With origin 1, output (r, c) reads a at row rows - 1 = r and column cols - 1 = min(c +
        // 1, 2).
        Near(M(2, 3, (r, c) => 3 * r + Math.Min(c + 1, 2)), Image.warp(1, a, MatVal.Pair(rows, cols)), 1e-12);
    }

    [Fact]
    public void CosineAndWaveletTransformsInvert()
    {
        MatVal a = Noise(16);
        Near(a, Image.idct(Image.dct(a)), 1e-9);
        // The DCT of a constant 5 puts 5 * sqrt(256) = 80 at (0, 0).
        Assert.Equal(16 * 5.0, ((MatVal)Image.dct(M(16, 16, (r, c) => 5))).get_real(0, 0), 9);
        Near(a, Image.iwave2d(Image.wave2d(a, N(2)), N(2)), 1e-9);
        // A 6x6 image with 2 levels raises.
        Assert.Throws<AppException>(() => Image.wave2d(M(6, 6, (r, c) => 0), N(2)));
    }

    [Fact]
    public void HistogramsAndThresholds()
    {
        // With 4 bins, the 56 background pixels of 10 fall in the first and the 25 square pixels
        // of 200 in the last.
        Near(new MatVal(new double[] { 56, 0, 0, 25 }), Image.imhist(Square, N(4)), 0);
        // Equalising the two grey levels maps them to 0 and 255.
        Near(M(9, 9, (r, c) => Square.get_real(r, c) > 100 ? 255 : 0), Image.equalize(Square), 0);
        Near(Image.threshold(Square, N(100)), Image.binarize_auto(Square), 0);
    }

    [Fact]
    public void RawFilesRoundTrip()
    {
        string dir = Path.GetTempPath();
        // The third plane holds 300, above one byte, and with 2 bytes per sample it reads back
        // unchanged. The file holds 4 rows × 12 columns × 2 bytes = 96 bytes.
        MatVal rgb = (MatVal)Image.augment3(Noise(4), Square.SubMatrix(0, 4, 0, 4), M(4, 4, (r, c) => 300));
        Image.imgwrite_raw(dir, new StrVal("elveno_image_test.raw"), rgb, N(3), N(2));
        Assert.Equal(4 * 12 * 2, new FileInfo(Path.Combine(dir, "elveno_image_test.raw")).Length);
        Near(rgb, Image.imgread_raw(dir, new StrVal("elveno_image_test.raw"), N(4), N(4), N(3), N(2), N(0)), 0);
        File.Delete(Path.Combine(dir, "elveno_image_test.raw"));
    }
}
