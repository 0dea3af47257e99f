// Unity engine stand-in (plain, not the real engine): Random, AnimationCurve, Keyframe.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // Max excluded; returns min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? rng.Next(min, max) : min;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)rng.NextDouble();
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// A public array field here, so changing an element changes the curve; Unity's keys
        /// property hands out a copy that must be assigned back.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public int length
        {
            get { return keys.Length; }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // Clamped outside the keys; cubic Hermite between two keys (linear keys give straight lines).
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time <= b.time)
                {
                    float dt = b.time - a.time;
                    float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                    return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                        + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
