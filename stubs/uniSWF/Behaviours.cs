// Stands in for the uniSWF components MovieClipBehaviour and MovieClipOverlayCameraBehaviour, which play movies each engine frame.
using UnityEngine;
using pumpkin.display;

public class MovieClipBehaviour : MonoBehaviour
{
	public MovieClip movieClip { get; private set; }

	public void loadMovieClip(string symbolPath) { movieClip = new MovieClip(symbolPath); }

	void Update()
	{
		if (movieClip != null) movieClip.Advance();
	}
}

public class MovieClipOverlayCameraBehaviour : MonoBehaviour
{
	public static MovieClipOverlayCameraBehaviour instance { get; private set; }
	public pumpkin.display.Stage stage { get; } = new pumpkin.display.Stage();

	void Awake() { instance = this; }

	void Update() { stage.Advance(); }
}
