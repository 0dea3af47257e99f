using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Tweens the local scale from from to to.
    /// </summary>
    public class TweenScale : TweenBase
    {
        /// <summary>
        /// Scale at the start.
        /// </summary>
        public Vector3 from = Vector3.one;
        /// <summary>
        /// Scale at the end.
        /// </summary>
        public Vector3 to = Vector3.one;

        protected override void Sample(float value)
        {
            transform.localScale = from + (to - from) * value;
        }
    }
}
