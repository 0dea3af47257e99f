/*
 * A base effect with three phases, driven by repeated OnTriggerEnter calls: a start call, then
 * updates while elapsed time is below the template duration, then an end that blocks further calls
 * and runs the callback given to Init.
 */
using System;

public class BuffBase
{
    protected BuffTemp _buffTemp;
    protected ActorBuff _buffCarrier;

    protected bool isTriggerStart;
    protected float buffDuration;
    protected bool isTrigger;
    private Action ActionTriggerEnd;

    public virtual void Init(ActorBuff buffCarrier, BuffTemp temp, Action ActionTriggerEnd)
    {
        _buffCarrier = buffCarrier;
        _buffTemp = temp;
        buffDuration = 0;
        isTrigger = true;
        isTriggerStart = false;
        this.ActionTriggerEnd = ActionTriggerEnd;
    }

    /// <summary>
    /// 触发器开始阶段
    /// </summary>
    protected virtual void OnTriggerStart()
    {
    }
    

    public void OnTriggerEnter()
    {
        if (!isTrigger) return;
        // The first call after Init only runs the start phase, so per-step work begins on the next
        // call.
        if (!isTriggerStart)
        {
            OnTriggerStart();
            isTriggerStart = true;
            return;
        }

        OnTrigger();
        // OnTrigger also runs on the call that detects the end, so with duration 0 the second call
        // updates once and then ends.
        if (buffDuration >= _buffTemp.duration)
        {
            OnTriggerEnd();
        }
        else
        {
            buffDuration += UnityEngine.Time.deltaTime;
        }
    }

    /// <summary>
    /// 触发器持续阶段
    /// </summary>
    protected virtual void OnTrigger()
    {
    }

    /// <summary>
    /// 触发器结束阶段
    /// </summary>
    protected virtual void OnTriggerEnd()
    {
        isTrigger = false;
        if (ActionTriggerEnd != null)
        {
            ActionTriggerEnd();
        }
    }
}
