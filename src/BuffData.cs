/*
 * One applied buff: it waits out its template's delay, then fires its effect once, every interval
 * or every step, according to the execute type. Each firing happens when the carrier's ActorBuff
 * calls OnTrigger. The BuffRepel property builds the effect lazily, and the effect's end callback
 * asks BuffManager to remove this instance from the carrier by Id.
 */
using System.Collections.Generic;

public class BuffData
{
    public long Id
    {
        get { return id; }
    }

    public BuffTemp BuffTemp
    {
        get { return buffTemp; }
    }

    private long id;

    private BuffTemp buffTemp;

    private float buffDuration;

    private float buffDelay;
    private float buffInterval;
    private bool isTriggerOnce;

    private ActorBuff buffCarrier;

    private List<BuffBase> listBuff = new List<BuffBase>();
    private BuffRepel _buffRepel;

    public BuffData(ActorBuff buffCarrier, int tempID)
    {
        // The id is the current UTC tick count, taken from BuffManager.
        id = SingleBase<BuffManager>.getInstance.CreateBuffDataId();
        buffTemp = SingleBase<BuffManager>.getInstance.GetBuffTemp(tempID);
        this.buffCarrier = buffCarrier;

        InitData();
    }

    private void InitData()
    {
        buffDelay = 0;
        buffDuration = 0;
        // Starting the interval counter at the full interval makes a Loop buff fire on its first
        // step after the delay.
        buffInterval = this.BuffTemp.interval;
        isTriggerOnce = false;
    }

    public void OnTrigger()
    {
        if (buffDelay >= this.BuffTemp.delay)
        {
            switch (this.BuffTemp.buffExecuteType)
            {
                case BuffExecuteType.Once: //执行一次执行
                    // A staged effect, once started, is driven every step until it ends.
                    if (!isTriggerOnce || listBuff.Count > 0)
                    {
                        TriggerEnter();
                        isTriggerOnce = true;
                    }

                    break;
                case BuffExecuteType.Loop: //循环执行
                    // Example: with interval 1, the buff fires on the first step, then again once
                    // the frame times summed since that step reach 1 second; the step that fires
                    // adds no time.
                    if (buffInterval >= this.BuffTemp.interval)
                    {
                        TriggerEnter();
                        buffInterval = 0;
                    }
                    else
                    {
                        buffInterval += UnityEngine.Time.deltaTime;
                    }

                    break;
                case BuffExecuteType.Duration: //持续执行
                    TriggerEnter();
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Until the delay is reached, only this counter advances and no effect runs.
            buffDelay += UnityEngine.Time.deltaTime;
        }
    }

    private void TriggerEnter()
    {
        // Only the Repel case does anything; the other types leave the step without effect.
        switch (this.BuffTemp.buffType)
        {
            case BuffType.Vertigo:
                break;
            case BuffType.Repel:
                BuffRepel.OnTriggerEnter();
                break;
            case BuffType.ContinueBloodLoss:
                break;
            case BuffType.ContinueBloodReturn:
                break;
            case BuffType.BloodLoss:
                break;
            case BuffType.BloodReturn:
                break;
            case BuffType.SlowDown:
                break;
            case BuffType.HitFly:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 击退效果
    /// </summary>
    public BuffRepel BuffRepel
    {
        get
        {
            if (_buffRepel==null)
            {
                _buffRepel = new BuffRepel();
                _buffRepel.Init(buffCarrier, buffTemp, delegate
                {
                    _buffRepel = null;
                    TriggerEnd();
                });
                listBuff.Add(_buffRepel);
            }

            return _buffRepel;
        }
    }

    private void TriggerEnd()
    {
        // This removes the instance from the carrier's list while ActorBuff is looping over it,
        // which its backward loop tolerates; the rest of OnTrigger in that call reads no BuffTemp.
        SingleBase<BuffManager>.getInstance.RemoveBuff(buffCarrier, Id);
        buffCarrier = null;
        buffTemp = null;
    }
}
