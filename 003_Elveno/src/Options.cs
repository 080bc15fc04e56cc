/*
 * Wraps an int as a set of flags read and written by bit index; AxisOptions and PlotOptions name
 * the positions with private enums, whose declaration order gives each bit number.
 */
using System;

namespace Elveno
{
	internal class Options
	{
		private int bits;

		public Options(int bits)
		{
			this.bits = bits;
		}

		private void CheckIndex(int index)
		{
			if (index < 0 || index > 32)
			{
				throw new IndexOutOfRangeException();
			}
		}

		public bool GetBit(int index)
		{
			CheckIndex(index);
			// Masks a single bit: with bits 5 (binary 101), index 0 and 2 give true and index 1
			// gives false.
			return (bits & (1 << index)) == 0 ? false : true;
		}
		
		public void SetBit(int index, bool b)
		{
			CheckIndex(index);
			if (b)
				bits |= 1 << index;
			else
				bits &= ~(1 << index);
		}
	}

	internal class AxisOptions : Options
	{
		private enum Bits
		{
			/// <summary>
			/// ULAUTO is bit 0 and CATEGORY is bit 6; bits 0x11 sets ULAUTO and AUTOSCALE.
			/// </summary>
			ULAUTO,
			LLAUTO,
			M1AUTO,
			M2AUTO,
			AUTOSCALE,
			LOG,
			CATEGORY,
		}

		/// <summary>
		/// These are not part of the bit word and are not assigned in this class.
		/// </summary>
		public double ll;
		public double ul;

		public AxisOptions(int bits) : base(bits) { }

		// Upper limit auto bit
		public bool isULAuto()
		{
			return GetBit((int)Bits.ULAUTO);
		}

		// Lower limit auto bit
		public bool isLLAuto()
		{
			return GetBit((int)Bits.LLAUTO);
		}

		// Marker1 auto bit
		public bool isM1Auto()
		{
			return GetBit((int)Bits.M1AUTO);
		}

		// Marker2 auto bit
		public bool isM2Auto()
		{
			return GetBit((int)Bits.M2AUTO);
		}

		public bool isAutoscale()
		{
			return GetBit((int)Bits.AUTOSCALE);
		}

		// Log bit
		public bool isLog()
		{
			return GetBit((int)Bits.LOG);
		}

		// Category bit
		public bool isCategory()
		{
			return GetBit((int)Bits.CATEGORY);
		}
	}

	internal class PlotOptions : Options
	{
		private enum Bits
		{
			/// <summary>
			/// POLAR is bit 0, EQUAL bit 1 and Y2 bit 2.
			/// </summary>
			POLAR,
			EQUAL,
			Y2,
		}

		public PlotOptions(int bits) : base(bits) { }

		public bool isPolar()
		{
			return GetBit((int)Bits.POLAR);
		}

		public bool equalScales()
		{
			return GetBit((int)Bits.EQUAL);
		}

		public bool hasY2()
		{
			return GetBit((int)Bits.Y2);
		}
	}
}
