// Stand-in for UnityEngine's Camera, Texture2D, Material, Renderer and SpriteRenderer: plain state
// (a texture is a colour array), nothing is drawn. The screen is 1920x1080 pixels.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;

        /// <summary>The first enabled camera of the loaded scenes.</summary>
        public static Camera main => Engine.AllObjects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.isActiveAndEnabled);

        /// <summary>Orthographic: the screen's height spans twice orthographicSize world units, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x - pixelWidth / 2f) * unitsPerPixel, camera.y + (position.y - pixelHeight / 2f) * unitsPerPixel, camera.z + position.z);
        }
    }

    /// <summary>Pixels row by row from the bottom; what SetPixel writes is shown once Apply is called.</summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public readonly Color[] pixels;
        public readonly Color[] appliedPixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            appliedPixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        public void Apply() => pixels.CopyTo(appliedPixels, 0);
    }

    public class Material : Object
    {
        public readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        public void SetTexture(string name, Texture2D value) => textures[name] = value;
        public void SetFloat(string name, float value) { }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
