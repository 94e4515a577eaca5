// Stand-in for the Input System: an asset of named actions; the host performs an action through
// Engine.Perform and its performed callbacks run at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputAction> _actions = new();

        /// <summary>What the asset file would hold.</summary>
        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            _actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false) =>
            _actions.Find(a => a.name == actionNameOrId);

        public void Enable() => _actions.ForEach(a => a.Enable());
    }

    public class InputAction
    {
        private int _performedFrame = -1;

        public InputAction(string name = null)
        {
            this.name = name;
        }

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;
        public bool WasPerformedThisFrame() => enabled && _performedFrame == Time.frameCount;

        internal void Perform()
        {
            if (enabled)
            {
                _performedFrame = Time.frameCount;
                performed?.Invoke(new CallbackContext());
            }
        }

        public struct CallbackContext
        {
        }
    }

    public class InputActionReference : ScriptableObject
    {
    }
}
