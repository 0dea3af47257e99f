// Unity engine stand-in (plain, not the real engine): asset classes (Sprite, Texture, Texture2D,
// AudioClip, Font, Material, TextAsset). Resources (core part) creates them; art is not decoded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class AudioClip : Object
    {
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        /// <summary>
        /// Copies only the name and the texture offsets this stub keeps; Unity's copy constructor
        /// also copies the shader and every other property.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }
    }
}
