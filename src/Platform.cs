/*
 * A level platform with four concentric landing radii scaled from their authored values, plus
 * coins placed at a socket. Initialize spawns or resets the center coin and makes sure a hidden
 * moving crystal exists, resetting it by chance. Each frame, once it is behind the player and out
 * of view, it asks LevelManager to move it to the end of the queue.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Platform: MonoBehaviour
{
    [SerializeField]
    private Transform m_MovingCrystalPrefab;
    [SerializeField]
    private Transform m_CenterCoinPrefab;

    /// <summary>
    /// Distances from the center on the XZ plane; Player tests them inner, small, medium, outer and
    /// scores the first one the landing distance is below.
    /// </summary>
    public float m_OuterRadius;
    public float m_MediumRadius;
    public float m_SmallRadius;
    public float m_InnerRadius;
    public GameObject m_SpawnSocket;
    public Transform m_CenterCoinSocket;
    [HideInInspector]
    public float m_SizeMultiplier;
    [HideInInspector]
    public bool m_Deactivatable = false;

    private Transform m_CenterCoin;
    public Transform m_MovingCoin;

    private float m_InitialOuterRadius;
    private float m_InitialMediumRadius;
    private float m_InitialSmallRadius;
    private float m_InitialInnerRadius;
    public void Initialize()
    {
        // Setup center coin
        if(!m_CenterCoin)
        {
            // The first call creates the coin from the pool; later calls reposition and reset the
            // same instance.
            m_CenterCoin = Pooly.Spawn(m_CenterCoinPrefab, m_CenterCoinSocket.position, m_CenterCoinSocket.rotation);
        }
        else
        {
            m_CenterCoin.transform.position = m_CenterCoinSocket.position;
            m_CenterCoin.transform.rotation = m_CenterCoinSocket.rotation;
            m_CenterCoin.GetComponent<Coin>().Reset();
        }

        // Spawn a moving coin which is inactive - background
        if (!m_MovingCoin)
        {
            // The crystal is created inactive, and only the roll below calls Reset on it.
            SpawnMovingCrystal();
        }
        // Activate this moving coin by a certain probability
        if (Random.Range(0, 100) < LevelManager.Instance.m_MovingCoinProbability)
        {
            // The roll is 0 to 99, so a probability of 30 passes 30 times in 100; 0 never passes
            // and 100 always does.
            m_MovingCoin.GetComponent<Coin>().Reset();
        }



    }

    public void DisableCoin()
    {
        // Despawn the center crystal
        if(m_CenterCoin)
            Pooly.Despawn(m_CenterCoin);

        // Hide the moving crystal
        if (m_MovingCoin)
            m_MovingCoin.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scales from the Awake values, not the current ones, so repeated calls don't compound;
    /// multiplier 1.5 turns an outer radius of 2 into 3.
    /// </summary>
    public void UpdateRadius()
    {
        m_OuterRadius = m_InitialOuterRadius * m_SizeMultiplier;
        m_MediumRadius = m_InitialMediumRadius * m_SizeMultiplier;
        m_SmallRadius = m_InitialSmallRadius * m_SizeMultiplier;
        m_InnerRadius = m_InitialInnerRadius * m_SizeMultiplier;
    }

    private void SetColliderActive(bool value)
    {
        GetComponent<Collider>().enabled = value;
    }
    void Awake()
    {
        m_InitialOuterRadius = m_OuterRadius;
        m_InitialMediumRadius = m_MediumRadius;
        m_InitialSmallRadius = m_SmallRadius;
        m_InitialInnerRadius = m_InnerRadius;

    }

    void Update()
    {
        // Platform is below the camera, put to end of queue
        if (!Player.Instance.m_WasFailed && !GetComponent<Renderer>().isVisible && transform.position.z < Player.Instance.m_ArrowGo.transform.position.z)
        {
            // Skipped while the player's last jump failed.
            LevelManager.Instance.SetPlatformAsLast(gameObject);
        }

        // Disabled colliders are ignored by Physics.Raycast, so Player's rays never pick the
        // platform it currently belongs to.
        SetColliderActive(Player.Instance.m_CurrentPlatform != this);
    }

    void OnDrawGizmos()
    {
        var bounds = GetComponent<MeshRenderer>().bounds;
        var min = bounds.min + new Vector3(bounds.extents.x, 0, bounds.extents.z);
        var max = bounds.max - new Vector3(bounds.extents.x, 0, bounds.extents.z);
        DebugExtension.DrawCylinder(min, max, m_OuterRadius);
        DebugExtension.DrawCylinder(min, max, Color.cyan, m_MediumRadius);
        DebugExtension.DrawCylinder(min, max, Color.blue, m_SmallRadius);
        DebugExtension.DrawCylinder(min, max, Color.red, m_InnerRadius);
    }

    private void SpawnMovingCrystal()
    {

        // The integer overload excludes the upper bound, so this is 0 or 1.
        int randomInt = Random.Range(0, 2);  // Random value between 0 and 1

        float offset = 0.0f;
        if (randomInt == 1)
        {
            offset = m_MediumRadius - m_InnerRadius / 2.0f;
        }
        else
        {
            // Division binds first: with Outer 3 and Inner 0.5 the offset is 3 - 0.25 - 0.2 =
            // 2.55; the medium case with Medium 2 gives 1.75.
            offset = m_OuterRadius - m_InnerRadius / 2.0f - (m_OuterRadius / 15.0f);
        }

        var spawnPos = new Vector3(m_CenterCoinSocket.position.x + offset, m_CenterCoinSocket.position.y, m_CenterCoinSocket.position.z);
        // Parented to the socket so it follows the platform; the offset runs along world x only.
        m_MovingCoin = Pooly.Spawn(m_MovingCrystalPrefab, spawnPos, Quaternion.identity, m_CenterCoinSocket);
        m_MovingCoin.gameObject.SetActive(false);
    }

    internal void OnCoinHit()
    {
        m_CenterCoin.GetComponent<Coin>().OnHit();
    }
}
