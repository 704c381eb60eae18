using System;
using UnityEngine;

namespace StemFramework.Utils 
{
	/// <summary>
	/// Used to fix the inconsistencies of unity's random functions 
	/// </summary>
	public static class Random
	{
		/// <summary>
		/// Psuedos the random number between 0 and max
		/// </summary>
		/// <returns>The random.</returns>
		/// <param name="max">Max.</param>
		public static ushort PsuedoRandom(ushort max)
		{ 
			// Zero stays zero under xorshift, so a zero state is replaced with 65535.
			if(myXOShift == 0)
				myXOShift = 65535;
			
			if(max == 0)
			{
				Debug.LogWarning("Random was fed 0 as a max.");
				return 0;
			}
			
			// This runs between 1 and 16 shifts, depending on the current state.
			int iterations = (myXOShift % 16) + 1;
			
			for(int i = 0; i < iterations; ++i)
			{
				PsuedoShift();
			}
			
			// The result lies in 0 to max-1; for example, state 10385 with max 6 gives 5.
			return (ushort)(myXOShift % max);
		}
		
		/// <summary>
		/// Taken from the Xorshift RNGs paper. What this is designed to do is not be very random, 
		/// yet provide a wide range of seperate numbers that slowly incriment over. This means that 
		/// the random numbers are always random enough to not be ordered, but they are sorted enough
		/// to be relativly extremely consistent over both short and external periods of time.
		/// </summary>
		private static void PsuedoShift()
		{
			// The casts keep only the low 16 bits; for example, state 1 becomes 10385 after one
			// shift.
			myXOShift ^= (ushort)(myXOShift << 13);
			myXOShift ^= (ushort)(myXOShift >> 9);
			myXOShift ^= (ushort)(myXOShift << 7);
		}
			
		/// <summary>
		/// Seeded from the clock, giving 0 to 65534.
		/// </summary>
		static ushort myXOShift = (ushort) (( System.DateTime.Now.Ticks % 65535)); 	
	}
}
