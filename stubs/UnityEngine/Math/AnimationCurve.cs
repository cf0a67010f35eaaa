/*
 * Stand-in for Unity's AnimationCurve and Keyframe: a curve through
 * (time, value) keys. Evaluate holds the first/last value outside the keys
 * and eases between neighbouring keys with a cubic smoothstep, which is
 * smooth and monotone between each pair.
 */
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value)
            : this()
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys == null)
            {
                this.keys = new Keyframe[0];
            }
            else
            {
                this.keys = (Keyframe[])keys.Clone();
            }
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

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
            int last = keys.Length - 1;
            if (time >= keys[last].time)
            {
                return keys[last].value;
            }

            int i = 1;
            while (keys[i].time < time)
            {
                i++;
            }
            Keyframe start = keys[i - 1];
            Keyframe end = keys[i];
            float span = end.time - start.time;
            if (span <= 0f)
            {
                return end.value;
            }
            float s = (time - start.time) / span;
            float eased = s * s * (3f - 2f * s);
            return start.value + (end.value - start.value) * eased;
        }
    }
}
