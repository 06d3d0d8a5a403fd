/*
 * Eases the background music volume toward either a normal or an in-game level and plays a choir
 * clip on request. The fade methods only change the target; Update moves the volume toward it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public float m_BgMusicNormalVolume;
    public float m_BgMusicIngameVolume;
    public float m_InterpolationTime;

    private float m_BgTargetVolume;
    private float m_BgMusicVolume;

    [SerializeField] private AudioSource m_BgMusicASource;
    [SerializeField] private AudioSource m_Choir;

    private void Awake()
    {
        Instance = this;
        m_BgTargetVolume = m_BgMusicNormalVolume;
    }

    private void Update()
    {
        // Example: with dt 0.02 and m_InterpolationTime 5, each frame closes 10% of the remaining
        // gap.
        m_BgMusicASource.volume = Mathf.Lerp(m_BgMusicASource.volume, m_BgTargetVolume, Time.deltaTime * m_InterpolationTime);
    }

    public void FadeOutBgMusic()
    {
        m_BgTargetVolume = m_BgMusicIngameVolume;
    }

    public void FadeInBgMusic()
    {
        m_BgTargetVolume = m_BgMusicNormalVolume;
    }

    public void PlayChoirSfx()
    {
        m_Choir.Play();
    }
}
