using UnityEngine;

/// <summary>
/// Gold shine on an obstacle's mesh: scrolls its material's texture while golden.
/// </summary>
public class GolderShan : MonoBehaviour
{
    /// <summary>
    /// Scroll speed in texture widths per second.
    /// </summary>
    public float speed = 1f;
    private float offset;
    private MeshRenderer meshRenderer;

    /// <summary>
    /// Shines while true.
    /// </summary>
    public bool IsGolden { get; set; }

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void Update()
    {
        if (!IsGolden || meshRenderer == null)
        {
            return;
        }
        offset += Time.deltaTime * speed;
        if (offset > 1)
        {
            offset -= 1;
        }
        meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
