using UnityEngine;

/// <summary>
/// Scrolls the texture horizontally forever; the material's wrap mode must be Repeat for a seamless
/// loop.
/// </summary>
public class ScrollingQuad : MonoBehaviour
{
    public float speed;
    private Material mat;

    // Use this for initialization
    private void Awake()
    {
        Time.timeScale = 1;
        // Reading .material makes a per-renderer copy, so other objects sharing the material do
        // not scroll.
        mat = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    private void Update()
    {
        // Offset grows with Time.time, e.g. speed 0.1 after 10 s gives 1.0, one full texture
        // width.
        mat.mainTextureOffset = new Vector2(Time.time * speed, 0);
    }
}
