// Stand-in for UnityEngine.Animator: takes its parameters and drops them (no states, clips or
// motion).
namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        public void SetTrigger(string name) { }

        public void SetFloat(string name, float value) { }
    }
}
