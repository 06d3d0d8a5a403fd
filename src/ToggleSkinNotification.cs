/*
 * On enable, sets the button's normal color and shows the notification only if CharacterManager
 * reports an available character.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSkinNotification : MonoBehaviour
{
    [SerializeField]
    private GameObject m_NotificationImage;
    [SerializeField]
    private Color m_Color;

    void OnEnable()
    {
        // ColorBlock is a struct, so it is copied, edited and assigned back.
        var colors = GetComponent<Button>().colors;
        colors.normalColor = m_Color;
        GetComponent<Button>().colors = colors;


        m_NotificationImage.SetActive(CharacterManager.Instance.IsAnyCharacterAvailable());
    }
}
