/*
 * Runs a first-play tutorial when PlayerPrefs "TutorialDone" is 0 by putting Player in tutorial
 * mode. Once play starts after the menu has been shown, each of three scenarios freezes time while
 * the player rotates aimed at a platform and shows "TAP TO SHOOT". The next tap calls Fly,
 * restores time and, after one real-time second, advances the counter. After the third, it shows
 * praise, leaves tutorial mode and saves completion.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public GameObject m_TutorialPanel;
    public GameObject m_AnimatedTouch;
    public Text m_TutorialText;

    private int m_TutorialCounter;
    private int m_NextTutorial;
    private bool m_IsScenarioStarted;
    private bool m_WasMenuOpen;

	private bool canJump = true;

    void Start()
    {
        int tutorialDone = PlayerPrefs.GetInt("TutorialDone", 0);
        if(tutorialDone == 0)
        {
            Player.Instance.m_IsTutorialMode = true;
        }
    }

    void Update()
    {
        if(GameManager.Instance.GameState == GameManager.State.MENU)
        {
            // Latches once the menu state has been seen.
            m_WasMenuOpen = true;
        }

        if(GameManager.Instance.GameState == GameManager.State.PLAYING && m_WasMenuOpen && Player.Instance.m_IsTutorialMode)
        {
            if(!m_IsScenarioStarted)
            {
                // Reached on the scenario start that follows the third tap's delay.
                if(m_TutorialCounter >= 3)
                {
                    DisplayHint("YOU ARE GREAT AT THIS");
                    Player.Instance.m_IsTutorialMode = false;
                    SetTutorialDone();
                    StartCoroutine(HideDelayed());
                }

                // Stays true after the final message, and tutorial mode is then off, so that
                // branch runs once.
                m_IsScenarioStarted = true;
            }
            else
            {

                // Scenario 0
                if (Player.Instance.IsTargetingPlatform() && Player.Instance.m_CurrentState == Player.State.ROTATING && m_TutorialCounter == 0 && m_NextTutorial == 0)
                {
                    // Runs only while both counters match; the tap bumps m_NextTutorial at once,
                    // so the pause can't repeat during the one-second wait before
                    // m_TutorialCounter catches up.
                    Time.timeScale = 0;
                    DisplayHint("TAP TO SHOOT");
                    m_AnimatedTouch.SetActive(true);
                }

                // Scenario 1
                if (Player.Instance.IsTargetingPlatform() && Player.Instance.m_CurrentState == Player.State.ROTATING && m_TutorialCounter == 1 && m_NextTutorial == 1)
                {
                    Time.timeScale = 0;
                    DisplayHint("TAP TO SHOOT");
                    m_AnimatedTouch.SetActive(true);
                }

                // Scenario 2
                if (Player.Instance.IsTargetingPlatform() && Player.Instance.m_CurrentState == Player.State.ROTATING && m_TutorialCounter == 2 && m_NextTutorial == 2)
                {
                    Time.timeScale = 0;
                    DisplayHint("TAP TO SHOOT");
                    m_AnimatedTouch.SetActive(true);
                }

            }
        }

        // Checks timeScale rather than a flag of its own, so any pause at 0 turns the next Fire1
        // press into a Fly.
        if(Time.timeScale == 0.0f)
        {
            if(Input.GetButtonDown("Fire1"))
            {
                // Called here because tutorial mode makes Player ignore the tap.
                Player.Instance.Fly();

                Time.timeScale = 1.0f;
                m_TutorialPanel.SetActive(false);
                m_AnimatedTouch.SetActive(false);
                m_NextTutorial++;


                StartCoroutine(DelayNextScenario());

            }
        }


    }

	IEnumerator JumpDelayed() {
		yield return new WaitForSeconds(Random.Range(0f, 0.02f));
		Player.Instance.Fly();
		canJump = true;
	}

    void DisplayHint(string text)
    {
        m_TutorialText.text = text;
        m_TutorialPanel.SetActive(true);
    }

    void SetTutorialDone()
    {
        PlayerPrefs.SetInt("TutorialDone", 1);
    }

    IEnumerator DelayNextScenario()
    {
        // Real time, so the wait runs whatever timeScale is.
        yield return new WaitForSecondsRealtime(1.0f);
        m_TutorialCounter++;
        m_IsScenarioStarted = false;
    }

    IEnumerator HideDelayed()
    {
        // Scaled time, so this wait stops advancing while timeScale is 0.
        yield return new WaitForSeconds(2.0f);
        m_TutorialPanel.SetActive(false);
        m_AnimatedTouch.SetActive(false);
    }
}
