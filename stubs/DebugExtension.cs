// Stand-in for the DebugExtension asset: editor gizmos, which draw nothing here.
using UnityEngine;

public static class DebugExtension
{
    public static void DrawCylinder(Vector3 start, Vector3 end, float radius) { }
    public static void DrawCylinder(Vector3 start, Vector3 end, Color color, float radius) { }
}
