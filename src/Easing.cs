using System.Collections.Generic;
using UnityEngine;

public static class Easing
{
    /// <summary>
    /// All functions take elapsed time and total length and return progress, nominally 0 at the
    /// start and 1 at the end.
    /// </summary>
    public enum EasingType { CONST=0, LINEAR, EASE_IN, EASE_OUT, EASE_IN_OUT, EASE_IN_EXPO, EASE_OUT_EXPO }

    private delegate float EaseFunction(float current, float length);
    private static Dictionary<EasingType, EaseFunction> easeFunctions = new Dictionary<EasingType, EaseFunction>()
    {
        // function pairs must be coupled together (defined one after another, in the same order as in EasingType), always defining EASE_OUT for EASE_IN and vice versa
        { EasingType.CONST, new EaseFunction(easeConst) },
        { EasingType.LINEAR, new EaseFunction(easeLinear) },
        { EasingType.EASE_IN, new EaseFunction(easeIn) },
        { EasingType.EASE_OUT, new EaseFunction(easeOut) },
        { EasingType.EASE_IN_OUT, new EaseFunction(easeInOut) },
        { EasingType.EASE_IN_EXPO, new EaseFunction(easeInExpo) },
        { EasingType.EASE_OUT_EXPO, new EaseFunction(easeOutExpo) },
    };

    // convenience method
    public static float ease(EasingType type, float current, float length)
    {
        EaseFunction easeFunction;
        bool found = easeFunctions.TryGetValue(type, out easeFunction);
        if(found) 
            return easeFunction(current, length);
        // An unmapped type returns length unchanged, as CONST does.
        return length;
    }

    // functions should have absolute limits (no way to go beyond it), but can have extended limits (exceed @length at the end)

    /// <summary>
    /// does not change the value
    /// </summary>
    /// <returns>length</returns>
    private static float easeConst(float current, float length)
    {
        return length;
    }
    /// <summary>
    /// change with constant speed (returned value is precisely the fraction of the way from 0 to 1, basically meaning when the animtion is 25% complete, this function returns 0.25)
    /// </summary>
    private static float easeLinear(float current, float length)
    {
        // A length of 0 gives infinity or NaN; nothing guards it here or in the other functions.
        return current / length;
    }
    private static float easeIn(float current, float length)
    {
        float time = current / length;
        return time * time * time;
    }
    private static float easeOut(float current, float length)
    {
        // Cubic mirrored: at 50% it returns 1 - 0.125 = 0.875.
        float time = (current / length) - 1;
        return time * time * time + 1;
    }
    private static float easeInOut(float current, float length)
    {
        // Time is doubled so each half runs a full cubic; at 25% time = 0.5 and the result is
        // 0.0625.
        float time = 2 * (current / length);
        if ( time < 1 )
        {
            return 0.5f * (time * time * time);
        }

        time -= 2;
        return 0.5f * (time * time * time + 2);
    }
    private static float easeInExpo(float current, float length)
    {
        float time = current / length;
        // Never exactly 0 at the start: at current = 0 this returns 2^-10, about 0.001.
        return Mathf.Pow(2, 10 * (time-1));
    }
    private static float easeOutExpo(float current, float length)
    {
        float time = current / length;
        // Never exactly 1 at the end: at current = length this returns 1 - 2^-10, about 0.999.
        return -Mathf.Pow(2, -10 * time) + 1;
    }
}
