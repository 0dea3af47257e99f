/*
 * Moves a map piece along its own forward axis by a given step, or snaps its world z to a given
 * value.
 */
using UnityEngine;

public class MapItem : MonoBehaviour
{
    public Transform StartPoint;
    public Transform EndPoint;
    public BoxCollider Collider;

    public void Move(float speed) {
        transform.Translate(Vector3.forward * speed);
    }
    public void SetPosition(float z) {
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }
}
