using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Tweens the local position from from to to.
    /// </summary>
    public class TweenPosition : TweenBase
    {
        /// <summary>
        /// Local position at the start.
        /// </summary>
        public Vector3 from;
        /// <summary>
        /// Local position at the end.
        /// </summary>
        public Vector3 to;

        protected override void Sample(float value)
        {
            transform.localPosition = from + (to - from) * value;
        }
    }
}
