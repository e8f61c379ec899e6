// Stand-in for UnityEngine.Animator and RuntimeAnimatorController (Unity engine): no state machine or animation;
// parameters are held by name, Play records the state asked for, Rebind clears both.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
    }

    public partial class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [System.NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
        [System.NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] HashSet<string> triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // The stand-in's own record of the last state played, and of the triggers set and not reset.
        public string currentStateName { get; private set; }
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => currentStateName = stateName;

        public void Rebind()
        {
            bools.Clear();
            ints.Clear();
            floats.Clear();
            triggers.Clear();
            currentStateName = null;
        }
    }
}
