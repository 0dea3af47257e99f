using UnityEngine;
public class FTEM_DeadTime : MonoBehaviour {
	public float deadTime;
	private void Awake () {
		// Scheduled once on wake, so changing deadTime later does not reschedule the destroy.
		Destroy(gameObject, deadTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
