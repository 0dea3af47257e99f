/*
 * Each mouse click on this object's collider pauses the Animator on camObject, and the next click
 * resumes it at normal speed.
 */
using UnityEngine;

public class FTEM_StopCam : MonoBehaviour {
	public GameObject camObject;
	public bool myCheck = true;
	private Animator camAnim;
	// Use this for initialization
	void Start () {
		camAnim = camObject.GetComponent<Animator>();
	}
	
	void OnMouseDown () {
        if (myCheck)
        {
			camAnim.speed = 0;
			myCheck = false;
        }
		else if( myCheck == false )
        {
			camAnim.speed = 1;
			myCheck = true;
		}
	}
}
