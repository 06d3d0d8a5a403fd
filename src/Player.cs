/*
 * Moves the player around and between platforms. While ROTATING it orbits its current platform and
 * a tap calls Fly, which raycasts ahead to choose the next platform or marks the jump failed.
 * While FLYING it travels in a straight line and, once inside the target's outer radius and moving
 * away from its center, scores the ring it is in and goes back to ROTATING. The logical transform
 * moves each frame and m_ArrowGo, the visible character, follows it by interpolation. A failed
 * jump turns into death after m_DeathTime, or at once when the character leaves view, and death
 * ends the game through GameManager.
 */
using System.Collections;
using Ez.Pooly;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player Instance;

    public enum State
    {
        ROTATING,
        FLYING,
    }

    /// <summary>
    /// Set when Fly finds no usable platform, and cleared again by DeathEffect.
    /// </summary>
    public bool m_IsFailed { get; private set; }
    /// <summary>
    /// Fly's result, which survives DeathEffect; Platform reads it to pause recycling.
    /// </summary>
    public bool m_WasFailed { get; private set; }
    public bool m_IsDead { get; private set; }

    /// <summary>
    /// Fly sets this to the platform being jumped to, so during flight it is the target, not the
    /// one left behind.
    /// </summary>
    public Platform m_CurrentPlatform { get; private set; }
    public Vector3 m_StoredCamPos { get; private set; }

    [HideInInspector]
    public State m_CurrentState;

    [Header("Dependencies")]
    public GameObject m_ArrowGo;
    public GameObject m_FireEffect;
    public AudioSource m_StreakStartAudio;
    public AudioSource m_StreakFlyAudio;
    [SerializeField]
    private Transform m_LandParticle;
    [SerializeField]
    private float m_DeathTime;
    [HideInInspector]
    public bool m_IsTutorialMode;

    private Quaternion m_InitialRot;
    public Vector3 m_InitialPos;
    private Vector3 m_PosLastFrame;
    private Vector3 m_FlyDirection;
    private float m_TimeSinceFail;
    /// <summary>
    /// Distance to the target on the previous in-range frame; Fly resets it to MaxValue.
    /// </summary>
    private float m_LastDistance = float.MaxValue;
    private bool m_DidStart;
    private bool m_DidTouchCenter;
    /// <summary>
    /// Sign of the orbit axis, -1 or 1, chosen on landing.
    /// </summary>
    private float m_RotationDirection = -1;
    /// <summary>
    /// Scales orbit speed, the outward nudge and the LookAtDirection turn rate; eased each frame
    /// toward m_TargetTorque.
    /// </summary>
    private float m_TorqueMultiplier = 1.0f;
    private float m_TargetTorque = 1.0f;
    /// <summary>
    /// One more than the count of consecutive center hits; DisableStreakFX puts it back to 1.
    /// </summary>
    private int m_ComboMultiplier = 1;
    private bool m_IsStreak;


    /// <summary>
    /// The old reference is kept until the end so its pose can be copied and the aim assist and
    /// fire effect moved onto the new character first.
    /// </summary>
    public void ChangeCharacter(GameObject go)
    {
        var oldCharacter = m_ArrowGo;
        m_ArrowGo = Instantiate(go, oldCharacter.transform.position, oldCharacter.transform.rotation);

        if(m_ArrowGo.GetComponent<Animator>())
            m_ArrowGo.GetComponent<Animator>().enabled = true;

        AimAssist.Instance.SetAssistObjectParent(m_ArrowGo);

        // Parent fire effect
        m_FireEffect.transform.parent = m_ArrowGo.transform;
        m_FireEffect.transform.localPosition = Vector3.zero;

        Destroy(oldCharacter);
    }

    /// <summary>
    /// Resets run state and returns both transforms to the Awake pose; clearing the trail keeps it
    /// from stretching back to the old position.
    /// </summary>
    public void Initialize()
    {
        DisableStreakFX();

        m_ComboMultiplier = 1;
        AimAssist.Instance.m_HasGameJustStarted = true;
        AimAssist.Instance.m_TapCounter = 0;
        AimAssist.Instance.SetAssistObjectParent(m_ArrowGo);
        m_TimeSinceFail = 0.0f;
        m_IsDead = false;
        m_DidStart = false;
        m_IsFailed = false;
        m_CurrentPlatform = LevelManager.Instance.GetPlatformById(0).GetComponent<Platform>();
        transform.position = m_InitialPos;
        transform.rotation = m_InitialRot;

        m_ArrowGo.transform.position = m_InitialPos;
        m_ArrowGo.transform.rotation = m_InitialRot;
        m_ArrowGo.GetComponentInChildren<TrailRenderer>().Clear();
        CameraFollow.Instance.Initialize();
        m_CurrentState = State.ROTATING;
    }

    /// <summary>
    /// Unlike Initialize, keeps the current platform and respawns at its spawn socket with identity
    /// rotation, reactivating the character.
    /// </summary>
    internal void Revive()
    {
        DisableStreakFX();

        m_ComboMultiplier = 1;

        m_ArrowGo.SetActive(true);

        transform.position = m_CurrentPlatform.m_SpawnSocket.transform.position;
        transform.rotation = Quaternion.identity;

        m_ArrowGo.transform.position = transform.position;
        m_ArrowGo.transform.rotation = transform.rotation;

        m_CurrentState = State.ROTATING;
        CameraFollow.Instance.ReviveCamera();
        m_ArrowGo.transform.GetChild(0).GetComponent<TrailRenderer>().Clear();
        m_TimeSinceFail = 0.0f;
        m_IsDead = false;
        m_DidStart = false;
        m_IsFailed = false;
    }

    public bool IsTargetingPlatform()
    {
        // Starts 5 units below the character and points along its -forward, the direction it
        // travels in flight.
        var rayStartPos = m_ArrowGo.transform.position - new Vector3(0, 5.0f, 0);
        RaycastHit hitInfo;
        bool isHit = Physics.Raycast(rayStartPos, -m_ArrowGo.transform.forward * 1000.0f, out hitInfo);

        if (isHit && hitInfo.collider.gameObject.GetComponent<Platform>())
        {
            var platformPos = hitInfo.collider.transform.position;
            // Counts only a platform ahead in +z within 4.5 units of the player; one 5 units away
            // is rejected.
            if (platformPos.z > transform.position.z && Vector3.Distance(transform.position, hitInfo.collider.transform.position) < 4.5f)
            {
                Debug.DrawLine(rayStartPos, hitInfo.point);
                return true;
            }
        }

        return false;
    }

    public bool IsTargetingCenterCoin()
    {
        var rayStartPos = m_ArrowGo.transform.position;
        RaycastHit hitInfo;
        bool isHit = Physics.Raycast(rayStartPos, -m_ArrowGo.transform.forward, out hitInfo);

        if (isHit && hitInfo.collider.gameObject.GetComponent<Coin>())
        {
            var coinPos = hitInfo.collider.transform.position;
            // Same test as IsTargetingPlatform for a center coin, with no downward offset and a
            // 4.0 range.
            if (coinPos.z > transform.position.z && Vector3.Distance(transform.position, hitInfo.collider.transform.position) < 4.0f && hitInfo.collider.GetComponent<Coin>().m_IsCenterCoin)
            {
                return true;
            }
        }

        return false;
    }

    void Awake()
    {
        Instance = this;
        // Saved as the reset pose that Initialize restores.
        m_InitialPos = transform.position;
        m_InitialRot = transform.rotation;
    }

    void Start()
    {
        // Read in Start, after every scene object's Awake has run.
        m_StoredCamPos = CameraFollow.Instance.gameObject.transform.position;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
            EnableStreakFX();


        if (m_IsDead)
        {
            // Once dead, the player keeps drifting along the last flight direction;
            // InverseTransformDirection turns the world direction into the local space Translate
            // uses by default.
            transform.Translate(transform.InverseTransformDirection(-m_FlyDirection) * GameManager.Instance.m_PlayerFlySpeed * Time.deltaTime);
        }

        if (m_IsFailed)
        {
            SoundManager.Instance.FadeInBgMusic();
            m_TimeSinceFail += Time.deltaTime;

            // Failure becomes death after m_DeathTime seconds of scaled time; with 1.5 it is 1.5
            // seconds.
            if (m_TimeSinceFail >= m_DeathTime)
            {
                m_IsDead = true;
            }
        }

        if (m_DidStart)
        {
            // After the first jump, leaving the camera's view counts as death even without a
            // failed jump.
            if (!m_ArrowGo.GetComponent<Renderer>().isVisible)
            {
                m_IsDead = true;
            }
        }

        // Switch between 2 states
        if (m_IsDead)
        {
            DeathEffect();
        }
        else if(m_CurrentPlatform && !m_IsDead)
        {
            var pos = new Vector3(transform.position.x, 0, transform.position.z);
            var platformPos = new Vector3(m_CurrentPlatform.transform.position.x, 0, m_CurrentPlatform.transform.position.z);
            // Flattened to XZ so height differences don't affect the ring tests.
            var dist = Vector3.Distance(pos, platformPos);

            if (m_CurrentState == State.ROTATING)
            {
                // If rotating, push player out if too close
                if (dist < m_CurrentPlatform.m_InnerRadius)
                {
                    // Pushes outward at 0.1 units per second times the torque factor, so right
                    // after a center hit, with torque 0, there is no push until torque recovers.
                    transform.Translate(transform.InverseTransformDirection(pos - platformPos).normalized * Time.deltaTime * 0.1f * m_TorqueMultiplier);
                }

                // If rotating
                m_TorqueMultiplier = Mathf.Lerp(m_TorqueMultiplier, m_TargetTorque, Time.deltaTime * 2.0f);
                // Orbit speed in degrees per second is m_PlayerTorque times the multiplier; the
                // axis sign sets the direction.
                transform.RotateAround(m_CurrentPlatform.transform.position, m_RotationDirection * Vector3.up, GameManager.Instance.m_PlayerTorque * m_TorqueMultiplier * Time.deltaTime);

                if(Input.GetButtonDown("Fire1") || Input.GetKeyDown(KeyCode.Space))
                {
                    // Taps are ignored in tutorial mode, where Tutorial calls Fly itself.
                    if(!m_IsTutorialMode && GameManager.Instance.m_InputEnabled)
                    {
                        Fly();
                    }
                }
            }
            else if (m_CurrentState == State.FLYING)
            {
                // If flying
                transform.Translate(transform.InverseTransformDirection(-m_FlyDirection) * GameManager.Instance.m_PlayerFlySpeed * Time.deltaTime);

                if (!m_IsFailed)
                {
                    // Perform check if close to next platform
                    // Check if inside bounds of platform
                    if (dist < m_CurrentPlatform.m_OuterRadius)
                    {
                        // Landing is the first in-range frame where distance grows, just past the
                        // closest approach; with distances 1.2, 0.4, 0.6 it lands at 0.6 and
                        // scores by 0.6.
                        if (dist > m_LastDistance)  // Determine where to rotate next
                        {
                            if (transform.position.x > m_CurrentPlatform.transform.position.x)
                            {
                                // The side of the platform's x the player lands on picks the orbit
                                // direction.
                                m_RotationDirection = -1;
                            }
                            else
                            {
                                m_RotationDirection = 1;
                            }
                            // Inner
                            if (dist < m_CurrentPlatform.m_InnerRadius)
                            {
                                // A center hit stops the orbit; the coroutine sets the target back
                                // to 1 on a later frame, and the Lerp then eases speed up at rate
                                // 2 per second.
                                m_TorqueMultiplier = 0.0f;
                                m_TargetTorque = 0.0f;
                                StartCoroutine(ResetTorqueMultiplier(0.0f));
                                m_DidTouchCenter = true;
                                // Consecutive center hits score 10, 20, 30 and so on.
                                GameManager.Instance.AddScore("PERFECT +", (m_ComboMultiplier * 10));
                                GameManager.Instance.AddCrystal(1);
                                m_CurrentPlatform.OnCoinHit();

                                // The streak starts on the second consecutive center hit, while
                                // the multiplier is still 2 before the increment.
                                if (m_ComboMultiplier == 2)
                                {
                                    EnableStreakFX();
                                }


                                m_ComboMultiplier++;
                            }
                            // Small
                            else if (dist < m_CurrentPlatform.m_SmallRadius)
                            {
                                if(!m_DidTouchCenter)
                                {
                                    // Any landing outside the inner radius ends the streak, and
                                    // DisableStreakFX also resets the combo to 1.
                                    DisableStreakFX();

                                    GameManager.Instance.AddScore("GREAT +", 5);
                                }
                            }
                            // Medium
                            else if (dist < m_CurrentPlatform.m_MediumRadius)
                            {


                                if(!m_DidTouchCenter)
                                {
                                    DisableStreakFX();


                                    GameManager.Instance.AddScore("GOOD +", 3);
                                }

                            }
                            // Outer
                            else if (dist < m_CurrentPlatform.m_OuterRadius)
                            {

                                if(!m_DidTouchCenter)
                                {
                                    DisableStreakFX();

                                    GameManager.Instance.AddScore("OKAY +", 1);
                                }
                            }

                            // Returning to ROTATING means the landing block can't run again until
                            // the next Fly.
                            SpawnLandParticle();
                            m_CurrentState = State.ROTATING;
                            m_StoredCamPos = CameraFollow.Instance.gameObject.transform.position;
                        }
                        m_LastDistance = dist;
                    }

                }
                else
                {
                    m_IsFailed = true;
                }
            }
        }
        // These run in every state, including death.
        LookAtDirection();
        SmoothRotateView();
        UpdateFireFXColor();
    }

    private void UpdateFireFXColor()
    {
        Color col;
        // Characters with a "SubMesh" child take the fire color from it; others use their own
        // renderer.
        if(m_ArrowGo.transform.Find("SubMesh"))
            col = m_ArrowGo.transform.Find("SubMesh").GetComponent<Renderer>().material.GetColor("_Color");
        else
            col = m_ArrowGo.GetComponent<Renderer>().material.GetColor("_Color");

        // Only the hue is kept; alpha is fixed at 0.08 so the fire stays faint.
        col.a = 0.08f;

        m_FireEffect.GetComponent<ParticleSystem>().startColor = col;

    }

    private void EnableStreakFX()
    {
        Announcer.Instance.Announce("STREAK");
        m_FireEffect.GetComponent<ParticleSystem>().enableEmission = true;
        m_StreakStartAudio.Play();
        // While set, Fly plays the streak fly sound instead of spawning "JumpAudio".
        m_IsStreak = true;
    }

    private void DisableStreakFX()
    {
        m_ComboMultiplier = 1;

        m_FireEffect.GetComponent<ParticleSystem>().enableEmission = false;
        m_IsStreak = false;
    }
    private void SmoothRotateView()
    {
        // A rate of 20 times deltaTime closes about a third of the gap per frame at 60 FPS.
        m_ArrowGo.transform.rotation = Quaternion.Lerp(m_ArrowGo.transform.rotation, transform.rotation, 20 * Time.deltaTime);
        m_ArrowGo.transform.position = Vector3.Lerp(m_ArrowGo.transform.position, transform.position, 20 * Time.deltaTime);
    }

    private void LookAtDirection()
    {
        // Points from the current position back to last frame's, opposite the motion, which
        // matches the character moving along -forward.
        var direction = (m_PosLastFrame - transform.position).normalized;
        // Zero when the player didn't move, and LookRotation needs a non-zero vector.
        if (direction != Vector3.zero)
        {
            // Scaled by the torque factor, so turning stops while torque is 0 after a center hit.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), (Time.deltaTime * 10) * m_TorqueMultiplier);
        }

        m_PosLastFrame = transform.position;
    }

    public void Fly()
    {
        AimAssist.Instance.m_TapCounter ++;

        // Full orbit speed is restored ahead of the next landing.
        m_TorqueMultiplier = 1.0f;
        m_TargetTorque = 1.0f;

        m_DidStart = true;
        m_DidTouchCenter = false;
        if(m_IsStreak)
        {
            m_StreakFlyAudio.Play();
        }
        else
        {
            Pooly.Spawn("JumpAudio", transform.position, transform.rotation);
        }

        // Locked at tap time; motion runs along its negative.
        m_FlyDirection = m_ArrowGo.transform.forward;

        // Same ray as IsTargetingPlatform, but accepts any platform within 10 units without the +z
        // check.
        var rayStartPos = m_ArrowGo.transform.position - new Vector3(0, 5.0f, 0);
        RaycastHit hitInfo;
        bool isHit = Physics.Raycast(rayStartPos, -m_FlyDirection * 1000.0f, out hitInfo);
        if(isHit)
        {
            if (hitInfo.collider.gameObject.GetComponent<Platform>() && Vector3.Distance(hitInfo.collider.transform.position, transform.position) < 10.0f)
            {
                // The target becomes current before the flight, so the landing checks measure
                // against it and Platform turns off its collider.
                m_CurrentPlatform = hitInfo.collider.gameObject.GetComponent<Platform>();
            }
            else
            {
                m_IsFailed = true;
                Debug.Log("Hit something else. That shouldn't happen.");
            }
        }
        else
        {
            m_IsFailed = true;
        }


        m_WasFailed = m_IsFailed;
        m_CurrentState = State.FLYING;
        // Reset so the first in-range frame can never count as moving away.
        m_LastDistance = float.MaxValue;
    }

    private void SpawnLandParticle()
    {
        // Placed at the player's XZ with a fixed height.
        Pooly.Spawn(m_LandParticle, new Vector3(transform.position.x, 0.076f, transform.position.z), Quaternion.identity);
    }

    private void DeathEffect()
    {
        // Clearing m_DidStart makes EndGame run once per death and stops the off-screen check.
        if(m_DidStart)
        {
            GameManager.Instance.EndGame();


            m_IsFailed = false;
            m_DidStart = false;
        }

    }

    /// <summary>
    /// A delay of 0 still waits until a later frame before the target torque returns to 1.
    /// </summary>
    IEnumerator ResetTorqueMultiplier(float delay)
    {
        yield return new WaitForSeconds(delay);
        m_TargetTorque = 1.0f;
    }
}
