// Stand-in for the FilterTest blur image effect on the camera: its settings only, no rendering.
using UnityEngine;

public class FilterTest : MonoBehaviour
{
    public float _iteration;
}
