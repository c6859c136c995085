// Stand-in for UnityEngine's Animator, AnimatorStateInfo, RuntimeAnimatorController and AnimationClip (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    // No asset data: a controller has no clips.
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips
        {
            get { return new AnimationClip[0]; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public bool IsName(string name)
        {
            return m_Name == name;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }

    // Nothing is animated: the animator records the state each layer was last told to play and the
    // parameters it was given. A played state runs for one second (times speed) per normalized unit.
    // Without clips to check against, every state is taken to exist on the base layer (0).
    public class Animator : Behaviour
    {
        private Dictionary<int, string> m_States = new Dictionary<int, string>();
        private Dictionary<int, float> m_StartTimes = new Dictionary<int, float>();
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                return h;
            }
        }

        public bool HasState(int layerIndex, int stateID)
        {
            return layerIndex == 0;
        }

        public void Play(string stateName)
        {
            Play(stateName, 0, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            m_States[layer] = stateName;
            m_StartTimes[layer] = Time.time - normalizedTime;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public void Rebind()
        {
            m_States.Clear();
            m_StartTimes.Clear();
            m_Bools.Clear();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            string state;
            if (m_States.TryGetValue(layerIndex, out state))
            {
                info.m_Name = state;
                info.m_NormalizedTime = (Time.time - m_StartTimes[layerIndex]) * speed;
            }
            else
            {
                // Nothing played yet: the controller's default state, running since the start.
                info.m_NormalizedTime = Time.time * speed;
            }
            return info;
        }

        // A copy starts with nothing played, like a new instance.
        protected internal override void CopyTo(Component clone, System.Func<Object, Object> remap)
        {
            Animator a = (Animator)clone;
            a.m_States = new Dictionary<int, string>();
            a.m_StartTimes = new Dictionary<int, float>();
            a.m_Bools = new Dictionary<string, bool>();
        }

        // On a placeholder object the animator stands for one set up in the prefab: it gets a blank controller.
        internal override void OnPlaceholderAdd()
        {
            if (runtimeAnimatorController == null)
            {
                runtimeAnimatorController = new RuntimeAnimatorController();
                runtimeAnimatorController.name = gameObject.name;
            }
        }
    }
}
