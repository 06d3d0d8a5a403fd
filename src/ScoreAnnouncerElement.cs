/*
 * Shows one score popup. Texts containing the exact, case-sensitive word PERFECT get a font seven
 * points larger and a separate trigger on the Animator of the text's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScoreAnnouncerElement : MonoBehaviour
{
    [SerializeField] private Text m_Text;

    public GameObject m_CrystalImageGo;

    public void Setup(string text) {
        var animator = m_Text.gameObject.transform.parent.GetComponent<Animator>();
        if (text.Contains("PERFECT"))
        {
            
            m_Text.fontSize = m_Text.fontSize + 7;
            animator.SetTrigger("AnnouncePerfect");
        }
        else
        {
            animator.SetTrigger("Announce");
        }
        m_Text.text = text;
    }
}
