/*
 * Orbits around the parent's position about the up axis, at a random speed and direction picked
 * once.
 */
using UnityEngine;

public class CoinRotator : MonoBehaviour
{
    [SerializeField] private float m_MinSpeed, m_MaxSpeed;

    private float m_Direction, m_Speed;

    private void Start()
    {
        m_Speed = Random.Range(m_MinSpeed, m_MaxSpeed);
        // The int Range returns -1 or 0, and Sign(0) is 1, so the direction is -1 or 1.
        m_Direction = Mathf.Sign(Random.Range(-1, 1)) * 1;
    }

    private void Update()
    {
        transform.RotateAround(transform.parent.position, m_Direction * Vector3.up, m_Speed * Time.deltaTime);
    }
}
