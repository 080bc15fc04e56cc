/*
 * Checks the signal routines against values worked by hand or known from filter theory: the real
 * and complex FFTs and their inverses, an IIR lowpass built from a Butterworth prototype, and
 * linear-phase FIR designs from lowpass and remez. V and N wrap doubles as MatVal and NumVal, and
 * Near compares a complex NumVal's real and imaginary parts to 9 places.
 */
using System;
using Elveno;
using Mcd;
using Mpl.Run;
using Xunit;

public class SignalTests
{
    static MatVal V(params double[] v) { return new MatVal(v); }

    static NumVal N(double v) { return new NumVal(v); }

    static void Near(double re, double im, object v)
    {
        NumVal n = (NumVal)v;
        Assert.Equal(re, n.Data.rp, 9);
        Assert.Equal(im, n.Data.ip, 9);
    }

    [Fact]
    public void FftAndItsInverse()
    {
        MatVal x = V(1, 2, 3, 4);
        MatVal f = (MatVal)Fourier.fft(x), F = (MatVal)Fourier.FFT(x);
        // Four real samples give 3 bins, n/2 + 1.
        Assert.Equal(3, f.Rows);
        // The plain DFT bin 1 of 1, 2, 3, 4 is 1 - 2i - 3 + 4i = -2 + 2i; FFT's value is that
        // divided by n = 4, and fft's -1 - 1i is its conjugate divided by sqrt(4).
        Near(-1, -1, f.get(1));
        Near(-0.5, 0.5, F.get(1));
        foreach (MatVal back in new[] { (MatVal)Fourier.ifft(f), (MatVal)Fourier.IFFT(F), (MatVal)Fourier.icfft(Fourier.cfft(x)) })
            for (int i = 0; i < 4; i++) Near(i + 1, 0, back.get(i));
        // A length of 3 raises AppException.
        Assert.Throws<AppException>(() => Fourier.fft(V(1, 2, 3)));
    }

    [Fact]
    public void IirLowpassFromButterworthPrototype()
    {
        object h = Signal.iirlow(Signal.butter(N(3)), N(0.1));
        // A lowpass passes frequency 0 with gain exactly 1, and at the cutoff 0.1 a Butterworth
        // magnitude is sqrt(1/2), the -3 dB point.
        Assert.Equal(1.0, ((NumVal)Signal.gain(h, N(0))).Data.rp, 9);
        NumVal c = (NumVal)Signal.gain(h, N(0.1));
        Assert.Equal(Math.Sqrt(0.5), Math.Sqrt(c.Data.rp * c.Data.rp + c.Data.ip * c.Data.ip), 9);
        double[] step = new double[200];
        for (int i = 0; i < step.Length; i++) step[i] = 1;
        // After 200 samples of a unit step, the output has settled at the DC gain of 1.
        Assert.Equal(1.0, ((MatVal)Signal.response(V(step), h, N(200))).get_real(199), 6);
    }

    [Fact]
    public void FirDesignsHaveLinearPhase()
    {
        MatVal h = (MatVal)Signal.lowpass(N(0.2), N(11), null);
        MatVal pair = new MatVal(11, 2);
        pair.setblock(0, 0, h);
        pair.set_real(0, 1, 1);
        MatVal d = (MatVal)Signal.grpdelay(pair, N(16));
        // A symmetric 11-tap FIR delays every frequency by (11 - 1) / 2 = 5 samples; every third
        // of the first 32 points is checked.
        for (int k = 0; k < 32; k += 3) Assert.Equal(5.0, d.get_real(k), 6);
        MatVal r = (MatVal)Signal.remez(N(21), V(0, 0.15, 0.25, 0.5), V(1, 0), V(1, 1));
        // Linear phase needs symmetric taps, so h[k] equals h[20 - k] across the 21-tap design.
        for (int k = 0; k < 10; k++) Assert.Equal(r.get_real(k), r.get_real(20 - k), 9);
        // Equiripple: about 0.011 from 1 in the passband and from 0 in the stopband (the phase is linear).
        MatVal g = (MatVal)Signal.magnitude(Signal.gain(r, V(0.05, 0.15, 0.3, 0.5)));
        Assert.Equal(new[] { 1.011, 0.989, 0.011, 0.011 }, new[] { Math.Round(g.get_real(0), 3), Math.Round(g.get_real(1), 3), Math.Round(g.get_real(2), 3), Math.Round(g.get_real(3), 3) });
    }
}
