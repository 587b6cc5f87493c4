// Stand-in for Unity's Animator and its controller: each Update calls OnStateIK on the controller's behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] Avatar m_Avatar;
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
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

        public bool isHuman => m_Avatar != null && m_Avatar.isHuman;

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            if (humanBoneId < 0 || humanBoneId >= HumanBodyBones.LastBone)
                throw new IndexOutOfRangeException("humanBoneId must be between 0 and " + HumanBodyBones.LastBone);
            if (!isHuman) return null;
            if (!boneCache.TryGetValue(humanBoneId, out Transform bone) || bone == null || !IsUnder(bone))
            {
                bone = boneCache[humanBoneId] = m_Avatar.FindBone(transform, humanBoneId);
            }
            return bone;
        }

        bool IsUnder(Transform t)
        {
            while (t != null && t != transform) t = t.parent;
            return t != null;
        }

        /// <summary>
        /// Names never set read false, and SetBool adds any name silently; Unity warns when the
        /// controller has no such parameter.
        /// </summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value) => parameters[name] = value;

        void Update()
        {
            if (m_Controller == null || !isHuman) return;
            foreach (var behaviour in m_Controller.behaviours.ToArray())
            {
                if (behaviour == null) continue;
                try
                {
                    // Every behaviour gets OnStateIK each frame with an empty state info and layer
                    // 0; Unity calls it only for behaviours on playing states of layers with IK
                    // Pass on.
                    behaviour.OnStateIK(this, new AnimatorStateInfo(), 0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnDisable() => parameters.Clear();
    }

    // behaviours: the StateMachineBehaviours on its states (filled by the scene).
    public class RuntimeAnimatorController : Object
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo { }
}
