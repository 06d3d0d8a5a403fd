/*
 * Copies the game's current score into a Text on the same object, either once each time the object
 * is enabled or every frame, as set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextUpdater : MonoBehaviour
{
    public enum UpdateMethod
    {
        ON_ENABLE,
        UPDATE
    }

    [SerializeField] private UpdateMethod m_UpdateMethod;

    private Text m_TextComponent;

    private void Awake()
    {
        m_TextComponent = GetComponent<Text>();
    }

    void Update()
    {
        if (m_UpdateMethod == UpdateMethod.UPDATE)
        {
            m_TextComponent.text = GameManager.Instance.m_Score.ToString();
        }
    }

    private void OnEnable()
    {
        if (m_UpdateMethod == UpdateMethod.ON_ENABLE)
        {
            // Text set this way keeps the score from enable time until the object is enabled
            // again.
            m_TextComponent.text = GameManager.Instance.m_Score.ToString();
        }
    }
}
