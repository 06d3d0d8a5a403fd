using System.Collections;
using System.Collections.Generic;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine;
using JALNOVAN;
using System.IO;

public class CrossPromotionLoader : MonoBehaviour
{

    public string bundleId, path, jsonName;
    private CrossPromoType type = CrossPromoType.IMAGE;
    private List<CrossPromotionEntry> gameList = new List<CrossPromotionEntry>();

    string JSONstring;

    public void RequestCrossPromotion(string bundleId, string path, string jsonName)
    {
        this.bundleId = bundleId;
        this.path = path;
        this.jsonName = jsonName;
        WWW www = new WWW(path + jsonName);
        StartCoroutine(LoadURL(www));
    }

    IEnumerator LoadURL(WWW www)
    {
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            yield break;
        JSONstring = www.text;
        JSONObject json = new JSONObject(JSONstring);
        int entriesCount = json.GetField("entries").Count;
        for (int i = 0; i < entriesCount; i++)
        {
            if (json.GetField("entries")[i].GetField("bundleId").str.ToLower() != this.bundleId.ToLower())
            {
                CrossPromotionEntry entry = new CrossPromotionEntry(json.GetField("entries")[i].GetField("name").str,
                    GetPlatformUrl(json, i),
                    json.GetField("entries")[i].GetField("contentSource").str,
                    json.GetField("entries")[i].GetField("bundleId").str);

                gameList.Add(entry);

            }
        }

        if (gameList.Count > 0)
        {
            CrossPromotionEntry entry = gameList[UnityEngine.Random.Range(0, gameList.Count)];
            string ext = Path.GetExtension(path + entry.contentSource);
            if (ext == ".mp4")
            {
                DisplayVideo(entry);
            }
            else
            {
                StartCoroutine(DisplayImage(entry));
            }

        }
    }

    string GetPlatformUrl(JSONObject obj, int index)
    {
        string url = string.Empty;

#if UNITY_ANDROID && !UNITY_EDITOR
         url = obj.GetField("entries")[index].GetField("googlePlayUrl").str;                    
#elif UNITY_IOS || UNITY_IPHONE && !UNITY_EDITOR
        url = obj.GetField("entries")[index].GetField("appStoreUrl").str;
        if (url.Length <= 0)
            url = obj.GetField("entries")[index].GetField("googlePlayUrl").str;
#else
       url = obj.GetField("entries")[index].GetField("googlePlayUrl").str;
#endif
        return url;
    }

    IEnumerator DisplayImage(CrossPromotionEntry entry)
    {
        WWW www = new WWW(path + entry.contentSource);

        yield return www;

        Debug.Log("IMAGE: " + entry.contentSource);
        Rect rec = new Rect(0, 0, www.texture.width, www.texture.height);
        CrossPromotionModule.Instance.m_CrossPromoImageUI.sprite = Sprite.Create(www.texture, rec, Vector2.zero);

        CrossPromotionModule.Instance.m_CrossPromoImageUI.transform.parent.GetComponent<OpenURL>().m_String = entry.url;
        CrossPromotionModule.Instance.ShowCrossPromotion(CrossPromoType.IMAGE);
    }

    void DisplayVideo(CrossPromotionEntry entry)
    {
        RenderTexture rt = new RenderTexture(1080, 1920, 24);

        Debug.Log("VIDEO: " + entry.contentSource);

        CrossPromotionModule.Instance.m_CrossPromoVideoPlayer.prepareCompleted += delegate (VideoPlayer source) {
            CrossPromotionModule.Instance.ShowCrossPromotion(CrossPromoType.VIDEO);
        };

        CrossPromotionModule.Instance.m_CrossPromoVideoPlayer.targetTexture = rt;
        CrossPromotionModule.Instance.m_CrossPromoVideoPlayer.url = path + entry.contentSource;
        CrossPromotionModule.Instance.m_CrossPromoVideoPlayer.Play();
        CrossPromotionModule.Instance.m_CrossPromoVideoUI.texture = rt;

        CrossPromotionModule.Instance.m_CrossPromoImageUI.transform.parent.GetComponent<OpenURL>().m_String = entry.url;
    }

    public enum CrossPromoType
    {
        IMAGE = 0,
        VIDEO = 1
    }
}

[System.Serializable]
public class CrossPromotionEntry
{
    public string name, url, contentSource, bundleId;

    public CrossPromotionEntry(string name, string url, string contentSource, string bundleId)
    {
        this.name = name;
        this.url = url;
        this.contentSource = contentSource;
        this.bundleId = bundleId;
    }
}
