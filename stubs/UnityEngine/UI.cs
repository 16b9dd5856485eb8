// Stands in for the Unity engine's UI, event system, audio mixer and TextMesh Pro: plain state, no drawing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    // screenRect stands where the engine's RectTransform would: the pointer hits it there.
    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Rect screenRect;
    }

    public class Slider : Selectable
    {
        public float value, maxValue = 1;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable() => current = this;
        private void OnDisable()
        {
            if (current == this) current = null;
        }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        // Active selectables under the pointer; the one made last is drawn on top, so it comes first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Engine.objects.Where(o => o.activeInHierarchy).Reverse()
                .SelectMany(o => o.components.OfType<Selectable>())
                .Where(s => s.enabled && s.screenRect.Contains(eventData.position))
                .Select(s => new RaycastResult { gameObject = s.gameObject }));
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

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new();
        public AudioMixer(params string[] exposedParameters)
        {
            foreach (var p in exposedParameters) exposed[p] = 0;
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { }
}
