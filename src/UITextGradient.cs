/*
 * Tints UI text vertices with a two-color gradient at a chosen angle by multiplying each vertex's
 * existing color.
 */
using UnityEngine;
 using UnityEngine.UI;
 
 [AddComponentMenu("UI/Effects/Text Gradient")]
 public class UITextGradient : BaseMeshEffect
 {
   [Range(-180, 180f)] public float m_angle = 0f;
 
   public Color m_color1 = Color.white;
   public Color m_color2 = Color.white;
 
   public override void ModifyMesh(VertexHelper vh)
   {
     if (enabled)
     {
       Rect rect = graphic.rectTransform.rect;
       Vector2 dir = UIGradientUtils.RotationDir(m_angle);
       var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0f, 0f, 1f, 1f), dir);
 
       UIVertex vertex = new UIVertex();
       for (int i = 0; i < vh.currentVertCount; i++)
       {
         vh.PopulateUIVertex(ref vertex, i);
         // The corner index cycles every four vertices, so each glyph quad gets the same gradient.
         // A vertex whose transformed y is 0 gets m_color2, and one at 1 gets m_color1.
         var position = UIGradientUtils.VerticePositions[i % 4];
         var localPosition = localPositionMatrix * position;
         vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);
 
         vh.SetUIVertex(vertex, i);
       }
     }
   }
 
 }
