/*
 * Builds a scrollable character selector from the configured list and keeps the name label, price
 * label and player model in step with the page shown in the horizontal scroll snap. Start creates
 * one scroll element per character, restores the character saved under "LastUsedCharacter", tells
 * Player to swap to its prefab and points the scroll snap at its index. Once Start has finished,
 * Update reads the current page every frame and swaps the player model only when the page moves to
 * a different character whose IsUnlocked() is 1. SetCharacter stores the choice in PlayerPrefs and
 * returns to the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static CharacterManager Instance;
    public Material m_LockedMaterial;

    [Header("Main Settings")]
    [SerializeField] private List<CharacterScriptableObject> m_Characters = new List<CharacterScriptableObject>();
    public CharacterScriptableObject m_CurrentCharacter { get; set; }

    [Header("UI Settings")]
    [SerializeField] private Text m_NameText;
    [SerializeField] private Text m_PriceText;
    [SerializeField] private HorizontalScrollSnap m_HorizontalScrollSnap;

    [Header("Dependencies")]
    [SerializeField] private GameObject m_ScrollElementPrefab;
    [SerializeField] private Transform m_Content;

    private CharacterScriptableObject m_LastSelectedCharacter;
    private CharacterScriptableObject m_CurrentlySelectedCharacter;

    private bool isInitialized;

    void Start()
    {
        foreach (CharacterScriptableObject character in m_Characters)
        {
            GameObject go = Instantiate(m_ScrollElementPrefab, Vector3.zero, Quaternion.identity, m_Content);
            go.GetComponent<ScrollElement>().Setup(character);
        }
        m_CurrentCharacter = GetLastUsedCharacter();
        Player.Instance.ChangeCharacter(m_CurrentCharacter.playerPrefab);
        CorrigatePage();

        isInitialized = true;
    }

    /// <summary>
    /// True when some character costs no more than the current crystals and its IsUnlocked() is not
    /// 1, meaning it can still be bought.
    /// </summary>
    public bool IsAnyCharacterAvailable()
    {
        foreach(CharacterScriptableObject character in m_Characters)
        {
            if(character.price <= GameManager.Instance.m_Crystals)
            {
                if (character.IsUnlocked() != 1)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the list index of the first such affordable, not-yet-unlocked character. It falls
    /// back to 0 when there is none, so a result of 0 alone does not tell the two cases apart.
    /// </summary>
    public int GetNextAvailableCharacterIndex()
    {
        int index = 0;
        foreach (CharacterScriptableObject character in m_Characters)
        {
            if (character.price <= GameManager.Instance.m_Crystals)
            {
                if (character.IsUnlocked() != 1)
                    return index;
            }
            index++;
        }
        return 0;
    }

    public void UnlockAll()
    {
        foreach (CharacterScriptableObject character in m_Characters)
        {
            character.UnlockPermamently();
        }
    }

    public void CorrigatePage()
    {
        // IndexOf gives -1 when m_CurrentCharacter is not in the list.
        m_HorizontalScrollSnap.StartingScreen = m_Characters.IndexOf(m_CurrentCharacter);
    }

    CharacterScriptableObject GetLastUsedCharacter()
    {
        foreach (CharacterScriptableObject character in m_Characters)
        {
            // Names are compared with the saved string, which defaults to "White" when nothing has
            // been saved; the first match wins.
            if(character.characterName == PlayerPrefs.GetString("LastUsedCharacter", "White"))
            {
                return character;
            }
        }

        // With no match the first entry is used, and an empty list throws here.
        return m_Characters[0];
    }

    public void OnApply()
    {
        m_HorizontalScrollSnap.CurrentPageObject().GetComponent<ScrollElement>().Apply();
        CorrigatePage();
    }

    public void SetCharacter(CharacterScriptableObject character)
    {
        m_CurrentCharacter = character;
        SetPriceText();

        PlayerPrefs.SetString("LastUsedCharacter", m_CurrentCharacter.characterName);

        UIManager.Instance.OnBackToMenuFromCharacterSelector();
    }

    private void Update()
    {
        // This guard keeps the scroll snap from being read before Start has created the pages.
        if (isInitialized)
        {
            if(m_HorizontalScrollSnap.isActiveAndEnabled)
            {
                m_CurrentlySelectedCharacter = m_HorizontalScrollSnap.CurrentPageObject().GetComponent<ScrollElement>().m_Character;
                UpdateProductInformationUI();

                // m_LastSelectedCharacter only advances to unlocked characters, so while a locked
                // page is shown the player keeps the last unlocked model.
                if (m_CurrentlySelectedCharacter != m_LastSelectedCharacter)
                {
                    if (m_CurrentlySelectedCharacter.IsUnlocked() == 1)
                    {
                        Player.Instance.ChangeCharacter(m_CurrentlySelectedCharacter.playerPrefab);
                        m_LastSelectedCharacter = m_CurrentlySelectedCharacter;
                    }
                }
            }
        }

    }

    public void UpdateProductInformationUI()
    {
        SetNameText();
        SetPriceText();
    }

    void SetNameText()
    {
        m_NameText.text = m_CurrentlySelectedCharacter.characterName;
    }

    void SetPriceText()
    {
        m_PriceText.text = m_CurrentlySelectedCharacter.price.ToString();
        // The price panel, which is the label's parent, is hidden once the shown character is
        // unlocked.
        m_PriceText.transform.parent.gameObject.SetActive(!(m_CurrentlySelectedCharacter.IsUnlocked() == 1));
    }

    private void Awake()
    {
        Instance = this;            
    }
}
