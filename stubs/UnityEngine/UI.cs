// Stand-in for Unity UI, TextMeshPro and the EventSystem interfaces: graphics keep their colour,
// sprite, material and text; layout components keep their values (nothing is laid out or drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        private static readonly Material defaultMaterial = new Material("Default UI Material");
        private Material assigned;
        public Color color = Color.white;
        public Material material { get => this.assigned ?? defaultMaterial; set => this.assigned = value; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>A click runs the listeners bound to onClick, as the Inspector binds them.</summary>
    public class Button : MonoBehaviour, EventSystems.IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Invokes onClick on every click, unlike Unity's Button, which ignores clicks that are not
        /// left-button or that reach an inactive or non-interactable button.
        /// </summary>
        public void OnPointerClick(EventSystems.PointerEventData eventData) => this.onClick.Invoke();
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth, preferredHeight, flexibleWidth, flexibleHeight;
    }

    public class HorizontalLayoutGroup : MonoBehaviour { }

    public class VerticalLayoutGroup : MonoBehaviour { }

    public class GridLayoutGroup : MonoBehaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public class OnChangeEvent : UnityEvent<string> { }

        private string value = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting the text raises onValueChanged, as typing does.</summary>
        public string text
        {
            get => this.value;
            set
            {
                if (this.value == value) return;
                this.value = value ?? "";
                this.onValueChanged.Invoke(this.value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
