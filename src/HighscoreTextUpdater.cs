using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HighscoreTextUpdater : MonoBehaviour
{
    Text m_Text;

    void Awake()
    {
        m_Text = GetComponent<Text>();
    }

    void OnEnable()
    {
        // Runs on every enable, so the shown high score refreshes each time this object becomes
        // active.
        StartCoroutine(SkipOneFrameSetText());
    }

    private IEnumerator SkipOneFrameSetText()
    {
        // Defers reading the score until the current frame ends, rather than during OnEnable.
        yield return new WaitForEndOfFrame();
        m_Text.text = GameManager.Instance.m_HighScore.ToString();
    }
}
