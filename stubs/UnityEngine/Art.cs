// Stand-in for Unity's art assets: blank placeholders that keep the values set on them; Texture2D keeps
// a real pixel array.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode;
    }

    /// <summary>Pixels run row by row from the bottom left, as in Unity.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        internal Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { Reinitialize(width, height, new Color[width * height]); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        internal void Reinitialize(int width, int height, Color[] colors)
        {
            this.width = width;
            this.height = height;
            pixels = colors;
        }

        /// <summary>Outside the texture the coordinate repeats or clamps as the wrap mode says.</summary>
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than array");
            Array.Copy(colors, pixels, pixels.Length);
        }
        /// <summary>Would upload the pixels to the GPU; they are already where they are read.</summary>
        public void Apply() { }

        /// <summary>Reads the screen into the texture at (destX, destY); nothing is drawn, so the screen is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x >= 0 && destX + x < width && destY + y >= 0 && destY + y < height)
                        pixels[(destY + y) * width + destX + x] = Color.black;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }
}
