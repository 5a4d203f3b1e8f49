// The stand-in's input and screen, for the host program and the tests: finds objects by name,
// delivers pointer events to the enabled handlers of an object (as Unity's EventSystem does) and
// prints the active objects as an indented tree with their texts.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Pointer
    {
        private static GameObject pressed;

        private static PointerEventData At(GameObject go, GameObject dragged = null)
        {
            Input.mousePosition = go.transform.position;
            return new PointerEventData { position = go.transform.position, pointerDrag = dragged };
        }

        private static void Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> handler)
        {
            foreach (var c in go.components.ToArray())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) Host.Guard(() => handler(h, data));
        }

        public static void Down(GameObject go)
        {
            pressed = go;
            Send<IPointerDownHandler>(go, At(go), (h, d) => h.OnPointerDown(d));
        }

        /// <summary>The release goes to the pressed object, as in Unity.</summary>
        public static void Up(GameObject go)
        {
            var target = pressed != null ? pressed : go;
            pressed = null;
            Send<IPointerUpHandler>(target, At(go), (h, d) => h.OnPointerUp(d));
        }

        public static void Click(GameObject go) => Send<IPointerClickHandler>(go, At(go), (h, d) => h.OnPointerClick(d));

        public static void Enter(GameObject go) => Send<IPointerEnterHandler>(go, At(go), (h, d) => h.OnPointerEnter(d));

        public static void Exit(GameObject go) => Send<IPointerExitHandler>(go, At(go), (h, d) => h.OnPointerExit(d));

        /// <summary>Begin-drag on the card, enter and drop on the target with pointerDrag set, end-drag.</summary>
        public static void Drag(GameObject card, GameObject target)
        {
            Send<IBeginDragHandler>(card, At(card, card), (h, d) => h.OnBeginDrag(d));
            Send<IPointerEnterHandler>(target, At(target, card), (h, d) => h.OnPointerEnter(d));
            Send<IDropHandler>(target, At(target, card), (h, d) => h.OnDrop(d));
            Send<IEndDragHandler>(card, At(target, card), (h, d) => h.OnEndDrag(d));
        }
    }

    public static class View
    {
        /// <summary>NAME (active first), #instanceId, or PARENT/N for the N-th child of a named object.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var objects = Host.SceneObjects().ToArray();
            var go = parts[0].StartsWith("#") && int.TryParse(parts[0].Substring(1), out var id)
                ? objects.FirstOrDefault(g => g.GetInstanceID() == id)
                : objects.FirstOrDefault(g => g.activeInHierarchy && g.name == parts[0]) ?? objects.FirstOrDefault(g => g.name == parts[0]);
            foreach (var part in parts.Skip(1))
            {
                if (go == null) return null;
                var t = go.transform;
                go = int.TryParse(part, out var n)
                    ? (n >= 0 && n < t.childCount ? t.GetChild(n).gameObject : null)
                    : t.children.FirstOrDefault(c => c.gameObject.name == part)?.gameObject;
            }
            return go;
        }

        public static string Text(GameObject go)
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) return text.text;
            var tmp = go.GetComponent<TextMeshProUGUI>();
            if (tmp != null && tmp.enabled) return tmp.text;
            return go.GetComponent<TMP_InputField>()?.text;
        }

        /// <summary>The screen: every active object as name#instanceId with its text, or one object's subtree.</summary>
        public static string Show(GameObject root = null)
        {
            var sb = new StringBuilder();
            if (root != null) Append(sb, root, 0);
            else foreach (var go in Host.SceneObjects()) if (go.transform.parent == null) Append(sb, go, 0);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, GameObject go, int depth)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name).Append('#').Append(go.GetInstanceID());
            var text = Text(go);
            if (text != null) sb.Append(" \"").Append(text).Append('"');
            sb.Append('\n');
            foreach (Transform child in go.transform) Append(sb, child.gameObject, depth + 1);
        }
    }
}
