using System;
using UnityEngine;

/// <summary>
/// A coin that flies in an arc to a target and then reports its arrival.
/// </summary>
public class GoldAnimation : MonoBehaviour
{
    /// <summary>
    /// Least sideways swing of the arc, in the parent's units.
    /// </summary>
    public float MoveXMin = 100;
    /// <summary>
    /// Largest sideways swing of the arc, in the parent's units.
    /// </summary>
    public float MoveXMax = 200;
    /// <summary>
    /// Seconds the flight takes.
    /// </summary>
    public float flyDuration = 0.5f;
    /// <summary>
    /// Height of the arc, in the parent's units.
    /// </summary>
    public float height = 200;
    /// <summary>
    /// Frames flown in the current flight.
    /// </summary>
    public int count;

    private Vector3 startPos;
    private Vector3 targetPos;
    private float swing;
    private float time;
    private bool isMoving;
    private Action<GameObject> onComplete;

    /// <summary>
    /// Flies from here to the world position target, then calls onComplete with this object.
    /// </summary>
    public void StartMove(Vector3 target, Action<GameObject> onComplete)
    {
        startPos = transform.position;
        targetPos = target;
        swing = UnityEngine.Random.Range(MoveXMin, MoveXMax);
        time = 0;
        count = 0;
        this.onComplete = onComplete;
        isMoving = true;
    }

    private void Update()
    {
        if (!isMoving)
        {
            return;
        }
        time += Time.deltaTime;
        count++;
        float t = flyDuration > 0 ? time / flyDuration : 1;
        if (t >= 1)
        {
            transform.position = targetPos;
            isMoving = false;
            Action<GameObject> callBack = onComplete;
            onComplete = null;
            callBack?.Invoke(gameObject);
            return;
        }
        // The straight path in world space, bent sideways and up in the parent's (UI) units.
        transform.position = startPos + (targetPos - startPos) * t;
        float arc = (float)Math.Sin(Math.PI * t);
        transform.localPosition += new Vector3(swing * arc, height * arc, 0);
    }
}
