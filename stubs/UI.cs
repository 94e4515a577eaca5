// Stand-in for uGUI, the EventSystems interfaces, UnityEvent and TextMeshPro's TMP_Text.
// The host clicks, enters and leaves by calling the pointer handlers of an object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call set in the scene: target and public method, with at most one argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        [SerializeReference] public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new();
        private UnityAction _listeners;

        public void AddListener(UnityAction call) => _listeners += call;
        public void RemoveListener(UnityAction call) => _listeners -= call;

        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls)
            {
                if (call.target)
                {
                    object[] args = call.argument is null ? Array.Empty<object>() : new[] { call.argument };
                    call.target.GetType().GetMethod(call.methodName, Array.ConvertAll(args, a => a.GetType()))
                        ?.Invoke(call.target, args);
                }
            }
            _listeners?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour, EventSystems.IPointerClickHandler
    {
        public Events.UnityEvent onClick = new();

        /// <summary>
        /// Invokes onClick on every call, unlike Unity's Button, which ignores clicks other than
        /// the left button and clicks while it is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(EventSystems.PointerEventData eventData) => onClick.Invoke();
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        /// <summary>
        /// A plain field with no clamping, unlike Unity's Image, whose fillAmount setter clamps the
        /// value to 0..1.
        /// </summary>
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
