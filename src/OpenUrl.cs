/*
 * Opens a link when clicked, either straight in the browser or by first trying an app link and
 * then falling back to the web link. The coroutine and the pause callback share leftApp: if the
 * app pauses within one second of trying the app link, the web link is not opened.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
public class OpenUrl : MonoBehaviour
{
    [SerializeField] private bool m_OpenInNativeApp;

    [SerializeField] private string m_AppUrl = string.Empty;
    public string m_Url = string.Empty;

    private bool leftApp;

    public void OnClicked()
    {
        if (m_OpenInNativeApp)
        {
            StartCoroutine(OpenNativeUrl());
        }
        else
            Application.OpenURL(m_Url);
    }

    private IEnumerator OpenNativeUrl()
    {
        leftApp = false;
        Application.OpenURL(m_AppUrl);
        // One second is the time the app link has to take focus before the web link is used
        // instead.
        yield return new WaitForSeconds(1.0f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(m_Url);
        }
        leftApp = false;
    }

    /// <summary>
    /// Any pause while the app link is tried counts as the app link having opened.
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
    }

}
