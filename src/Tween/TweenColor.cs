using UnityEngine;
using UnityEngine.UI;

namespace Tween
{
    /// <summary>
    /// Tweens the colour of the object's Graphic (Text, Image) from from to to.
    /// </summary>
    public class TweenColor : TweenBase
    {
        /// <summary>
        /// Colour at the start.
        /// </summary>
        public Color from = Color.white;
        /// <summary>
        /// Colour at the end.
        /// </summary>
        public Color to = Color.white;

        protected override void Sample(float value)
        {
            Graphic graphic = GetComponent<Graphic>();
            if (graphic != null)
            {
                graphic.color = new Color(from.r + (to.r - from.r) * value, from.g + (to.g - from.g) * value,
                    from.b + (to.b - from.b) * value, from.a + (to.a - from.a) * value);
            }
        }
    }
}
