/*
 * Drives an aiming guide mounted on the player's arrow and a one-time hand hint. Each frame it
 * decides whether the guide is visible: only while playing, only once the menu state has been
 * seen, and only while the player is rotating. The tint fades toward the off-target color, but
 * switches to the on-target color whenever the player aims at a platform, which can also replay
 * the hand animation. Once m_TapCounter reaches 5, a PlayerPrefs flag turns the hint off for later
 * sessions. SetAssistObjectParent must be called to attach the guide to the arrow.
 */
using UnityEngine;

public class AimAssist : MonoBehaviour
{
    public static AimAssist Instance;

    public GameObject m_AimAssistHand, m_AimAssistGuide;
    public Material m_AimAssistMat;
    public Color m_StartColor, m_OffTargetColor, m_OnTargetColor;

    [HideInInspector] public bool m_HasGameJustStarted;
    [HideInInspector] public int m_TapCounter;

    private Color m_TargetColor, m_CurrentColor;
    private bool m_ShowAimAssistGuide, m_WasMenuOpen;
    private bool m_AimAssistFirstTimeDone, m_ShownHand;


    private void Awake()
    {
        Instance = this;
        m_TapCounter = 0;

        // Restores the flag saved by Update in an earlier session, so the hand hint stays off from
        // the first frame.
        if(PlayerPrefs.GetInt("AimAssistFirstTimeDone", 0) == 1)
        {
            m_AimAssistFirstTimeDone = true;
        }
    }

    private void Update()
    {
        // Eases the color by a deltaTime fraction of the remaining gap each frame, about 1.7% at
        // 60 fps.
        m_CurrentColor = Color.Lerp(m_CurrentColor, m_OffTargetColor, Time.deltaTime);

        if (GameManager.Instance.GameState == GameManager.State.MENU)
            m_WasMenuOpen = true;

        // m_WasMenuOpen is only ever set to true, so once the menu has been seen this condition
        // depends only on state and rotation.
        m_ShowAimAssistGuide = GameManager.Instance.GameState == GameManager.State.PLAYING && m_WasMenuOpen && Player.Instance.m_CurrentState == Player.State.ROTATING;

        if(!m_AimAssistGuide.activeSelf && m_ShowAimAssistGuide)
        {
            m_AimAssistGuide.SetActive(true);

            // The start color is used only when m_HasGameJustStarted has been set from outside;
            // otherwise the fade begins from the off-target color.
            if (m_HasGameJustStarted)
                m_CurrentColor = m_StartColor;
            else
                m_CurrentColor = m_OffTargetColor;
        }

        if(!m_ShowAimAssistGuide)
        {
            m_AimAssistGuide.SetActive(false);
            m_CurrentColor = m_StartColor;
        }
            

        if (GameManager.Instance.GameState == GameManager.State.PLAYING)
        {
            if (Player.Instance.IsTargetingPlatform())
            {
                // The on-target tint is written straight to the material without changing
                // m_CurrentColor, so the fade resumes from where it was once aim leaves the
                // platform.
                m_AimAssistMat.SetColor("_TintColor", m_OnTargetColor);
                ShowHand();
            }
            else
            {
                m_AimAssistMat.SetColor("_TintColor", m_CurrentColor);
                // Clearing this lets the hand replay the next time aim lands on a platform.
                m_ShownHand = false;
            }              
        }

        if(m_TapCounter >= 5)
        {
            PlayerPrefs.SetInt("AimAssistFirstTimeDone", 1);
            m_AimAssistFirstTimeDone = true;
        }
    }

    private void ShowHand()
    {
        if(!m_ShownHand && !m_AimAssistFirstTimeDone && !AnimatorIsPlaying())
        {
            // Turning the object off and on restarts its Animator from the default state.
            m_AimAssistHand.SetActive(false);
            m_AimAssistHand.SetActive(true);
        }

        m_ShownHand = true;
    }

    private bool AnimatorIsPlaying()
    {
        // Counts as playing while layer 0's normalizedTime is still below the state's length.
        return m_AimAssistHand.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length >
               m_AimAssistHand.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    internal void SetAssistObjectParent(GameObject arrowGo)
    {
        m_AimAssistGuide.transform.parent = arrowGo.transform;
        // A fixed offset and tilt relative to the arrow.
        m_AimAssistGuide.transform.localPosition = new Vector3(0, 0, -1.85f);
        m_AimAssistGuide.transform.localRotation = Quaternion.Euler(0, 180, -45);
    }
}
