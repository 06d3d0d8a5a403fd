// Stand-in for the Kino Bloom image effect on the camera: a component to switch on and off.
namespace Kino
{
    public class Bloom : UnityEngine.MonoBehaviour { }
}
