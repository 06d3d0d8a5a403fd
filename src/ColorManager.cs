/*
 * Blends the sky gradient, emissive material and fog colours from one colour scheme to the next as
 * the game score rises. Each frame the score is placed between the target scores of the current
 * and next schemes, and progress eases toward that value. When progress reaches 1, the pair steps
 * forward by one scheme. Reset restarts from the first two schemes, so the list needs at least two
 * entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ColorManager : MonoBehaviour
{
    public static ColorManager Instance;   

    [Header("Dependencies")]
    [SerializeField] private Material m_SkyMaterial;
    [SerializeField] private Material m_EmissiveMaterial;
    [SerializeField] private Material m_VerticalFogMaterial;

    [SerializeField] private List<ColorScheme> m_ColorSchemes = new List<ColorScheme>();

    private ColorScheme m_CurrentColorScheme;
    private ColorScheme m_NextColorScheme;

    private float colorScore;
    private float scoreModifier;
    private float progress;

    public void Reset()
    {
        progress = 0;

        m_CurrentColorScheme = m_ColorSchemes[0];
        m_NextColorScheme = m_ColorSchemes[1];
    }

    private void Awake()
    {
        Instance = this;
        Reset();
    }

    void Update()
    {
        colorScore = GameManager.Instance.m_Score - scoreModifier;

        // The factor of deltaTime * 2 closes about 3% of the gap per frame at 60 fps, which
        // smooths jumps in score.
        progress = Mathf.Lerp(progress, colorScore.Remap(m_CurrentColorScheme.m_TargetScore, m_NextColorScheme.m_TargetScore, 0f, 1f), Time.deltaTime * 2f);

        Color topGradientColor = Color.Lerp(m_CurrentColorScheme.m_TopGradientColor, m_NextColorScheme.m_TopGradientColor, progress);
        Color bottomGradientColor = Color.Lerp(m_CurrentColorScheme.m_BottomGradientColor, m_NextColorScheme.m_BottomGradientColor, progress);
        Color emissiveColor = Color.Lerp(m_CurrentColorScheme.m_EmissiveColor, m_NextColorScheme.m_EmissiveColor, progress);

        m_SkyMaterial.SetColor("_Color2", topGradientColor);
        m_SkyMaterial.SetColor("_Color1", bottomGradientColor);

        HSBColor hSBColorEmissive = HSBColor.FromColor(emissiveColor);
        // Brightness is forced to full while hue and saturation are kept.
        hSBColorEmissive.b = 1;
        emissiveColor = HSBColor.ToColor(hSBColorEmissive);
        m_EmissiveMaterial.SetColor("_Color", emissiveColor);

        RenderSettings.fogColor = topGradientColor;
        m_VerticalFogMaterial.SetColor("_HeightFogColor", emissiveColor);

        if(progress >= 1)
        {
            m_CurrentColorScheme = m_NextColorScheme;
            // At the last scheme, next is left unchanged, so current and next become the same
            // scheme and the colours stop changing.
            if(m_ColorSchemes.IndexOf(m_NextColorScheme) != m_ColorSchemes.Count - 1) m_NextColorScheme = m_ColorSchemes[m_ColorSchemes.IndexOf(m_NextColorScheme) + 1];
            progress = 0;
        }
    }
}
