/*
 * Maps floats to bytes over a range and back, and packs int and float arrays into text as a hex
 * element count followed by separated elements, which the readers parse back.
 */
using System;
using UnityEngine;

namespace Garnomex
{
	public static class DataTypes
	{
		public static byte FloatToByte(float source, float min, float max)
		{
			// InverseLerp clamps to 0..1, so values outside min..max become 0 or 255; with min 0,
			// max 10 and source 2, the result is 0.2 * 255 = 51.
			source = Mathf.InverseLerp(min, max, source) * 255f;
			return (byte)Mathf.RoundToInt(source);
		}

		public static float ByteToFloat(byte source, float min, float max)
		{
			// This reverses FloatToByte: 51 with min 0 and max 10 gives 2.
			float b = source / 255f;
			b *= max - min;
			return b + min;
		}

	}

	public class IntArray
	{
		public static string ToString(int[] array)
		{
			// For [10, 255] the result is "2#A#FF". An empty array gives "0".
			string s = array.Length.ToString("X");
			for (int i = 0; i < array.Length; i++)
			{
				s += "#" + array[i].ToString("X");
			}
			return s;
		}

		public static int[] FromString(string s)
		{
			string[] layerbuffers = s.Split("#".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			int size = Convert.ToInt32(layerbuffers[0].Trim(),16);
			int[] ret = new int[size];
			// Entries after the count are ignored.
			for (int i = 1; i < size + 1; i++)
			{
				ret[i - 1] = Convert.ToInt32(layerbuffers[i].Trim(),16);
			}
			return ret;
		}

		public static void FromString(string s, ref int[] dest)
		{
			string[] layerbuffers = s.Split("#".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			int size = Convert.ToInt32(layerbuffers[0].Trim(), 16);
			// When the count exceeds dest, nothing is written; otherwise only the first count
			// elements change.
			if (size > dest.Length)
			{
				return;
			}
			for (int i = 1; i < size + 1; i++)
			{
				dest[i - 1] = Convert.ToInt32(layerbuffers[i].Trim(), 16);
			}
		}

	}

	public class FloatArray
	{
		public static string ToString(float[] array)
		{
			string s = array.Length.ToString("X");
			for (int i = 0; i < array.Length; i++)
			{
				s += "!" + D_TextFiles.Float(array[i]);
			}
			return s;
		}

		public static float[] FromString(string s)
		{
			string[] layerbuffers = s.Split("!".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			int size = Convert.ToInt32(layerbuffers[0].Trim(), 16);
			float[] ret = new float[size];
			for (int i = 1; i < size + 1; i++)
			{
				ret[i - 1] = Convert.ToSingle(layerbuffers[i].Trim());
			}
			return ret;
		}

		public static void FromString(string s, ref float[] dest)
		{
			string[] layerbuffers = s.Split("!".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			int size = Convert.ToInt32(layerbuffers[0].Trim(), 16);
			if (size > dest.Length)
			{
				return;
			}
			for (int i = 1; i < size + 1; i++)
			{
				dest[i - 1] = Convert.ToSingle(layerbuffers[i].Trim());
			}
		}

	}


}
