/*
 * Stand-in for the Unity engine: screen, cameras with Unity's orthographic formulas, textures
 * (PNG through StbImageSharp and StbImageWriteSharp), sprites and Resources. The renderer is not
 * rebuilt: Camera.Render fills its target texture with one plain colour.
 */
using System;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Screen {
        public static int width = 1920, height = 1080;   // set by the host
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main {
            get { return (Camera)SceneManager.ActiveComponents().FirstOrDefault(c => c is Camera && c.tag == "MainCamera"); }
        }

        public void Render() {
            if (targetTexture != null) targetTexture.color = new Color(0.19f, 0.3f, 0.47f);
        }

        /// <summary>
        /// Every camera uses the whole screen's ratio here, ignoring rect and targetTexture. Unity
        /// takes the camera's own aspect, which follows its viewport rect or target texture.
        /// </summary>
        float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * 2 * halfWidth, c.y + (p.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * halfWidth) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode;
    }

    // Pixels are kept as Unity keeps them: row 0 is the bottom row.
    public class Texture2D : Texture {
        Color[] pixels;

        public Texture2D(int width, int height) { Reinitialize(width, height); }
        /// <summary>
        /// Format and mip chain are ignored: every texture keeps RGBA colours, where Unity's RGB24
        /// holds no alpha.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public bool Reinitialize(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        public bool LoadImage(byte[] data) {
            ImageResult image;
            try {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            } catch (Exception) {
                return false;
            }
            Reinitialize(image.Width, image.Height);
            for (int i = 0; i < pixels.Length; i++) {
                int s = ((height - 1 - i / width) * width + i % width) * 4;
                pixels[i] = new Color(image.Data[s] / 255f, image.Data[s + 1] / 255f, image.Data[s + 2] / 255f, image.Data[s + 3] / 255f);
            }
            return true;
        }

        public byte[] EncodeToPNG() {
            byte[] data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++) {
                int d = ((height - 1 - i / width) * width + i % width) * 4;
                Color c = pixels[i];
                data[d] = (byte)Math.Round(Mathf.Clamp01(c.r) * 255);
                data[d + 1] = (byte)Math.Round(Mathf.Clamp01(c.g) * 255);
                data[d + 2] = (byte)Math.Round(Mathf.Clamp01(c.b) * 255);
                data[d + 3] = (byte)Math.Round(Mathf.Clamp01(c.a) * 255);
            }
            using (MemoryStream png = new MemoryStream()) {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
                return png.ToArray();
            }
        }

        // Copies the source rectangle of RenderTexture.active to (destX, destY); what lies outside
        // either texture is left out.
        public void ReadPixels(Rect source, int destX, int destY) {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++) {
                for (int x = 0; x < (int)source.width; x++) {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height && dx >= 0 && dy >= 0 && dx < width && dy < height) {
                        pixels[dy * width + dx] = rt.color;
                    }
                }
            }
        }

        internal override Object Clone() {
            Texture2D copy = (Texture2D)base.Clone();
            copy.pixels = GetPixels();
            return copy;
        }
    }

    public class RenderTexture : Texture {
        public static RenderTexture active;
        internal Color color;

        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            // Pivot and pixels per unit are dropped here; Unity's sprite keeps both.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
    }

    // Reads the PNG files under Resources/ beside the program.
    public static class Resources {
        static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // A prefab is a placeholder: its picture and a box collider of the picture's size, at 100
        // pixels a unit.
        public static Object Load(string path) {
            string file = Path.Combine(root, path + ".png");
            if (!File.Exists(file)) return null;
            Sprite sprite = LoadSprite(file);
            GameObject prefab = new GameObject(sprite.name, false);
            prefab.AddComponent<SpriteRenderer>().sprite = sprite;
            prefab.AddComponent<BoxCollider2D>().size = new Vector2(sprite.texture.width / 100f, sprite.texture.height / 100f);
            return prefab;
        }

        public static T[] LoadAll<T>(string path) where T : Object {
            string folder = Path.Combine(root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.png").OrderBy(f => f).Select(f => (T)(Object)LoadSprite(f)).ToArray();
        }

        static Sprite LoadSprite(string file) {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(file));
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = Path.GetFileNameWithoutExtension(file);
            return sprite;
        }
    }
}
