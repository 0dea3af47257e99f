/*
 * Connects this HingeJoint to the parent's Rigidbody at Start, linking chain pieces.
 */
using UnityEngine;
public class ChainLinkJoint : MonoBehaviour
{
    private void Start()
    {
        transform.GetComponent<HingeJoint>().connectedBody = transform.parent.GetComponent<Rigidbody>();
    }
}
