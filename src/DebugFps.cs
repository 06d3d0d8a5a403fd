/*
 * Logs FPS and screen resolution every frame, recomputing fps about four times a second from
 * frames counted over the elapsed window.
 */
using UnityEngine;
 
public class DebugFps : MonoBehaviour 
{
	float frameCount = 0;
	float dt = 0.0f;
	float fps = 0.0f;
	float updateRate = 4.0f;  // 4 updates per sec.
	void Update()
	{
		frameCount++;
		dt += Time.deltaTime;
		if (dt > 1.0f/updateRate)
		{
			fps = frameCount / dt ;
 
			frameCount = 0;
			dt -= 1.0f/updateRate;
		}
        Debug.Log("FPS: " + fps.ToString("F0") + " at " + Screen.currentResolution.height + ":" + Screen.currentResolution.width);
	}
}
