using System;
using UnityEngine;

// represents a range of numbers
[Serializable]
public struct MinMaxUInt
{
	public uint Min;
	public uint Max;

	public uint Random()
	{
		// The int upper bound is exclusive, hence +1 to include Max. Values above int.MaxValue
		// overflow when cast.
		return (uint)UnityEngine.Random.Range((int)this.Min, (int)this.Max + 1);
	}

	// used by "GUILayout"
	public override string ToString () {
		return "MinMaxUInt[" + this.Min + "," + this.Max + "]";
	}

	// checks if value t is in given range (inclusive)
	public bool contains (uint t) 
	{
		return Min <= t && t <= Max;
	}
}
