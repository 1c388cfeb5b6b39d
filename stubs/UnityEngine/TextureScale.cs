// Stand-in for the TextureScale resize helper (a Unity community script) that ScreenshotCreator calls:
// nearest-neighbour scaling of a Texture2D in place.
using UnityEngine;

public class TextureScale
{
    /// <summary>Scales the texture's pixels to the new size; the same texture object holds them afterwards.</summary>
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] src = tex.GetPixels();
        int w = tex.width, h = tex.height;
        var dst = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
            for (int x = 0; x < newWidth; x++)
                dst[y * newWidth + x] = src[(y * h / newHeight) * w + x * w / newWidth];
        tex.Reinitialize(newWidth, newHeight, dst);
    }
}
