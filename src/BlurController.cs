/*
 * Drives a FilterTest and SimpleBlit pair, in edit mode too: each frame it copies m_Spacing into
 * the filter's _iteration, and enabling or disabling this component enables or disables both.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlurController : MonoBehaviour
{
#pragma warning disable 0649
    [SerializeField] private Material m_BlurMaterial;
#pragma warning restore 0649


    [SerializeField] float m_Spacing;

    [SerializeField] SimpleBlit m_Blit;
    [SerializeField] FilterTest m_FilterTest;

    void Update()
    {
        m_FilterTest._iteration = m_Spacing;

    }

    void OnEnable()
    {
        m_FilterTest.enabled = true;
        m_Blit.enabled = true;
    }

    void OnDisable()
    {
        m_FilterTest.enabled = false;
        m_Blit.enabled = false;
    }
}
