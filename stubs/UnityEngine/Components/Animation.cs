/*
 * Stand-ins for Unity's Animator, AnimatorStateInfo and AnimationClip. No animation is played:
 * the Animator keeps its bool parameters and the name of its current state, which the host
 * sets; setting a trigger tells the host (EngineHost.animatorTriggered) so
 * that it can fire the animation events the clip would. An AnimationClip is only its length.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // Parameters are kept in lists, not dictionaries, so that Instantiate gives a copy its own.
        private List<string> boolNames = new List<string>();
        private List<bool> boolValues = new List<bool>();
        private string currentState = "";

        internal Animator()
        {
        }

        public bool GetBool(string name)
        {
            int i = boolNames.IndexOf(name);
            return i >= 0 && boolValues[i];
        }

        // A bool turned on starts a clip as a trigger does, so the host hears of it too.
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            int i = boolNames.IndexOf(name);
            if (i >= 0)
            {
                boolValues[i] = value;
            }
            else
            {
                boolNames.Add(name);
                boolValues.Add(value);
            }
            if (value && !was)
            {
                EngineHost.RaiseAnimatorTriggered(this, name);
            }
        }

        public void SetTrigger(string name)
        {
            EngineHost.RaiseAnimatorTriggered(this, name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The stand-in has one layer, the base layer.
            if (layerIndex != 0)
            {
                return new AnimatorStateInfo(null);
            }
            return new AnimatorStateInfo(currentState);
        }

        /// <summary>
        /// The stand-in's entry for the host: the state the base layer is in now, by name, which
        /// GetCurrentAnimatorStateInfo(0).IsName answers to.
        /// </summary>
        public void SetCurrentState(string stateName)
        {
            currentState = stateName ?? "";
        }
    }

    public struct AnimatorStateInfo
    {
        private string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        // Answers to the state's name alone or to its full path, "Base Layer.<name>".
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(stateName) || name == null)
            {
                return false;
            }
            return name == stateName || name == "Base Layer." + stateName;
        }
    }

    public sealed class AnimationClip : Object
    {
        private float _length;

        /// <summary>
        /// The stand-in's entry for the host: a clip of the given length in seconds.
        /// </summary>
        public AnimationClip(float length)
        {
            _length = length;
        }

        public float length
        {
            get { return _length; }
        }
    }
}
