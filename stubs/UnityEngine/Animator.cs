// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity engine): no controller; keeps only the current state, whose normalized time grows by one a second.

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public bool IsName(string name)
        {
            return m_Name != null && m_Name == name;
        }
    }

    public sealed class Animator : Behaviour
    {
        private string state;
        private float stateStartTime;

        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        public void Play(string stateName)
        {
            state = stateName;
            // Unscaled time: menus play their slide-out while the game is paused with timeScale 0.
            stateStartTime = Time.unscaledTime;
        }

        // With no controller, a trigger leads to the state of the same name.
        public void SetTrigger(string name)
        {
            if (state != name)
            {
                Play(name);
            }
        }

        public void ResetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, state == null ? 0f : Time.unscaledTime - stateStartTime);
        }
    }
}
