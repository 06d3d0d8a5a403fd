/*
 * Caps the frame rate at 60 and lowers the screen resolution at start, then measures the frame
 * rate. After 2.5 seconds, if the running average is below 40, it lowers the resolution again and
 * turns off bloom.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsManager : MonoBehaviour
{
    private const int MAX_HEIGHT = 1920;
    private const int MIN_HEIGHT = 1280;

    //FPS
    private float frameCount = 0;
    private float dt = 0;
    private float fps = 0;
    private float updateRate = 4;  // 4 updates per sec.
    private float averageFps;
    private float total;
    private int count;

    //Bloom
    public Kino.Bloom m_Bloom;

    private void Start()
    {
        StartCoroutine(SetLowQuality());
        DecreaseResolution();
    }

    static void DecreaseResolution()
    {
        Application.targetFrameRate = 60;

        var h = Screen.height * 0.75f;
        // Example: a height of 2400 gives 1800, which stays inside 1280–1920. A height of 1080
        // gives 810, which is raised to 1280 and then capped at 1080, so the resolution is never
        // raised.
        h = Mathf.Min(Mathf.Clamp(h, MIN_HEIGHT, MAX_HEIGHT), Screen.height);

        // Width is scaled by the same ratio to keep the aspect ratio.
        var w = (h / Screen.height) * Screen.width;
        Screen.SetResolution((int)w, (int)h, true);
    }

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        // The sampled fps is refreshed every quarter second.
        if (dt > 1.0 / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
        GetAverageFps();
    }

    IEnumerator SetLowQuality()
    {
        yield return new WaitForSeconds(2.5f);
        if (averageFps < 40)
        {
            DecreaseResolution();
            m_Bloom.enabled = false;
        }
        Debug.Log("Auto-detection done.");
    }

    float GetAverageFps()
    {
        count++;
        // This incremental mean weights each frame's current fps reading equally.
        return averageFps = averageFps + (fps - averageFps) / count;
    }

}
