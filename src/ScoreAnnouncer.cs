/*
 * Queues score texts tied to world positions and shows them one at a time as on-screen popups, at
 * most one every m_DelayBetweenSpawns seconds. Callers add through the static Instance, Update
 * takes the oldest entry, and SpawnAnnouncementPrefab pins a new element to where that world point
 * appears on screen. A separate crystal announcer object gets its text and an animation trigger
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;

public class ScoreAnnouncer : MonoBehaviour
{
    public static ScoreAnnouncer Instance;

    [SerializeField] private GameObject m_ScoreAnnounceElementPrefab;
    [SerializeField] private float m_DelayBetweenSpawns = 1f;

    [SerializeField] private GameObject m_CrystalAnnouncer;

    private List<Announcement> m_AnnouncementBuffer = new List<Announcement>();

    private float m_TimeSinceLastSpawn = 0;

    private RectTransform m_Canvas;

    private void Awake()
    {
        Instance = this;
        m_Canvas = GetComponent<RectTransform>();
    }

    void Update()
    {
        // The timer keeps growing while the queue is empty, so after a quiet spell the next added
        // announcement spawns on the following frame. With a delay of 1 and two queued items, the
        // second appears about one second after the first.
        if (m_TimeSinceLastSpawn >= m_DelayBetweenSpawns)
        {
            // Spawn first in queue
            if (m_AnnouncementBuffer.Count > 0)
            {
                SpawnAnnouncementPrefab(m_AnnouncementBuffer[0]);
                // Then remove it
                RemoveAnnouncement(m_AnnouncementBuffer[0]);
                m_TimeSinceLastSpawn = 0;
            }
        }

        // Add time to next spawn
        m_TimeSinceLastSpawn += Time.deltaTime;

    }

    public void AddAnnouncement(string text, Vector3 worldPosition)
    {
        Announcement announcement = new Announcement(text, worldPosition);
        m_AnnouncementBuffer.Add(announcement);
    }

    public void RemoveAnnouncement(Announcement announcement)
    {
        // Announcement does not override equality, so this removes that exact object, not another
        // one with the same text and position.
        m_AnnouncementBuffer.Remove(announcement);
    }

    public void SpawnAnnouncementPrefab(Announcement announcement)
    {
        var viewportPosition = Camera.main.WorldToViewportPoint(announcement.m_Position);

        var go = Instantiate(m_ScoreAnnounceElementPrefab, transform.position, transform.rotation, m_Canvas.gameObject.transform);
        var announcerScript = go.GetComponent<ScoreAnnouncerElement>();
        var rectT = announcerScript.GetComponent<RectTransform>();
        // Viewport coordinates run from 0 to 1, so using them as both anchors pins the element to
        // that fraction of the canvas.
        rectT.anchorMax = viewportPosition;
        rectT.anchorMin = viewportPosition;

        announcerScript.Setup(announcement.m_Text);
    }

    internal void AnnounceCrystal(string crystalText)
    {
        m_CrystalAnnouncer.GetComponent<Text>().text = crystalText;
        m_CrystalAnnouncer.GetComponent<Animator>().SetTrigger("Announce");
    }
}

public class Announcement {

    public string m_Text;
    public Vector3 m_Position;

    public Announcement(string text, Vector3 position) {
        m_Text = text;
        m_Position = position;
    }

}
