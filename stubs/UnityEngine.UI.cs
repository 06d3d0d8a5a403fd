// Stand-in for the Unity engine (part): UI graphics (Text, Image, RawImage) with their mesh rebuilt
// at the frame's end and handed to the mesh effects, Button, and the event system.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Color32 color;
    }

    public class VertexHelper
    {
        internal List<UIVertex> m_Vertices = new List<UIVertex>();
        public int currentVertCount => m_Vertices.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => m_Vertices[i] = vertex;
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>The mesh as last rebuilt, after the mesh effects.</summary>
        public List<UIVertex> vertices = new List<UIVertex>();

        public RectTransform rectTransform => transform as RectTransform;
        public void SetVerticesDirty() => Host.s_Dirty.Add(this);
        internal virtual int QuadCount => 1;

        /// <summary>Four vertices a quad: top-left, top-right, bottom-right, bottom-left.</summary>
        internal void Rebuild()
        {
            var vh = new VertexHelper();
            for (int i = 0; i < 4 * QuadCount; i++)
                vh.m_Vertices.Add(new UIVertex { color = color });
            foreach (var effect in gameObject.m_Components.OfType<BaseMeshEffect>()) effect.ModifyMesh(vh);
            vertices = vh.m_Vertices;
        }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public int fontSize = 14;
        public TextAnchor alignment;

        public string text
        {
            get => m_Text;
            set { m_Text = value ?? ""; SetVerticesDirty(); }
        }

        internal override int QuadCount => m_Text.Length;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public struct ColorBlock { public Color normalColor; }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The current event system; a disabled one takes no clicks.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        void OnEnable() => current = this;
    }
}
