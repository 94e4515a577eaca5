// Stand-in for Unity's Animator, Camera and SpriteRenderer. The Animator keeps its parameters and
// its state, readable back; clip events set by the scene send their method after a delay.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        private class ClipEvent
        {
            public string stateOrTrigger;
            public string methodName;
            public float time;
        }

        [SerializeField] private List<ClipEvent> clipEvents = new();
        private readonly Dictionary<string, object> _parameters = new();

        /// <summary>The state last entered through Play or SetTrigger (states are named after triggers).</summary>
        public string state { get; private set; }

        /// <summary>What the controller asset would hold: this state's clip sends methodName at time.</summary>
        public void AddClipEvent(string stateOrTrigger, string methodName, float time) =>
            clipEvents.Add(new ClipEvent { stateOrTrigger = stateOrTrigger, methodName = methodName, time = time });

        public void SetInteger(string name, int value) => _parameters[name] = value;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && (bool)v;

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            Play(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            foreach (ClipEvent clipEvent in clipEvents.FindAll(e => e.stateOrTrigger == stateName))
            {
                Engine.Schedule(this, clipEvent.time, () => SendMessage(clipEvent.methodName));
            }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindFirstObjectByType<Camera>();
    }

    public class SpriteRenderer : Component
    {
    }
}
