// Stand-in for Unity's Animator: humanoid bone look-up through its Avatar, parameters, and each frame
// (while enabled) the IK pass that calls OnStateIK on its controller's StateMachineBehaviours.
// Assigning a different controller, or disabling the Animator, resets the parameters as a rebind does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] Avatar m_Avatar;
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly Dictionary<HumanBodyBones, Transform> boneCache = new Dictionary<HumanBodyBones, Transform>();

        public Avatar avatar
        {
            get { return m_Avatar; }
            set
            {
                m_Avatar = value;
                boneCache.Clear();
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                if (ReferenceEquals(m_Controller, value)) return;
                m_Controller = value;
                parameters.Clear();
            }
        }

        public bool isHuman
        {
            get { return m_Avatar != null && m_Avatar.isHuman; }
        }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            if (humanBoneId < 0 || humanBoneId >= HumanBodyBones.LastBone)
                throw new IndexOutOfRangeException("humanBoneId must be between 0 and " + HumanBodyBones.LastBone);
            if (!isHuman) return null;
            Transform bone;
            if (!boneCache.TryGetValue(humanBoneId, out bone) || bone == null || !IsUnder(bone))
            {
                bone = m_Avatar.FindBone(transform, humanBoneId);
                boneCache[humanBoneId] = bone;
            }
            return bone;
        }

        bool IsUnder(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t == transform) return true;
            }
            return false;
        }

        public bool GetBool(string name)
        {
            return GetFloat(name) != 0f;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value ? 1f : 0f;
        }

        public float GetFloat(string name)
        {
            float v;
            return parameters.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        public void ResetTrigger(string name)
        {
            SetBool(name, false);
        }

        void Update()
        {
            if (m_Controller == null || !isHuman) return;
            foreach (var behaviour in m_Controller.behaviours.ToArray())
            {
                if (behaviour == null) continue;
                try
                {
                    behaviour.OnStateIK(this, new AnimatorStateInfo(), 0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnDisable()
        {
            parameters.Clear();
        }
    }

    // The controller asset; behaviours stands for the StateMachineBehaviours on its states (filled by the scene).
    public class RuntimeAnimatorController : Object
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
    }
}
