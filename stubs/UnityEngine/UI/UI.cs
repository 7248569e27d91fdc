// Stand-in for Unity's UI: Canvas, Graphic, Image, UIVertex, RectTransformUtility, UnityEvent (with its persistent
// calls) and the pointer interfaces of the event system. Nothing is drawn; graphics keep what is set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    public struct UIVertex
    {
    }

    public static class RectTransformUtility
    {
        // Where the ray through a screen point (seen by cam, or straight on an overlay canvas when cam is null)
        // meets the rectangle's plane, in the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            var ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(screenPoint, Vector3.forward);
            var normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(normal, ray.direction);
            if (Mathf.Approximately(along, 0f))
                return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(Vector3.Dot(normal, rect.position - ray.origin) / along));
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        protected virtual void UpdateGeometry()
        {
        }

        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float fillAmount_ = 1f;

        public float fillAmount { get { return fillAmount_; } set { fillAmount_ = Mathf.Clamp01(value); } }

        // One UI unit per sprite pixel.
        public void SetNativeSize()
        {
            if (sprite == null)
                return;
            var rectTransform = (RectTransform)transform;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = sprite.rect.size;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener set in the inspector: a method of an object, by name; an instance's calls go to its own copies.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<UnityAction<T0>> listeners_ = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners_.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in persistentCalls)
                if (call.target != null)
                    call.target.GetType().GetMethod(call.methodName, new[] { typeof(T0) }).Invoke(call.target, new object[] { arg0 });
            foreach (var listener in listeners_.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
        public Camera enterEventCamera { get; set; }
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
