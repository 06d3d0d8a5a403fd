/*
 * Destroys its GameObject m_DestroyTime seconds after Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    [SerializeField] private float m_DestroyTime;

    private void Start()
    {
        Destroy(gameObject, m_DestroyTime);
    }
}
