using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine;
using JALNOVAN;

namespace JALNOVAN
{
    public class CrossPromotionModule : MonoBehaviour
    {
        public static CrossPromotionModule Instance;
        [HideInInspector]
        public bool Enabled;

        [Header("Settings")]
        public bool m_ShowAtStartup;

        [Header("Dependencies")]
        public GameObject m_CrossPromoPanel;
        public Animator m_PanelAnimator;
        public Image m_CrossPromoImageUI;
        public RawImage m_CrossPromoVideoUI;
        public VideoPlayer m_CrossPromoVideoPlayer;
        public AudioSource m_BackgroundMusicSource;

        [Header("Source")]
        public string m_Path = "http://203.0.113.10/";
        public string m_JsonName = "cross-promotion.json";
        RenderTexture renderTexture;

        [HideInInspector]
        public string m_BundleID;

        [HideInInspector]
        public string m_BundleIdInspectorInfo;

        private CrossPromotionLoader m_CrossPromotionLoader;

        private void Awake()
        {
            Instance = this;
            Initialize();
        }

        #region mono

        public void Initialize()
        {
            SetBundleId();
            m_CrossPromotionLoader = new GameObject("CrossPromotionLoaderMonoBehaviour").AddComponent<CrossPromotionLoader>();
            if (m_ShowAtStartup)
            {
                if (PlayerPrefs.GetInt("NotFirstStartup", 0) == 1)
                {
                    RequestCrossPromotion();
                }
                else
                {
                    PlayerPrefs.SetInt("NotFirstStartup", 1);
                    m_CrossPromoVideoPlayer.gameObject.SetActive(false);
                }
            }
        }

        public void RequestCrossPromotion()
        {
            m_CrossPromotionLoader.RequestCrossPromotion(m_BundleID, m_Path, m_JsonName);
        }

        public void ShowCrossPromotion(CrossPromotionLoader.CrossPromoType type)
        {
            if (GameManager.Instance.GameState == GameManager.State.MENU)
            {
                if (type == CrossPromotionLoader.CrossPromoType.VIDEO)
                {
                    m_CrossPromoVideoUI.gameObject.SetActive(true);
                    m_BackgroundMusicSource.volume = 0f;
                }

                else
                    m_CrossPromoImageUI.gameObject.SetActive(true);
                m_CrossPromoPanel.SetActive(true);
            }
            else
            {
                CloseCrossPromotion();
            }
        }

        public void CloseCrossPromotion()
        {
            m_BackgroundMusicSource.volume = 0.75f;
            if (renderTexture != null)
            {
                renderTexture.Release();
            }
            m_CrossPromoVideoPlayer.gameObject.SetActive(false);
        }

        #endregion

        void SetBundleId()
        {
            m_BundleID = GetBundleId();
            m_BundleIdInspectorInfo = "Bundle ID: " + m_BundleID;
        }

        string GetBundleId()
        {
#if UNITY_IOS
            return Application.identifier;
#elif UNITY_ANDROID
        return Application.identifier;
#else
     return "";
#endif
        }
    }
}
