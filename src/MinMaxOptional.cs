using System;
using UnityEngine;

// represents a range of numbers
[Serializable]
public struct MinMaxOptional
{
	// const epsilon is required, because of some weird compilation issue when comparing certain numbers like 9.42 > 9.42
	// settings value = 9.42 and requirement(Min) = 9.42 and comparing them --> incorrect result when the code is compiled in release mode
	public const float REQUIREMENT_EPSILON = 0.0001f;

	public float? Min;
	public float? Max;

	public bool containsRequirement(float val)
	{
		// A value below Min by no more than the epsilon still passes, e.g. Min 9.42 and value
		// 9.41995.
		if(Min!=null && Min > val && Mathf.Abs((float)Min-val)>REQUIREMENT_EPSILON) return false;
		if(Max!=null && Max < val && Mathf.Abs((float)Max-val)>REQUIREMENT_EPSILON) return false;
		return true;
	}
	
	public float getFirst()
	{
		// Only logs a warning; the method still returns a value below.
		if(Min!=null && Max!=null) Debug.LogWarning("MinMaxOptional has both Min and Max non-null, this is invalid for weapon requirement.");
		if(Min==null && Max==null) Debug.LogWarning("MinMaxOptional has both Min and Max null, this is impossible for weapon requirement that failed.");
		if(Min!=null) return (float)Min;
		if(Max!=null) return (float)Max;
		// With neither bound set this falls back to 0.
		return 0;
	}
	
	public override string ToString () {
		return "MinMaxOptional[" + Min + "," + Max + "]";
	}
	
	// converts MinMaxOptional to MinMaxUIntOptional by simply rounding each value
	// note: MinMaxUIntOptional.containsRequirement is different from this function
	public MinMaxUIntOptional round()
	{
		MinMaxUIntOptional result;
		// A negative bound becomes a large uint when cast, since RoundToInt returns an int.
		result.Min = Min!=null ? (uint?)Mathf.RoundToInt((float)Min) : null;
		result.Max = Max!=null ? (uint?)Mathf.RoundToInt((float)Max) : null;
		return result;
	}
}
