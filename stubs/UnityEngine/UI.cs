// Stand-in for the Unity engine (not Unity's code): canvas, images, texts, buttons and the event
// system's raycast, with only the members that src/ and the start use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Engine.All().Select(g => g.GetComponent<EventSystem>()).FirstOrDefault(e => e != null);

        /// <summary>The active images whose screen rectangle holds the point, topmost (latest drawn) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Only Image components can be hit, and results are added to the list as given. Unity
            // clears the list first and lets any Graphic with raycastTarget set, such as a Text,
            // be hit.
            foreach (var g in Engine.All().AsEnumerable().Reverse()) {
                var image = g.GetComponent<UI.Image>();
                if (image == null || !image.enabled || !g.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                Vector3 c = rt.position, s = rt.lossyScale;
                Vector2 p = eventData.position;
                if (System.Math.Abs(p.x - c.x) <= rt.sizeDelta.x * s.x / 2 && System.Math.Abs(p.y - c.y) <= rt.sizeDelta.y * s.y / 2)
                    raycastResults.Add(new RaycastResult { gameObject = g });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
