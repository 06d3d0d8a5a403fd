/*
 * A serializable set of gradient and emissive colors paired with a target score.
 */
using UnityEngine;

[System.Serializable]
public class ColorScheme
{
    public Color m_TopGradientColor;
    public Color m_BottomGradientColor;
    public Color m_EmissiveColor;
    public float m_TargetScore;
}
