// Stands in for Unity's engine art assets: blank placeholders that keep what is set on them.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect };
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }
}
