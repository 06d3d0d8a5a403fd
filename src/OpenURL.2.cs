/*
 * Opens m_String as a full link, or as a Twitter screen name or Facebook page ID inside an app
 * link.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

  public bool m_IsCrossPromotion;
  [Tooltip("URL for Instagram, ID for Facebook page, username for Twitter.")]
  public string m_String = "YOUR_FACEBOOK_PAGE_ID";

  public void OpenUrl()
  {
    // The cross-promotion loader sets m_String to the chosen entry's store URL.
    Application.OpenURL(m_String);    
  }

    public void OpenTwitterPage()
    {
        Application.OpenURL("twitter://user?screen_name=" + m_String);
    }

    public void OpenFacebookPage()
    {
        Application.OpenURL("fb://page/" + m_String);
    }
    }
