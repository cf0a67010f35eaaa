/*
 * Stand-ins for Unity's Texture, Texture2D, TextureFormat and Sprite. A Texture2D holds real
 * pixels: a Color per pixel, row by row from the bottom row up, as Unity lays them out (the
 * stand-in keeps the colours as given, without rounding them to 8 bits). A Sprite is a part of a
 * texture.
 */
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        internal int widthField;
        internal int heightField;

        internal Texture()
        {
        }

        public int width
        {
            get { return widthField; }
        }

        public int height
        {
            get { return heightField; }
        }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] pixels;

        // A new texture is transparent black.
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("A texture's width and height cannot be negative.");
            }
            widthField = width;
            heightField = height;
            pixels = new Color[width * height];
        }

        // Outside the texture the pixels repeat, as with Unity's default wrap mode.
        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return Color.clear;
            }
            x = Repeat(x, widthField);
            y = Repeat(y, heightField);
            return pixels[y * widthField + x];
        }

        // A pixel outside the texture is left alone.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= widthField || y >= heightField)
            {
                return;
            }
            pixels[y * widthField + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, widthField, heightField, colors);
        }

        // Fills a block, from its bottom row up; the block must lie inside the texture.
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null)
            {
                throw new ArgumentNullException("colors");
            }
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > widthField || y + blockHeight > heightField)
            {
                Debug.LogError("Texture2D.SetPixels: the block (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") is out of the texture's bounds (" + widthField + " x " + heightField + ").");
                return;
            }
            if (colors.Length < blockWidth * blockHeight)
            {
                Debug.LogError("Texture2D.SetPixels: the array holds " + colors.Length + " colours, fewer than the block's " + blockWidth * blockHeight + " pixels.");
                return;
            }
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * widthField + x, blockWidth);
            }
        }

        // Unity uploads the pixels to the graphics card here; nothing is drawn in the stand-in.
        public void Apply()
        {
        }

        private static int Repeat(int value, int size)
        {
            int r = value % size;
            return r < 0 ? r + size : r;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        // The rect is in pixels of the texture; the pivot is relative to the rect (0..1).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (IsNull(texture))
            {
                throw new ArgumentNullException("texture");
            }
            if (rect.xMin < 0f || rect.yMin < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create a sprite: the rect lies outside the texture.");
                return null;
            }
            Sprite sprite = new Sprite();
            sprite._texture = texture;
            return sprite;
        }
    }
}
