// Stands in for Unity's engine art assets: blank placeholders that keep what is set on them.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite();
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class RuntimeAnimatorController : Object { }
}
