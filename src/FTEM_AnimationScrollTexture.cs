using UnityEngine;

public class FTEM_AnimationScrollTexture : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
