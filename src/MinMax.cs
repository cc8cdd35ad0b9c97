using System;
using UnityEngine;

// represents a range of numbers
[Serializable]
public struct MinMax
{
	public float Min;
	public float Max;
	
	public float Random()
	{
		return UnityEngine.Random.Range(this.Min, this.Max);
	}
	public void Include(float value)
	{
		// Assumes Min <= Max already; a value below Min never also updates Max.
		if (value < Min)
		{
			this.Min = value;
		}
		else
		{
			if (value > Max)
			{
				this.Max = value;
			}
		}
	}
	public float Length()
	{
		return this.Max - this.Min;
	}
	
	// returns index of the range segment value is in (0 <= x < segmentCount)
	public int segment(int segmentCount, float value)
	{
		// Values outside the range are clamped to the edge segments. Example: Min 0, Max 100, 2
		// segments, value 60 gives 1. Min == Max divides by zero.
		return Mathf.Clamp((int)((value - this.Min) / ((this.Max - this.Min)/segmentCount)), 0, segmentCount - 1);
	}
	
	// returns distance of value from the nearest border of its segment (always POSITIVE) 
	public float segmentBorderDistance(int segmentCount, float value)
	{
		float length = (this.Max - this.Min)/segmentCount;
		// The int cast truncates toward zero, so values below Min or past Max give segments
		// outside 0..segmentCount-1.
		int segment = (int)((value - this.Min) / length); // ignoring overstep
		float distanceToBorder = value - this.Min - segment*length;
		if (distanceToBorder > length/2)
		{
			// Folds the distance to the nearer border, e.g. length 10 and offset 7 gives 3.
			distanceToBorder = length - distanceToBorder;
		}
		return distanceToBorder;
	}
	
	// segment one-dimensional grid, determine value segment and (possibly-null) neighbour
	public void segmentAndNeighbor(int segmentCount, float value, out int current, out int? neighbor)
	{
		float length = (this.Max - this.Min)/segmentCount;
		float currentFloat = (value - this.Min) / length;
		current = (int)currentFloat;
		// Keeps only the fraction within the segment, used to pick the closer neighbour.
		currentFloat -= current;
		current = Mathf.Clamp(current, 0, segmentCount - 1);
		// The fraction is taken before clamping, so for out-of-range values it reflects the
		// unclamped position.
		if (currentFloat < 0.5)
		{
			if (current > 0)
			{
				neighbor = current - 1;
			}
			else
			{
				neighbor = null;
			}
		}
		else
		{
			if (current < segmentCount - 1)
			{
				neighbor = current + 1;
			}
			else
			{
				neighbor = null;
			}
		}
	}

	// used by "GUILayout"
	public override string ToString () {
		return "MinMax[" + this.Min + "," + this.Max + "]";
	}

	// returns average between Min and Max (ignoring segment count of any range errors)
	public float Average
	{
		get
		{
			return (this.Min + this.Max) / 2;
		}
	}

	/// <summary>
	/// Utilities for our optional min/max value
	/// </summary>
	/// <param name="range">The optional range to modify.
	/// If it's null, a new range will be created with both min and max set to the value.</param>
	/// <param name="value">The value to include in the range.</param>
	public static void IncludeOptional(ref MinMax? range, float value)
	{
		if (range != null)
		{
			// The struct is copied, changed and written back, because a nullable's Value cannot be
			// changed in place.
			MinMax r = (MinMax)range;
			r.Include(value);
			range = r;
		}
		else
		{
			range = new MinMax{ Min = value, Max = value };
		}
	}

	// returns value interpolated with t in [0;1]
	public float Lerp(float t)
	{
		return Mathf.Lerp(Min, Max, t);
	}
	
	// checks if value t is in given range (inclusive)
	public bool contains (float t) 
	{
		return Min <= t && t <= Max;
	}

	// return minimum absolute value in range
	public float absMin
	{
		get
		{
			if (Mathf.Abs(Min) < Mathf.Abs(Max))
			{
				return Min;
			}
			return Max;
		}
	}

	// return maximum absolute value in range
	public float absMax
	{
		get
		{
			// On equal magnitudes both absMin and absMax return Min.
			if (Mathf.Abs(Min) >= Mathf.Abs(Max))
			{
				return Min;
			}
			return Max;
		}
	}

}
