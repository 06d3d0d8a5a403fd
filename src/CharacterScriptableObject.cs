/*
 * Asset describing a playable character, whose unlocked flag lives in PlayerPrefs under
 * "CharacterPreset_" plus characterName. Renaming a character therefore changes its key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Character", menuName = "Spinr/New Character", order = 1)]
public class CharacterScriptableObject : ScriptableObject
{
    [TextArea]
    public string characterName = "Character";
    public GameObject playerPrefab;
    public int price = 100;
    public Material baseMaterial;
    public bool isUnlockedDefault;

    void OnEnable()
    {
        if(isUnlockedDefault)
        {
            UnlockPermamently();
        }
    }
    public void UnlockPermamently()
    {
        PlayerPrefs.SetInt("CharacterPreset_" + characterName, 1);
    }

    /// <summary>
    /// Returns 1 when unlocked and 0 otherwise, 0 being the PlayerPrefs default for a missing key.
    /// </summary>
    public int IsUnlocked()
    {
        return PlayerPrefs.GetInt("CharacterPreset_" + characterName, 0);
    }


}
