// Stand-in for the UI Extensions HorizontalScrollSnap: its pages are the children of its content,
// laid side by side a screen width apart; a page change slides there at transitionSpeed and
// raises pageChangeEnded when it ends.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public Transform content;
        public int StartingScreen;
        public float transitionSpeed = 10;
        public UnityEvent pageChangeEnded = new UnityEvent();

        int m_Page, m_Target;
        float m_Progress = 1;

        void OnEnable()
        {
            m_Page = m_Target = StartingScreen;
            m_Progress = 1;
            Layout(m_Page);
        }

        public GameObject CurrentPageObject() => content.GetChild(m_Page).gameObject;

        public void GoToScreen(int page)
        {
            m_Target = Mathf.Clamp(page, 0, content.childCount - 1);
            m_Progress = 0;
        }

        public void NextScreen() => GoToScreen(m_Page + 1);
        public void PreviousScreen() => GoToScreen(m_Page - 1);

        void Update()
        {
            if (m_Progress >= 1) return;
            m_Progress += Time.deltaTime * transitionSpeed;
            if (m_Progress >= 1) m_Page = m_Target;
            Layout(m_Page + (m_Target - m_Page) * Mathf.Clamp01(m_Progress));
            if (m_Progress >= 1) pageChangeEnded.Invoke();
        }

        void Layout(float shown)
        {
            for (int i = 0; i < content.childCount; i++)
                content.GetChild(i).localPosition = new Vector3((i - shown) * Screen.width, 0, 0);
        }
    }
}

namespace UnityEngine.UI.Extensions.PagerIndication { public class PaginationManager { } }
