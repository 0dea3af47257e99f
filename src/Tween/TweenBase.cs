using System;
using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Moves a value from its from state (0) to its to state (1) over duration, each frame.
    /// </summary>
    public abstract class TweenBase : MonoBehaviour, ITween
    {
        /// <summary>
        /// Seconds from one end to the other.
        /// </summary>
        public float duration = 1f;
        /// <summary>
        /// Seconds waited before each play starts.
        /// </summary>
        public float delay;
        /// <summary>
        /// Maps play time (0..1) to the value's progress.
        /// </summary>
        public AnimationCurve AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        /// <summary>
        /// Group number, found by GameTool.GetTweenByGroup.
        /// </summary>
        public int group;
        /// <summary>
        /// Once stops at the end, Loop restarts, PingPong turns round.
        /// </summary>
        public PlayStyle playStyle;
        /// <summary>
        /// OnOpen plays forward from the start each time the object is enabled.
        /// </summary>
        public TriggerType triggerType;

        private float factor;
        private float direction = 1f;
        private float delayLeft;
        private bool isPlaying;
        private Action onComplete;

        private void OnEnable()
        {
            if (triggerType == TriggerType.OnOpen)
            {
                OnReset();
                PlayForward();
            }
        }

        /// <summary>
        /// Stops and puts the target back in its from state.
        /// </summary>
        public void OnReset()
        {
            isPlaying = false;
            factor = 0f;
            Sample(AnimationCurve.Evaluate(0f));
        }

        /// <summary>
        /// Plays from where it is towards the to state; onComplete runs at the end (Once).
        /// </summary>
        public void PlayForward(Action onComplete = null)
        {
            Play(1f, onComplete);
        }

        /// <summary>
        /// Plays from where it is back to the from state; onComplete runs at the end (Once).
        /// </summary>
        public void PlayBackwards(Action onComplete = null)
        {
            Play(-1f, onComplete);
        }

        private void Play(float direction, Action onComplete)
        {
            this.direction = direction;
            this.onComplete = onComplete;
            delayLeft = delay;
            isPlaying = true;
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            if (delayLeft > 0f)
            {
                delayLeft -= deltaTime;
                if (delayLeft > 0f)
                {
                    return;
                }
                // The part of this frame left after the delay already counts.
                deltaTime = -delayLeft;
            }
            factor += duration > 0f ? direction * deltaTime / duration : direction;
            bool isEnd = false;
            if (factor > 1f || factor < 0f)
            {
                switch (playStyle)
                {
                    case PlayStyle.Loop:
                        factor -= (float)Math.Floor(factor);
                        break;
                    case PlayStyle.PingPong:
                        factor = factor > 1f ? 2f - factor : -factor;
                        direction = -direction;
                        break;
                    default:
                        factor = factor > 1f ? 1f : 0f;
                        isEnd = true;
                        break;
                }
            }
            Sample(AnimationCurve.Evaluate(factor));
            if (isEnd)
            {
                isPlaying = false;
                Action callBack = onComplete;
                onComplete = null;
                callBack?.Invoke();
            }
        }

        /// <summary>
        /// Applies the value at progress value (0 from, 1 to).
        /// </summary>
        protected abstract void Sample(float value);
    }
}
