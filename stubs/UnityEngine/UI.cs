// Stand-in for the Unity engine, not the engine: UnityEngine.UI, UnityEngine.Events and
// UnityEngine.EventSystems as far as the scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, object argument)> persistentCalls = new List<(Object, string, object)>();

        /// <summary>What the editor saves: a call to a method of an object, with an optional argument.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistentCalls.Add((target, methodName, argument));

        // Runtime listeners are not serialized; persistent calls are, pointed at the clone's objects.
        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method, argument) in persistentCalls)
                copy.persistentCalls.Add(((Object)Engine.MapValue(target, map), method, Engine.MapValue(argument, map)));
            return copy;
        }

        protected void InvokePersistent()
        {
            foreach (var (target, methodName, argument) in persistentCalls.ToList())
            {
                var args = argument == null ? new object[0] : new[] { argument };
                var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in calls.ToList())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color disabledColor;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite selectedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors;
        [SerializeField] SpriteState m_SpriteState;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
        /// <summary>
        /// Looks up this object's own Image in this stub, unlike Unity, which returns the target
        /// graphic as an Image, and that graphic may sit on another object.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_MaxValue = 1;

        /// <summary>
        /// Lowering the maximum leaves a larger value as it is in this stub, unlike Unity, where
        /// setting maxValue clamps the current value again.
        /// </summary>
        public float maxValue { get => m_MaxValue; set => m_MaxValue = value; }
        public float value { get => m_Value; set => m_Value = Math.Clamp(value, 0, m_MaxValue); }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }
}
