/*
 * Keeps a fixed pool of platforms laid out along the z axis with a random sideways offset, size
 * and gap, and recycles a platform by moving it to the end of the line. GeneratePool creates the
 * objects once. Initialize lays them all out from the origin, and SetPlatformAsLast places one
 * platform after the current last one. m_TotalDistance is the z reached so far and is shared by
 * every placement, so platforms must be placed in list order. Coins between platforms come from
 * the Ez.Pooly pool and are despawned on each Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    [SerializeField] private GameObject m_PlatformPrefab;
    [SerializeField] private Transform m_BetweenCoinPrefab;
    [SerializeField] private int m_PlatformCount;
    [SerializeField] private float m_OffsetRange;
    [SerializeField] private Vector2 m_SizeMultiplierRange;
    public Vector2 m_PlatformDistanceRange;

    public float m_MovingCoinProbability;
    public float m_BetweenCoinProbability;

    private float m_TotalDistance;

    private List<GameObject> m_Platforms = new List<GameObject>();

    public GameObject GetPlatformById(int id)
    {
        // Only the upper bound is checked, so a negative id throws.
        if (id < m_Platforms.Count) return m_Platforms[id];
        else return null;
    }

    public int GetPlatformIndex(GameObject platformGo)
    {
        return m_Platforms.IndexOf(platformGo);
    }

    public void SetPlatformAsLast(GameObject platformGo)
    {
        // Removing and then re-adding the platform puts it at the end, so SetDistance's index - 1
        // finds the previous last platform.
        m_Platforms.Remove(platformGo);
        m_Platforms.Add(platformGo);

        SetOffset(platformGo);
        SetSize(platformGo);
        SetDistance(platformGo);

        platformGo.GetComponent<Platform>().Initialize();
    }

    public void Initialize(bool firstStartup)
    {
        // The pool is built only on the first startup; later calls reuse the same objects and
        // place them again.
        if(firstStartup) GeneratePool();
        System.GC.Collect();

        Ez.Pooly.Pooly.DespawnAllClonesOfPrefab(m_BetweenCoinPrefab);

        ArrangePlatformsInWorldSpace();
    }

    private void Awake()
    {
        Instance = this;
    }

    void GeneratePool()
    {
        for (int i = 0; i < m_PlatformCount; i++)
        {
            GameObject newPlatform = Instantiate(m_PlatformPrefab, Vector3.zero, Quaternion.identity);
            newPlatform.SetActive(false);
            m_Platforms.Add(newPlatform);
        }
    }

    void ArrangePlatformsInWorldSpace()
    {
        m_TotalDistance = 0;

        for (int i = 0; i < m_Platforms.Count; i++)
        {
            m_Platforms[i].SetActive(true);
            // The first platform sits at the origin with no coin. Every other platform is placed
            // relative to the one before it.
            if (i != 0)
            {
                SetOffset(m_Platforms[i]);
                SetSize(m_Platforms[i]);
                SetDistance(m_Platforms[i]);

                m_Platforms[i].GetComponent<Platform>().Initialize();
            }
            else
            {
                m_Platforms[i].transform.position = Vector3.zero;
                m_Platforms[i].GetComponent<Platform>().DisableCoin();
            }
        }
    }

    void SetOffset(GameObject platformGo)
    {
        // x is drawn from the range -m_OffsetRange to m_OffsetRange, while y and z are kept.
        platformGo.transform.position = new Vector3(Random.Range(-m_OffsetRange, m_OffsetRange), platformGo.transform.position.y, platformGo.transform.position.z);
    }

    void SetSize(GameObject platformGo)
    {
        Platform platform = platformGo.GetComponent<Platform>();

        float multiplier = Random.Range(m_SizeMultiplierRange.x, m_SizeMultiplierRange.y);

        // The moving coin is unparented while the platform is rescaled so the new scale does not
        // carry over to it, then it is reattached to the centre socket.
        if(platform.m_MovingCoin) platform.m_MovingCoin.parent = null;
        // The base size is 0.6 on x and z; for example, a multiplier of 1.5 gives 0.9. This runs
        // before SetDistance, which reads m_OuterRadius.
        platformGo.transform.localScale = new Vector3(0.6f * multiplier, platformGo.transform.localScale.y, 0.6f * multiplier);
        platform.m_SizeMultiplier = multiplier;
        platform.UpdateRadius();
        if (platform.m_MovingCoin) platform.m_MovingCoin.parent = platform.m_CenterCoinSocket;
    }

    void SetDistance(GameObject platformGo)
    {
        Platform platform = platformGo.GetComponent<Platform>();

        float SecurityDistance = Random.Range(m_PlatformDistanceRange.x, m_PlatformDistanceRange.y);
        float previousOuterRadius = 0;

        int platformIndex = m_Platforms.IndexOf(platformGo);
        // Index 0 would read index -1 and throw, so this is only called for platforms after the
        // first.
        if (m_Platforms[platformIndex - 1] != null) previousOuterRadius = m_Platforms[platformIndex - 1].GetComponent<Platform>().m_OuterRadius;

        // Example: total 10, gap 2, own radius 1.5 and previous radius 1 give z = 14.5, and the
        // total becomes 14.5.
        platformGo.transform.position = new Vector3(platformGo.transform.position.x, 0, m_TotalDistance + SecurityDistance + platform.m_OuterRadius + previousOuterRadius);
        m_TotalDistance += SecurityDistance + platform.m_OuterRadius + previousOuterRadius;

        // The integer roll is 0 to 99, so a probability of 30 gives about a 30% chance.
        if(Random.Range(0, 100) < Instance.m_BetweenCoinProbability)
        {
            // The coin goes halfway between this platform and the previous one, then its y is set
            // to the centre coin socket's height.
            Transform spawnedCoin = Ez.Pooly.Pooly.Spawn(m_BetweenCoinPrefab, 
                Vector3.Lerp(m_Platforms[platformIndex].transform.position, m_Platforms[platformIndex - 1].transform.position, 0.5f),
                m_Platforms[platformIndex].GetComponent<Platform>().m_CenterCoinSocket.transform.rotation);
            spawnedCoin.transform.position = new Vector3(spawnedCoin.transform.position.x, m_Platforms[platformIndex].GetComponent<Platform>().m_CenterCoinSocket.transform.position.y, spawnedCoin.transform.position.z);
        }
    }
}
