/*
 * Drives one entry of a character selection scroller. Setup spawns the character's model, and
 * while the entry is enabled the model follows the entry's socket child, spins, and shows either
 * the locked material or its own. Apply either buys a locked character with crystals or selects an
 * unlocked one. OnDisable puts the model back at its spawn point and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollElement : MonoBehaviour
{
    [HideInInspector] public CharacterScriptableObject m_Character;
    GameObject m_CharacterGo;

    GameObject m_Socket;
    Vector3 m_InitialPosition;

    float m_zPosition = 5;

    public void Setup(CharacterScriptableObject character)
    {
        m_Character = character;
        // The model is spawned at y -50 and stays there until Update first moves it to the socket.
        // Its first child is switched off.
        m_CharacterGo = Instantiate(m_Character.playerPrefab, new Vector3(0, -50, 0), Quaternion.Euler(new Vector3(-50, 0, 0)));
        m_CharacterGo.transform.GetChild(0).gameObject.SetActive(false);

        Init();

    }

    private void OnEnable()
    {
        // Instantiated active, the element is enabled before Setup gives it a model.
        if (!m_CharacterGo)
            return;

        Init();

        m_CharacterGo.SetActive(true);
        if (m_Character.IsUnlocked() == 0)
        {
            // Is locked

            if (m_CharacterGo.GetComponent<Animator>())
            {
                m_CharacterGo.GetComponent<Animator>().enabled = false;
            }

            m_CharacterGo.GetComponent<Renderer>().material = CharacterManager.Instance.m_LockedMaterial;

            if (m_CharacterGo.transform.Find("SubMesh"))
            {
                m_CharacterGo.transform.Find("SubMesh").GetComponent<Renderer>().material = CharacterManager.Instance.m_LockedMaterial;
            }

        }
        else
        {
            DisplayUnlocked();
        }

        SetZOrder();
    }

    /// <summary>
    /// ScreenToWorldPoint takes z as distance from the camera, so m_zPosition places the model that
    /// many units in front of it.
    /// </summary>
    private void SetZOrder()
    {
        m_Socket.transform.position = new Vector3(m_Socket.transform.position.x, m_Socket.transform.position.y, m_zPosition);
    }

    private void Init()
    {
        m_Socket = transform.GetChild(0).gameObject;
        // Recorded so OnDisable can return the model here. Init runs from both Setup and OnEnable,
        // so the value is read again on each enable.
        m_InitialPosition = m_CharacterGo.transform.position;
    }

    void Update()
    {
        // The socket's position is passed as if it were screen coordinates, with z set to 5 by
        // SetZOrder. This matches screen pixels when the socket sits on a screen-space overlay
        // canvas.
        Vector3 socketPos = Camera.main.ScreenToWorldPoint(m_Socket.transform.position);
        m_CharacterGo.transform.position = socketPos;

        // Turns the model about the entry's forward axis at 100 degrees per second.
        m_CharacterGo.transform.Rotate(transform.forward * 100 * Time.deltaTime);

    }

    internal void Apply()
    {
        // IsUnlocked returns a number, and 0 means locked. With a price of 200 and 150 crystals
        // nothing happens. With 250 crystals the character unlocks and 200 are removed, leaving
        // 50.
        if (m_Character.IsUnlocked() == 0)
        {
            // Is locked
            if (GameManager.Instance.m_Crystals >= m_Character.price)
            {
                // Unlock
                m_Character.UnlockPermamently();

                SoundManager.Instance.PlayChoirSfx();

                DisplayUnlocked();
                GameManager.Instance.RemoveCrystal(m_Character.price);

            }
        }
        else
        {
            CharacterManager.Instance.SetCharacter(m_Character);
        }
    }

    private void DisplayUnlocked()
    {
        m_CharacterGo.GetComponent<Renderer>().material = m_Character.baseMaterial;

        if (m_CharacterGo.transform.Find("SubMesh"))
        {
            m_CharacterGo.transform.Find("SubMesh").GetComponent<Renderer>().material = m_Character.baseMaterial;
        }

        if (m_CharacterGo.GetComponent<Animator>())
        {
            m_CharacterGo.GetComponent<Animator>().enabled = true;
        }
    }

    private void OnDisable()
    {
        if (m_CharacterGo)
        {
            m_CharacterGo.transform.position = m_InitialPosition;
            m_CharacterGo.SetActive(false);
        }
    }
}
