/*
 * Shows a promotion panel for another game. On every startup except the first, it downloads a JSON
 * list from path plus jsonName. It keeps the entries whose bundleId differs from this app's
 * (ignoring case) and picks one at random. It then downloads that entry's image and, unless the
 * game is in play, shows the panel with the entry's Google Play URL handed to OpenUrl.
 * GamePromotion holds one parsed entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GamePromotion
{
    public string name;
    public string url;
    public string imgSource;
    public string bundleId;

    public GamePromotion(string name, string url, string imgSource, string bundleId)
    {
        this.name = name;
        this.url = url;
        this.imgSource = imgSource;
        this.bundleId = bundleId;
    }
}

public class CrossPromotion : MonoBehaviour
{
    public string bundleId;
    public GameObject crossPromoPanel;
    public Image crossPromoImage;

    public string path = "http://203.0.113.10/";
    public string jsonName = "cross-promotion.json";

    string JSONstring;
    List<GamePromotion> gameList = new List<GamePromotion>();

    void Start()
    {  
        // On the first launch only the flag is stored and no request is made.
        if (PlayerPrefs.GetInt("NotFirstStartup", 0) == 1)
        {
            WWW www = new WWW(path + jsonName);
            StartCoroutine(LoadURL(www));
        }   
        else
            PlayerPrefs.SetInt("NotFirstStartup", 1);
    }

    private IEnumerator LoadURL(WWW www)
    {
        yield return www;
        // A download error ends the coroutine silently, so no panel appears.
        if (!string.IsNullOrEmpty(www.error))
            yield break;
        
        JSONstring = www.text;

        var obj = new JSONObject(JSONstring);

        int tempCount = obj.GetField("gameList").Count;
       
        for (int i = 0; i < tempCount; i++)
        {
            // Skips this app's own entry.
            if(obj.GetField("gameList")[i].GetField("bundleId").str.ToLower() != bundleId.ToLower())
            {
                GamePromotion tempGame = new GamePromotion(obj.GetField("gameList")[i].GetField("name").str,
                    GetPlatformUrl(obj, i), obj.GetField("gameList")[i].GetField("imgSource").str, 
                    obj.GetField("gameList")[i].GetField("bundleId").str);
                gameList.Add(tempGame);
            }              
        }
        if (gameList.Count > 0)
        {
            // The int Range excludes its upper bound, so every index is valid.
            StartCoroutine(ShowAdvertisement(gameList[Random.Range(0, gameList.Count)]));
        }             
    }

    string GetPlatformUrl(JSONObject obj, int index)
    {
        // Always reads the googlePlayUrl field, whatever the platform.
        return obj.GetField("gameList")[index].GetField("googlePlayUrl").str;
    }

    private IEnumerator ShowAdvertisement(GamePromotion game)
    {
       WWW imgWWW = new WWW(path + game.imgSource);
       yield return imgWWW;
       // The rect covers the whole texture, and Vector2.zero puts the pivot at the bottom-left.
       Rect rect = new Rect(0, 0, imgWWW.texture.width, imgWWW.texture.height);
       crossPromoImage.sprite = Sprite.Create(imgWWW.texture, rect, Vector2.zero);

        // The sprite is assigned either way, but the panel opens only when the image arrives
        // outside the PLAYING state.
        if(GameManager.Instance.GameState != GameManager.State.PLAYING)
        {
            crossPromoPanel.SetActive(true);
            crossPromoImage.gameObject.GetComponent<OpenUrl>().m_Url = game.url;
        }       
    }
}
