/*
 * Automates the jump to the next available character. TriggerAutoUpgrade sets a flag that Update
 * consumes only while CharacterManager reports an available character. AutoUpgrade then disables
 * the EventSystem, plays the skins button animation, opens the character selector and scrolls
 * slowly to that character's page. PurchaseSkin acts only in that locked state: it applies twice,
 * then restores the scroll speed, the animator and input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.PagerIndication;
using UnityEngine.UI;
public class UpgradeHelper : MonoBehaviour
{
    public static UpgradeHelper Instance;

    #region Fields ============================================================================
    [SerializeField] GameObject m_AutoUpgradeButtonGO;
    [SerializeField] Animator m_SkinsButtonAnimator;
    [SerializeField] HorizontalScrollSnap m_HorizontalScrollSnap;

    [HideInInspector]
    public EventSystem m_EventSystem;

    bool m_IsUpgradeAvailable;
    bool m_AutoUpgradeTriggered;
    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// If nothing is available when this is called, the request stays pending until Update finds an
    /// available character.
    /// </summary>
    public void TriggerAutoUpgrade()
    {
        m_AutoUpgradeTriggered = true;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        m_EventSystem = EventSystem.current;
    }

    void Update()
    {
        m_IsUpgradeAvailable = CharacterManager.Instance.IsAnyCharacterAvailable();
        if (!m_IsUpgradeAvailable)
        {
            m_AutoUpgradeButtonGO.SetActive(false);
        }
        else
        {
            // The button shows only while input is enabled, so it stays hidden throughout the
            // locked auto-upgrade sequence.
            if (m_EventSystem && m_EventSystem.enabled)
            {
                m_AutoUpgradeButtonGO.SetActive(true);
            }

            if (m_AutoUpgradeTriggered)
            {
                StartCoroutine(AutoUpgrade());
                m_AutoUpgradeTriggered = false;
            }
        }
    }

    IEnumerator AutoUpgrade()
    {
        int pageToScroll = CharacterManager.Instance.GetNextAvailableCharacterIndex();
        m_SkinsButtonAnimator.enabled = true;
        m_EventSystem.enabled = false;
        m_AutoUpgradeButtonGO.SetActive(false);
        m_SkinsButtonAnimator.SetTrigger("Pressed");
        // The 0.85 and 0.35 second waits give the button animation and the selector panel time to
        // play before the scroll runs at the slower speed of 2.5.
        yield return new WaitForSeconds(0.85f);
        UIManager.Instance.OnOpenCharacterSelector();
        yield return new WaitForSeconds(0.35f);
        SetScrollParameters();
        m_HorizontalScrollSnap.GoToScreen(pageToScroll);
    }

    IEnumerator PurchaseCoroutine()
    {
        CharacterManager.Instance.OnApply();
        yield return new WaitForSeconds(2.5f);
        CharacterManager.Instance.OnApply();
        ResetScrollParameters();
        m_SkinsButtonAnimator.enabled = false;
        m_EventSystem.enabled = true;
    }

    private void SetScrollParameters()
    {
        m_HorizontalScrollSnap.transitionSpeed = 2.5f;
    }

    private void ResetScrollParameters()
    {
        m_HorizontalScrollSnap.transitionSpeed = 10;
    }

    public void PurchaseSkin()
    {
        // Acts only while the EventSystem is off, the state in which AutoUpgrade leaves it.
        if (!m_EventSystem.enabled) StartCoroutine(PurchaseCoroutine());
    }
    #endregion Methods
}
