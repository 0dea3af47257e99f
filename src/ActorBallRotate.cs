/*
 * Orbits this object around rotatePoint's position about rotatePoint's up axis every frame, at
 * speed degrees per second in the negative direction.
 */
using UnityEngine;

public class ActorBallRotate : MonoBehaviour
{
    public float speed = 10.0f;
    public Transform rotatePoint;
    private bool isRotate = true;
    private bool isMove;
    private void Start()
    {
        isRotate = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (isRotate)
        {
            this.transform.RotateAround(rotatePoint.position, rotatePoint.up, -speed * Time.deltaTime);
        }
    }
}
