using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5F;

	private float accum = 0;	// FPS accumulated over the interval
	private int frames = 0; 	// Frames drawn over the interval
	private float timeleft; 	// Left time for current interval
	private string fpsText = " ";

	void Start()
	{
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// This sums the rate of each frame scaled by timeScale. Frames of 0.02 s and 0.01 s give
		// (50+100)/2 = 75. A timeScale of 0 shows 0 FPS.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			float fps = accum / frames;
			fpsText = fps.ToString() + " FPS";

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}

	void OnGUI()
	{
		GUI.TextField( new Rect( 0.0f, Screen.height - 20, 100.0f, 20.0f ), fpsText );
	}
}
