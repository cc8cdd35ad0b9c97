/*
 * Extension and helper methods for editing pixel data. The Texture2D versions read the pixels with
 * GetPixels, change the array in place and write it back with SetPixels. The array versions work
 * on row-major colour arrays, where index = column + row * width. The contrast helpers apply a
 * cosine S-curve, or its inverse, to the colour channels.
 */
using UnityEngine;

public static class TextureUtils
{
    public static void flipVertical(this Texture2D t, bool flipHorizontalToo = false)
    {
        Color[] pixels = t.GetPixels();
        flipVertical(ref pixels, t.width, t.height, flipHorizontalToo);
        t.SetPixels(pixels);
    }

    public static void flipVertical(ref Color[] colors, int width, int height, bool flipHorizontalToo = false)
    {
        // Rows i and height-1-i are swapped in pairs; an odd height would leave a middle row
        // unpaired, so it throws instead.
        if (height % 2 != 0)
            throw new System.Exception("FlipVertical requires that height is even");

        for (int i = 0; i < height / 2; ++i)
        {
            for (int j = 0; j < width; ++j)
            {
                int index1 = j + i * width;
                // With flipHorizontalToo the column is mirrored as well, which turns the image by
                // 180 degrees. Example: at width 4 and height 2, index 0 swaps with index 4, or
                // with index 7 when mirrored.
                int index2 = (flipHorizontalToo ? width - 1 - j : j) + (height - 1 - i) * width;
                Color temp = colors[index1];
                colors[index1] = colors[index2];
                colors[index2] = temp;
            }
        }
    }

    public static void flipHorizontal(this Texture2D t)
    {
        if (t.width % 2 != 0)
            throw new System.Exception("FlipHorizontal requires that width is even");

        Color[] pixels = t.GetPixels();
        for (int i = 0; i < t.height; ++i)
        {
            for (int j = 0; j < t.width / 2; ++j)
            {
                int index1 = j + i * t.width;
                int index2 = t.width - 1 - j + i * t.width;
                Color temp = pixels[index1];
                pixels[index1] = pixels[index2];
                pixels[index2] = temp;
            }
        }
        t.SetPixels(pixels);
    }

    public static void fillColor(this Texture2D t, Color color)
    {
        Color[] pixels = new Color[t.height * t.width];
        for (int i = 0; i < pixels.Length; ++i)
        {
            pixels[i] = color;
        }
        t.SetPixels(pixels);
    }

    /// <summary>
    /// Blends input (0..1) toward a cosine curve by the size of contrast; 0, 0.5 and 1 map to
    /// themselves. Positive contrast pushes values away from 0.5 (0.75 gives about 0.85), and
    /// negative pulls them toward it (0.75 gives about 0.65). Magnitudes above 1 act as 1 because
    /// Mathf.Lerp clamps t.
    /// </summary>
    public static float contrast(float input, float contrast)
    {
        float contrasted;
        if (contrast < 0)
        {
            if (input > 0.5f)
                contrasted = 0.5f + (1 - Mathf.Cos((float)((input - 0.5f) * System.Math.PI))) / 2f;
            else
                contrasted = 0.5f - (1 - Mathf.Cos((float)((0.5f - input) * System.Math.PI))) / 2f;
        }
        else
        {
            if (input > 0.5f)
                contrasted = 0.5f + Mathf.Cos((float)((input - 0.5f - 0.5f) * System.Math.PI)) / 2f;
            else
                contrasted = 0.5f - Mathf.Cos((float)((0.5f - input - 0.5f) * System.Math.PI)) / 2f;
        }
        return Mathf.Lerp(input, contrasted, Mathf.Abs(contrast));
    }

    public static void contrast(ref Color[] colors, int width, int height, float contr)
    {
        if (contr != 0)
        {
            // The curve is sampled once per byte value into a lookup table. Each pixel is then
            // converted to Color32 and its red, green and blue bytes are remapped, while alpha is
            // not remapped. A contr of 0 leaves the array untouched.
            byte[] contrastLUT = new byte[256];

            for (int i = 0; i < 256; ++i)
                contrastLUT[i] = (byte)Mathf.Clamp(Mathf.RoundToInt(contrast(i / 255f, contr) * 255f), 0, 255);

            for (int i = 0; i < colors.Length; ++i)
            {
                Color32 c = colors[i];
                c.r = contrastLUT[c.r];
                c.g = contrastLUT[c.g];
                c.b = contrastLUT[c.b];
                colors[i] = c;
            }
        }
    }

    public static bool isTrueColor(this TextureFormat format)
    {
        return format == TextureFormat.RGB24 || format == TextureFormat.RGBA32 || format == TextureFormat.ARGB32 || format == TextureFormat.BGRA32;
    }

    public static bool isCompressed(this TextureFormat format)
    {
        return format == TextureFormat.DXT1 || format == TextureFormat.DXT5;
    }
}
