/*
 * Rewards the player with crystals, once per link, for opening a social page or share link. The
 * claim is stored in PlayerPrefs under a key built from m_Url, and Awake reads it to show the
 * button as done. A click either opens the web link and rewards at once, or takes the native
 * route: reward first, then open through FacebookManager, or through a Twitter or app link with a
 * one-second web fallback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SocialIncentive : MonoBehaviour
{
    public enum FacebookType { OPEN_PAGE, SHARE };

    [SerializeField] private bool m_OpenInNativeApp;

    [SerializeField] private bool m_IsFacebook;
    [SerializeField] private bool m_IsTwitterShare;

    [SerializeField] private FacebookType m_FacebookBehaviourType;
    [SerializeField] private int m_CrystalAmount = 50;
    [SerializeField] private string m_Url = "https://www.facebook.com/sharer/sharer.php?u=http%3A//www.spacegame.example/";
    [SerializeField] private string m_AppUrl = string.Empty;


    [SerializeField] private Button m_Button;
    [SerializeField] private Text m_ButtonText;
    [SerializeField] private GameObject m_CrystalImageGo;

    private bool m_IsClaimed = false;
    private bool leftApp;

    private void Awake()
    {
        // Components with the same m_Url share one claim, because the key depends only on the URL.
        if (PlayerPrefs.GetInt("SocIncentive_" + m_Url, 0) != 0) {
            m_IsClaimed = true;
        }

        if (m_IsClaimed) {
            DeactivateButton();
        }
    }

    private void DeactivateButton()
    {
        m_Button.interactable = false;
        m_ButtonText.text = "Done";
        m_ButtonText.alignment = TextAnchor.MiddleCenter;
        m_ButtonText.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        m_CrystalImageGo.SetActive(false);
    }

    public void OnClick()
    {
        if (!m_IsClaimed)
        {
            if (m_OpenInNativeApp)
            {
                StartCoroutine(OpenNativeUrl());
            }
            else
            {
                Application.OpenURL(m_Url);

                GetReward();
            }
            // Blocks a second click while the native route is waiting. OnApplicationPause only
            // records leaving the app once the button is off.
            m_Button.interactable = false;
        }
    }

    private void SetClaimed()
    {
        PlayerPrefs.SetInt("SocIncentive_" + m_Url, 1);
        DeactivateButton();
    }

    private void GetReward()
    {
        GameManager.Instance.AddCrystal(m_CrystalAmount);
        SetClaimed();
    }

    private IEnumerator OpenNativeUrl()
    {
        if (!m_IsClaimed) {
            // The reward is granted before anything opens, so the player gets it whether or not a
            // link succeeds.
            GetReward();
        }

        if (m_IsFacebook)
        {
            switch (m_FacebookBehaviourType)
            {
                case FacebookType.OPEN_PAGE:
                    // The Facebook branch ends here, with no wait and no web fallback.
                    FacebookManager.Instance.OpenPage();
                    break;
                case FacebookType.SHARE:
                    FacebookManager.Instance.ShareUrl();
                    break;
            }

        }
        else
        {
            if (m_IsTwitterShare)
            {
                string twitter = "http://links.example/play-now";

                // The Twitter message is a fixed text plus the play link, opened through the
                // twitter scheme.
                twitter = "twitter://post?message=Space Spin is awesome. Play now: " + twitter;

                Application.OpenURL(twitter);
            }
            else
            {
                Application.OpenURL(m_AppUrl);
            }

            yield return new WaitForSeconds(1.0f);

            if (leftApp)
            {
                leftApp = false;
            }
            else
            {
                Application.OpenURL(m_Url);
            }
        }
        
    }

    void OnApplicationPause()
    {
        if(!m_Button.interactable)
            leftApp = true;

    }

}
