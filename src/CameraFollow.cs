/*
 * Follows the player with the camera. Awake records the starting position, Initialize restores it,
 * and ReviveCamera snaps to the player. While flying, the target z trails the player by half the
 * current platform's outer radius, and x drifts a third of the way toward the next platform. On
 * failure or game over the target freezes where the camera is.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow Instance;

    private Vector3 m_TargetPos, m_InitialPos, m_StoredCamPos;
    
    private void Awake()
    {
        Instance = this;
        m_InitialPos = transform.position;
    }

    public void Initialize()
    {
        m_TargetPos = m_InitialPos;
        transform.position = m_InitialPos;
    }

    public void ReviveCamera()
    {
        transform.position = Player.Instance.transform.position;
        m_TargetPos = transform.position;
    }

    private void Update()
    {
        if (Player.Instance.m_CurrentPlatform)
        {
            if (Player.Instance.m_CurrentState == Player.State.FLYING)
            {
                // The target z only moves forward, never back toward the player.
                if (transform.position.z < Player.Instance.transform.position.z)
                    m_TargetPos = new Vector3(transform.position.x, transform.position.y, Player.Instance.transform.position.z - Player.Instance.m_CurrentPlatform.GetComponent<Platform>().m_OuterRadius/2);
            }

            int platformIndex = LevelManager.Instance.GetPlatformIndex(Player.Instance.m_CurrentPlatform.gameObject) + 1;
            float currentPlatformPos = Player.Instance.m_CurrentPlatform.transform.position.x;
            // When there is no next platform, the current x is used, so no sideways drift happens.
            float nextPlatformPos = LevelManager.Instance.GetPlatformById(platformIndex) ? LevelManager.Instance.GetPlatformById(platformIndex).transform.position.x : currentPlatformPos;
            // Example: current x 0 and next x 3 give a tilt of 1.
            float tiltPos = Mathf.Lerp(currentPlatformPos, nextPlatformPos, 0.33333f);

            if (Player.Instance.m_IsFailed || GameManager.Instance.GameState == GameManager.State.GAME_OVER)
                m_TargetPos = transform.position;

            // A frame-rate-based smoothing of five times deltaTime per frame.
            transform.position = Vector3.Lerp(transform.position, m_TargetPos, Time.deltaTime * 5);
            transform.position = Vector3.Lerp(transform.position, new Vector3(tiltPos, transform.position.y, transform.position.z), Time.deltaTime * 1.8f);
        }
    }
}
