/*
 * Computes two per-frequency results from the columns of a uniform scalar matrix, using the MKL
 * FFT wrapper for each transform. The first transforms the rightmost columns. It then returns, for
 * each frequency bin, the reciprocal of the summed squared magnitudes after scaling by the row
 * count. The second walks the columns in adjacent pairs and convolves each first column with the
 * reversed second. It then accumulates a per-bin delay over all pairs. Both methods raise an error
 * when the first argument is not a uniform scalar matrix, and both take a count from the second
 * argument.
 */
using Mcd;
namespace Elveno
{
   public partial struct Signal
   {
      public static object music(object X_, object Y_)
      {
         int count;
         MatVal data;
         uint exponent;
         int bin;
         double denominator;
         int k;
         double sum;
         double scaled;
         int column;
         int half;
         int cols;
         double power;
         NumVal element;
         MatVal[] transforms;
         double[] spectrum;
         string message;
         int rows;
         string notMatrixMessage = "must be scalar matrix";
         data = X_ as MatVal;
         if (data == null || !data.IsUniformScalar)
         {
            Mpl.Run.AppException.Raise(notMatrixMessage, 1);
         }
         count = (int)global::Module1.gz(Y_, 2u);
         cols = data.Cols;
         if (count > cols - 1)
         {
            Mpl.Run.AppException.Raise("integer too large", 2);
         }
         // The spectrum has cols/2+1 entries, for bins 0 through half, and count may not exceed
         // cols-1. For example, with 5 columns count can be at most 4, and the result has 3 bins.
         half = cols / 2;
         spectrum = new double[half + 1];
         transforms = new MatVal[count];
         rows = data.Rows;
         k = 0;
         if (0 < count)
         {
            // Columns are taken from the rightmost one backward, so transforms[0] holds the last
            // column. With 5 columns and a count of 2, columns 4 and then 3 are transformed.
            column = cols - 1;
            do
            {
               transforms[k] = MKLFourier.fft(data.Column(column)) as MatVal;
               k = k + 1;
               column = column - 1;
            } while (k < count);
         }
         for (bin = 0; bin <= half; bin++)
         {
            sum = 0;
            for (k = 0; k < count; k++)
            {
               num_val magnitude = default(num_val);
               message = "must be scalar";
               element = transforms[k].get___n6b86b273ff34fce19d6b804e(bin) as NumVal;
               if (element == null)
               {
                  Mpl.Run.AppException.Raise(message, uint.MaxValue);
                  return new MatVal(spectrum);
               }
               CoreExports.mcabs(ref magnitude, ref element.Data);
               // Each magnitude is divided by the row count before it is squared.
               scaled = magnitude.rp / rows;
               // This is square-and-multiply with exponent 2. The first pass skips the multiply
               // and squares scaled, and the second pass multiplies it in, so power ends as scaled
               // squared. For example, a magnitude of 6 over 3 rows gives 2, and power becomes 4.
               exponent = 2u;
               power = 1;
               while (true)
               {
                  if ((exponent & 1) != 0)
                  {
                     power = power * scaled;
                  }
                  exponent = exponent >> 1;
                  if (exponent == 0)
                  {
                     break;
                  }
                  scaled = scaled * scaled;
               }
               sum = power + sum;
            }
            // A zero sum is replaced by 1e-08 so the reciprocal stays finite, which gives 1e8 for
            // that bin.
            if (sum != 0)
            {
               denominator = sum;
            }
            else
            {
               denominator = 1e-08;
            }
            spectrum[bin] = 1 / denominator;
         }
         return new MatVal(spectrum);
      }
      /// <summary>
      /// Columns are used in pairs (0,1), (2,3) and so on. With an odd column count the last column
      /// is left out, so 5 columns give 2 pairs. The returned delay has 2·count entries.
      /// </summary>
      public static object grpdelay(object X_, object Y_)
      {
         int count;
         double weight;
         int column;
         int remaining;
         int pairs;
         int k;
         double order;
         NumVal term;
         NumVal accumulated;
         MatVal data;
         MatVal denominator;
         MatVal product;
         MatVal plain;
         MatVal weighted;
         MatVal delay;
         string notMatrixMessage = "must be scalar matrix";
         data = X_ as MatVal;
         if (data == null || !data.IsUniformScalar)
         {
            Mpl.Run.AppException.Raise(notMatrixMessage, 1);
         }
         count = (int)global::Module1.gz(Y_, 2u);
         pairs = data.Cols / 2;
         delay = new MatVal(count * 2);
         plain = new MatVal(count * 2);
         weighted = new MatVal(count * 2);
         if (1 <= pairs)
         {
            column = 1;
            remaining = pairs;
            do
            {
               MatVal numerator = data.Column(column - 1);
               denominator = data.Column(column);
               MatVal reversed = Matrix.reverse(denominator) as MatVal;
               // Convolving the first column of the pair with its reversed second column gives a
               // sequence c. Below, plain holds c and weighted holds k·c[k], and both are
               // zero-padded to length 2·count before the FFT.
               product = convol(numerator, reversed) as MatVal;
               k = 0;
               if (0 < product.Rows)
               {
                  do
                  {
                     term = product.get___n6b86b273ff34fce19d6b804e(k) as NumVal;
                     plain.set___n6b86b273ff34fce19d6b804e(k, term);
                     weight = k;
                     term.Data.rp = term.Data.rp * weight;
                     term.Data.ip = term.Data.ip * weight;
                     weighted.set___n6b86b273ff34fce19d6b804e(k, term);
                     k = k + 1;
                  } while (k < product.Rows);
               }
               k = product.Rows;
               if (k < count * 2)
               {
                  do
                  {
                     plain.set___n6b86b273ff34fce19d6b804e(k, 0d);
                     weighted.set___n6b86b273ff34fce19d6b804e(k, 0d);
                     k = k + 1;
                  } while (k < count * 2);
               }
               MatVal weightedSpectrum = MKLFourier.fft(weighted) as MatVal;
               MatVal plainSpectrum = MKLFourier.fft(plain) as MatVal;
               // For each bin, the delay gains Re(FFT(k·c)/FFT(c)) minus the denominator order,
               // which is the second column's row count less one. Because this is added into delay
               // for every pair, the result is the sum of the per-pair delays.
               order = denominator.Rows - 1;
               k = 0;
               if (k < count * 2)
               {
                  do
                  {
                     NumVal numeratorValue = weightedSpectrum.get___n6b86b273ff34fce19d6b804e(k) as NumVal;
                     NumVal denominatorValue = plainSpectrum.get___n6b86b273ff34fce19d6b804e(k) as NumVal;
                     NumVal ratio = Matrix.div(numeratorValue, denominatorValue) as NumVal;
                     accumulated = delay.get___n6b86b273ff34fce19d6b804e(k) as NumVal;
                     accumulated.Data.rp = accumulated.Data.rp + (ratio.Real - order);
                     delay.set___n6b86b273ff34fce19d6b804e(k, accumulated);
                     k = k + 1;
                  } while (k < count * 2);
               }
               column = column + 2;
               remaining = remaining - 1;
            } while (remaining > 0);
         }
         return delay;
      }
   }
}
