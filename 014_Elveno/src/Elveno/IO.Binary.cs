/*
 * Reads and writes raw binary files of one numeric type, and PCM wave files, for the worksheet
 * functions READBIN, WRITEBIN, GETWAVINFO, READWAV and WRITEWAV. binType checks a type name and
 * size gives its width; decode and encode convert single values and reverse the bytes when the
 * requested order differs from the machine's. bytes reads a whole file into memory, and wav walks
 * its RIFF chunks once to find the format fields and the data bounds that both wave readers use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mcd;
using Mpl.Run;

namespace Elveno
{
	/// <summary>
	/// Binary data files and PCM wave files. A wave file reads as one column per channel of the
	/// sample values (8-bit 0..255, wider signed); GETWAVINFO gives channels, sample rate, bits
	/// per sample and bytes per second.
	/// </summary>
	public partial struct IO
	{
		private static readonly string[] types = { "byte", "int8", "uint8", "int16", "uint16", "int32", "uint32", "float32", "float64", "single", "double" };

		private static int size(string type)
		{
			switch (type)
			{
				case "byte": case "int8": case "uint8": return 1;
				case "int16": case "uint16": return 2;
				// The default of 8 covers float64 and double.
				case "int32": case "uint32": case "float32": case "single": return 4;
				default: return 8;
			}
		}

		private static string binType(object v, uint arg)
		{
			// Lower-cased first, so Int16 and int16 name the same type.
			string t = Module1.argString(v, arg, "must be string").ToLowerInvariant();
			if (Array.IndexOf(types, t) < 0)
			{
				AppException.Raise("must be one of " + string.Join(", ", types), arg);
			}
			return t;
		}

		private static double decode(byte[] b, int at, string type, bool big)
		{
			int n = size(type);
			byte[] x = new byte[n];
			Array.Copy(b, at, x, 0, n);
			// Bytes are reversed only when the requested order differs from the machine's. For
			// example, int16 big-endian bytes 01 02 on a little-endian machine become 02 01 and
			// read as 258.
			if (big == BitConverter.IsLittleEndian)
			{
				Array.Reverse(x);
			}
			switch (type)
			{
				// The byte is reinterpreted as signed, so 0xFF gives -1.
				case "int8": return (sbyte)x[0];
				case "byte": case "uint8": return x[0];
				case "int16": return BitConverter.ToInt16(x, 0);
				case "uint16": return BitConverter.ToUInt16(x, 0);
				case "int32": return BitConverter.ToInt32(x, 0);
				case "uint32": return BitConverter.ToUInt32(x, 0);
				case "float32": case "single": return BitConverter.ToSingle(x, 0);
				default: return BitConverter.ToDouble(x, 0);
			}
		}

		private static byte[] encode(double v, string type, bool big)
		{
			byte[] x;
			switch (type)
			{
				// Values are rounded with Math.Round, which rounds halves to even (2.5 gives 2).
				// For int8, -1 becomes sbyte -1 and is stored as byte 0xFF.
				case "int8": x = new[] { (byte)(sbyte)Math.Round(v) }; break;
				case "byte": case "uint8": x = new[] { (byte)Math.Round(v) }; break;
				case "int16": x = BitConverter.GetBytes((short)Math.Round(v)); break;
				case "uint16": x = BitConverter.GetBytes((ushort)Math.Round(v)); break;
				case "int32": x = BitConverter.GetBytes((int)Math.Round(v)); break;
				case "uint32": x = BitConverter.GetBytes((uint)Math.Round(v)); break;
				// Narrowing to float keeps only single precision.
				case "float32": case "single": x = BitConverter.GetBytes((float)v); break;
				default: x = BitConverter.GetBytes(v); break;
			}
			if (big == BitConverter.IsLittleEndian)
			{
				Array.Reverse(x);
			}
			return x;
		}

		private static bool endian(object v, uint arg)
		{
			// An absent endian argument means little-endian; a given one must be exactly 0 or 1.
			if (v == null)
			{
				return false;
			}
			double e = Module1.argNum(v, arg);
			if (e != 0 && e != 1)
			{
				AppException.Raise("must be 0 (little-endian) or 1 (big-endian)", arg);
			}
			return e == 1;
		}

		private static byte[] bytes(string cwd, object file_)
		{
			string p = Module1.path(cwd, Module1.argString(file_, 1, "must be string"));
			if (!File.Exists(p))
			{
				AppException.Raise("could not find file " + p, 1u);
			}
			return File.ReadAllBytes(p);
		}

		/// <summary>READBIN(file, type, [endian], [cols], [skip bytes], [max rows]): the values row by row.</summary>
		public static object READBIN(string cwd, object[] args)
		{
			Module1.enough(args, 2, 6);
			byte[] b = bytes(cwd, args[0]);
			string type = binType(args[1], 2);
			bool big = endian(at(args, 2), 3);
			int cols = at(args, 3) == null ? 1 : (int)Module1.argNum(at(args, 3), 4);
			int skip = at(args, 4) == null ? 0 : (int)Module1.argNum(at(args, 4), 5);
			int most = at(args, 5) == null ? int.MaxValue : (int)Module1.argNum(at(args, 5), 6);
			if (cols < 1)
			{
				AppException.Raise("must be positive", 4u);
			}
			if (skip < 0 || skip > b.Length)
			{
				AppException.Raise("must be between 0 and the file's length", 5u);
			}
			// Row count example: a 100-byte file read as int32 with skip 4 and cols 3 gives 96 / 4
			// / 3 = 8 rows. Bytes that do not fill a whole row are ignored, and max rows can only
			// lower the count.
			int n = size(type), rows = Math.Min(most, (b.Length - skip) / n / cols);
			MatVal m = new MatVal(rows, cols);
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					m.set_real(r, c, decode(b, skip + (r * cols + c) * n, type, big));
			return m;
		}

		/// <summary>WRITEBIN(file, type, endian, M): the values of M row by row.</summary>
		public static object WRITEBIN(string cwd, object file_, object type_, object endian_, object M_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			string type = binType(type_, 2);
			bool big = endian(endian_, 3);
			// A scalar is wrapped as a 1 by 1 matrix before the matrix check.
			MatVal m = Module1.argMat(M_ is NumVal ? MatVal.Singleton(M_) : M_, 4, "must be matrix");
			if (!m.IsRealMatrix)
			{
				AppException.Raise("must be real matrix", 4u);
			}
			// File.Create replaces any existing file, and the values are written row by row, each
			// at the width of its type.
			using (FileStream fs = File.Create(Module1.path(cwd, file)))
			{
				for (int r = 0; r < m.Rows; r++)
					for (int c = 0; c < m.Cols; c++)
						fs.Write(encode(m.get_real(r, c), type, big), 0, size(type));
			}
			return m;
		}

		/// <summary>The format chunk of a PCM wave file and where its data starts and ends.</summary>
		private static void wav(byte[] b, out int channels, out int rate, out int bits, out int bytesPerSec, out int data, out int length)
		{
			// -1 marks a field that was not found, so the check after the loop can tell that a fmt
			// or data chunk is missing.
			channels = rate = bits = bytesPerSec = data = length = -1;
			// Only the RIFF tag at offset 0 and the WAVE tag at offset 8 are checked; the RIFF
			// size at 4 is not read.
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
			{
				AppException.Raise("not a wave file", 1u);
			}
			// Each chunk is an 8-byte header (4-byte id, 4-byte length) followed by its body; the
			// loop stops when no whole header is left. A later chunk with the same id overwrites
			// the values from an earlier one.
			for (int at = 12; at + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, at, 4);
				int len = BitConverter.ToInt32(b, at + 4);
				if (id == "fmt ")
				{
					// Format tag 1 is the only one accepted, as the message says. The two bytes at
					// offset +20 are skipped.
					if (BitConverter.ToInt16(b, at + 8) != 1)
					{
						AppException.Raise("only PCM wave files can be read", 1u);
					}
					channels = BitConverter.ToInt16(b, at + 10);
					rate = BitConverter.ToInt32(b, at + 12);
					bytesPerSec = BitConverter.ToInt32(b, at + 16);
					bits = BitConverter.ToInt16(b, at + 22);
				}
				else if (id == "data")
				{
					data = at + 8;
					// The data length is cut to the bytes actually present in the file.
					length = Math.Min(len, b.Length - data);
				}
				// Odd-length chunks are followed by a pad byte, so a chunk of length 17 moves the
				// position by 8 + 17 + 1 = 26.
				at += 8 + len + (len & 1);
			}
			if (channels < 1 || data < 0 || (bits != 8 && bits != 16 && bits != 24 && bits != 32))
			{
				AppException.Raise("not a wave file", 1u);
			}
		}

		public static object GETWAVINFO(string cwd, object file_)
		{
			int channels, rate, bits, bps, data, length;
			wav(bytes(cwd, file_), out channels, out rate, out bits, out bps, out data, out length);
			// Returns the header's own bytes-per-second value; it is not recomputed from the other
			// fields.
			return new MatVal(new double[] { channels, rate, bits, bps });
		}

		public static object READWAV(string cwd, object file_)
		{
			byte[] b = bytes(cwd, file_);
			int channels, rate, bits, bps, data, length;
			wav(b, out channels, out rate, out bits, out bps, out data, out length);
			// Frames example: 16-bit stereo data of 1000 bytes gives n = 2 and 1000 / 4 = 250
			// frames. A trailing partial frame is dropped.
			int n = bits / 8, frames = length / (n * channels);
			MatVal m = new MatVal(frames, channels);
			for (int f = 0; f < frames; f++)
			{
				for (int c = 0; c < channels; c++)
				{
					// Samples are interleaved, one per channel within each frame.
					int at = data + (f * channels + c) * n;
					// 8-bit samples stay unsigned; wider ones are signed little-endian. For 24
					// bits, the three bytes are shifted into the top of an int and shifted back
					// arithmetically to sign-extend them: FF FF FF gives -1.
					double v = n == 1 ? b[at] : n == 2 ? BitConverter.ToInt16(b, at) : n == 3 ? ((b[at] | b[at + 1] << 8 | b[at + 2] << 16) << 8) >> 8 : BitConverter.ToInt32(b, at);
					m.set_real(f, c, v);
				}
			}
			return m;
		}

		/// <summary>WRITEWAV(file, rate, bits, M): a PCM wave file of one channel per column of M.</summary>
		public static object WRITEWAV(string cwd, object file_, object rate_, object bits_, object M_)
		{
			string file = Module1.argString(file_, 1, "must be string");
			// The rate and bits arguments are truncated toward zero by the int casts.
			int rate = (int)Module1.argNum(rate_, 2), bits = (int)Module1.argNum(bits_, 3);
			if (rate < 1)
			{
				AppException.Raise("must be positive", 2u);
			}
			if (bits != 8 && bits != 16 && bits != 24 && bits != 32)
			{
				AppException.Raise("must be 8, 16, 24 or 32", 3u);
			}
			MatVal m = Module1.argMat(M_, 4, "must be matrix");
			if (!m.IsRealMatrix || m.Rows == 0)
			{
				AppException.Raise("must be real matrix", 4u);
			}
			// Data length example: 100 rows, 2 columns at 16 bits gives 100 * 2 * 2 = 400 bytes.
			int n = bits / 8, len = m.Rows * m.Cols * n;
			// Half of the full range of the sample width: 16 bits gives 32768, so samples are
			// clamped to -32768..32767.
			double max = Math.Pow(2, bits - 1);
			using (BinaryWriter w = new BinaryWriter(File.Create(Module1.path(cwd, file))))
			{
				w.Write(Encoding.ASCII.GetBytes("RIFF"));
				// The RIFF size counts every byte after this field: WAVE and fmt (8), the fmt
				// length (4), the fmt body (16), the data tag (4) and its length (4), which adds
				// up to 36 + len.
				w.Write(36 + len);
				w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16);
				w.Write((short)1);
				w.Write((short)m.Cols);
				w.Write(rate);
				// Bytes per second is rate * channels * bytes per sample, and the next field is
				// the bytes per frame.
				w.Write(rate * m.Cols * n);
				w.Write((short)(m.Cols * n));
				w.Write((short)bits);
				w.Write(Encoding.ASCII.GetBytes("data"));
				w.Write(len);
				for (int f = 0; f < m.Rows; f++)
				{
					for (int c = 0; c < m.Cols; c++)
					{
						double v = Math.Round(m.get_real(f, c));
						// 8-bit values are clamped to 0..255 as given, with no offset applied;
						// wider values are clamped to the signed range.
						v = n == 1 ? Math.Max(0, Math.Min(255, v)) : Math.Max(-max, Math.Min(max - 1, v));
						int iv = (int)v;
						// BinaryWriter writes little-endian; 24-bit samples are written as their
						// three low bytes, least significant first.
						if (n == 1) w.Write((byte)iv);
						else if (n == 2) w.Write((short)iv);
						else if (n == 3) { w.Write((byte)iv); w.Write((byte)(iv >> 8)); w.Write((byte)(iv >> 16)); }
						else w.Write(iv);
					}
				}
			}
			return m;
		}
	}
}
