using UnityEngine;

[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour
{
#pragma warning disable 0649
    [SerializeField] private Texture2D _baseTexture;
#pragma warning restore 0649

    //method which is automatically called by unity after the camera is done rendering
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        //draws the pixels from the source texture to the destination texture
        Graphics.Blit(source, destination);
    }
}
