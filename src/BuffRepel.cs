/*
 * Pushes the carrier buffValue units along -x over the template duration, starting from where it
 * stood when the effect started.
 */
using UnityEngine;

public class BuffRepel : BuffBase
{
    private Vector3 endPos;
    private Vector3 startPos;
    private float time;

    protected override void OnTriggerStart()
    {
        base.OnTriggerStart();
        startPos = _buffCarrier.transform.position;
        endPos = _buffCarrier.transform.position + Vector3.left * _buffTemp.buffValue;
        time = 0;
    }

    protected override void OnTrigger()
    {
        base.OnTrigger();
        time += Time.deltaTime;
        // Lerp clamps t to 0..1, so the carrier stops at the target; for example, value 2 starting
        // from x 5 sits at x 4 halfway through the duration.
        Vector3 pos = Vector3.Lerp(startPos , endPos , time / _buffTemp.duration);
        _buffCarrier.transform.position = pos;
    }

    protected override void OnTriggerEnd()
    {
        base.OnTriggerEnd();
    }
}
