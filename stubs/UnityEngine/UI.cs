// Stand-in for the Unity engine: the UI elements and the event system's UI raycast.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        // The element's rectangle, around its position in the world; a zero size is never hit.
        public Vector2 size;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void OnEnable()
        {
            current = this;
        }

        // The active images whose rectangle holds the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Vector2 point = Camera.main.ScreenToWorldPoint(eventData.position);
            foreach (var gameObject in GameObject.all)
            {
                var image = gameObject.GetComponent<UI.Image>();
                Vector2 offset = point - (Vector2)gameObject.transform.position;
                if (image != null && image.enabled && gameObject.activeInHierarchy && Mathf.Abs(offset.x) * 2 < image.size.x && Mathf.Abs(offset.y) * 2 < image.size.y)
                    raycastResults.Add(new RaycastResult { gameObject = gameObject });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
