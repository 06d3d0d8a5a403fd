/*
 * Shows a one-off message: Announce writes the text into this object's Text and fires the
 * Animator's "Announce" trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class Announcer : MonoBehaviour
{

    public static Announcer Instance;

    private Text m_Text;

    void Awake()
    {
        Instance = this;
        m_Text = GetComponent<Text>();
    }

    public void Announce(string text)
    {
        m_Text.text = text;
        GetComponent<Animator>().SetTrigger("Announce");
    }

}
