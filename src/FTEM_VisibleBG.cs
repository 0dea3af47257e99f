/*
 * Each mouse click on this object's collider hides BG, and the next click shows it again.
 */
using UnityEngine;

public class FTEM_VisibleBG : MonoBehaviour {
	public bool myCheck = true;
		public GameObject BG;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnMouseDown () {
        if (myCheck)
        {
			BG.SetActive(false);
			myCheck = false;
        }
		else if( myCheck == false )
        {
			BG.SetActive(true);
			myCheck = true;
		}
	}
}
