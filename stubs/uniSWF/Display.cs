// Stands in for the uniSWF display list (pumpkin.display): a loaded movie is a blank clip of a few frames that runs its frame scripts.
using System;
using System.Collections.Generic;
using pumpkin.events;

namespace pumpkin.display
{
	public class DisplayObjectContainer
	{
		internal readonly List<MovieClip> children = new List<MovieClip>();

		// One engine frame: every child clip advances with its container.
		internal virtual void Advance()
		{
			foreach (MovieClip child in children.ToArray()) child.Advance();
		}
	}

	public class Stage : DisplayObjectContainer
	{
		public void addChild(MovieClip child) { children.Add(child); }
	}

	public class MovieClip : DisplayObjectContainer
	{
		const int TotalFrames = 5;
		readonly string name;
		readonly Dictionary<int, EventCallback> frameScripts = new Dictionary<int, EventCallback>();
		bool playing = true;

		public int currentFrame { get; private set; }
		public float x, y, scaleX = 1f, scaleY = 1f;
		public bool mouseChildrenEnabled = true;
		// A blank movie draws nothing, so its source size is zero.
		public float srcWidth { get; }
		public float srcHeight { get; }

		// symbolPath is "file.swf:Symbol"; the clip starts playing on frame 1.
		public MovieClip(string symbolPath)
		{
			name = symbolPath;
			currentFrame = 1;
		}

		public int getTotalFrames() { return TotalFrames; }
		public void addFrameScript(int frame, EventCallback callback) { frameScripts[frame] = callback; }
		public void play() { playing = true; }
		public void stop() { playing = false; }
		public void gotoAndPlay(int frame) { playing = true; Enter(frame); }
		public void gotoAndStop(int frame) { playing = false; Enter(frame); }
		// A blank movie has no frame labels: any label stops on frame 1.
		public void gotoAndStop(string label) { gotoAndStop(1); }

		// Named children are made on demand (a blank movie has them all, empty).
		public MovieClip getChildByName(string childName)
		{
			foreach (MovieClip child in children) if (child.name == childName) return child;
			MovieClip made = new MovieClip(childName);
			children.Add(made);
			return made;
		}

		// A playing clip moves one frame on and stays on its last frame.
		internal override void Advance()
		{
			if (playing)
			{
				if (currentFrame < TotalFrames) Enter(currentFrame + 1);
				else playing = false;
			}
			base.Advance();
		}

		// Frames beyond the clip go to its last frame; entering a frame runs its script.
		void Enter(int frame)
		{
			frame = Math.Clamp(frame, 1, TotalFrames);
			if (frame == currentFrame) return;
			currentFrame = frame;
			EventCallback script;
			if (frameScripts.TryGetValue(frame, out script)) script(new CEvent(this));
		}
	}
}
