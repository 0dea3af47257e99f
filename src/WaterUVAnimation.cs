/*
 * Scrolls this mesh's main texture vertically while isMove is true, resetting the offset to zero
 * once it passes one.
 */
using UnityEngine;
public class WaterUVAnimation : MonoBehaviour
{
	float uvOff = 0;
	public float speed=1f;
	Material material;
	MeshRenderer MeshRenderer;
	public bool isMove;
	void Awake()
	{
		MeshRenderer = transform.GetComponent<MeshRenderer>();
		material = MeshRenderer.material;
	}
	void Update()
	{
		if (!isMove) return;
		uvOff += Time.deltaTime*speed;
		if (uvOff >1)
		{
			uvOff = 0;
		}
		material.SetTextureOffset("_MainTex",new Vector2(0,uvOff));
	}
	void OnDestroy()
	{
		// Renderer.material returns an instance copy, which is freed here.
		Destroy(material);
	}
}
