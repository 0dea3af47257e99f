using UnityEngine;

/// <summary>
/// Base of the actor's components, stepped with the physics.
/// </summary>
public class ActorCompent : MonoBehaviour
{
    protected virtual void FixedUpdate()
    {
    }
}
