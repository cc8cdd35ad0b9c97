/*
 * Unsigned range with optional bounds, where a null bound imposes no limit and checks are
 * inclusive.
 */
using System;
using UnityEngine;

// represents a range of numbers
[Serializable]
public struct MinMaxUIntOptional
{
	public uint? Min;
	public uint? Max;

	public bool containsRequirement(uint val)
	{
		if(Min!=null && Min > val) return false;
		if(Max!=null && Max < val) return false;
		return true;
	}
}
