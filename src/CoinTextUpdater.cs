/*
 * Each frame, writes GameManager's crystal count into the Text on this object.
 */
using UnityEngine.UI;
using UnityEngine;

public class CoinTextUpdater : MonoBehaviour
{
    private Text m_TextComponent;
    void Awake()
    {
        m_TextComponent = GetComponent<Text>();
    }

    void Update()
    {
        m_TextComponent.text = GameManager.Instance.m_Crystals.ToString();
    }
}
