// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, WrapMode: clip timing only, evaluated from Time.time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1 }

    public class AnimationClip : Object
    {
        // Art is not loaded: a clip has length 0 unless a test or host gives it one.
        public float length { get; set; }
    }

    // A state plays from `time` at `speed` until it reaches its end (length, or 0 when reversed),
    // then stops there, keeping its time at that end until it is set or played again.
    public class AnimationState
    {
        public AnimationClip clip { get; }
        public WrapMode wrapMode { get; set; }
        float t0, start, spd = 1f;   // time t0 at Time.time == start
        bool run, done;              // done: stopped at its end by itself

        internal AnimationState(AnimationClip clip) { this.clip = clip; }
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();

        public float length => clip.length;
        static float Now => Time.time;

        float End => start + (spd > 0 ? length - t0 : t0) / Math.Abs(spd);

        void Sync()
        {
            if (run && Now >= End) { t0 = spd < 0 ? 0 : length; run = false; done = true; }
        }

        internal bool Playing { get { Sync(); return run; } }
        internal float EndTime { get { Sync(); return run ? End : Now; } }

        public float time
        {
            get { Sync(); return run && Now > start ? t0 + (Now - start) * spd : t0; }
            set { Sync(); t0 = value; done = false; if (run) start = Math.Max(start, Now); }
        }

        public float speed
        {
            get { return spd; }
            set { Sync(); if (run && Now > start) { t0 = time; start = Now; } spd = value; }
        }

        // Starts at `at`; one that ran to its end starts again from its beginning.
        internal void Begin(float at, bool restart)
        {
            Sync();
            if (run && !restart && start <= at) return;
            if (done || restart) t0 = spd < 0 ? length : 0;
            run = true; done = false; start = at;
        }

        internal void Stop() { Sync(); run = done = false; t0 = 0; }
    }

    public sealed class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationClip defaultClip;

        internal override void Cloned()
        {
            var copy = new Dictionary<string, AnimationState>();
            foreach (var kv in states) copy[kv.Key] = kv.Value.Copy();
            states = copy;
        }

        public AnimationClip clip
        {
            get { return defaultClip; }
            set { defaultClip = value; if (!states.ContainsKey(value.name)) states[value.name] = new AnimationState(value); }
        }

        // Every name has a state; one not set up gets a clip of length 0.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s))
                    states[name] = s = new AnimationState(new AnimationClip { name = name });
                return s;
            }
        }

        public AnimationClip GetClip(string name) => this[name].clip;

        public void Play(string animation)
        {
            AnimationState s = this[animation];
            foreach (AnimationState o in states.Values) if (o != s) o.Stop();
            s.Begin(Time.time, false);
        }

        public void CrossFade(string animation) => Play(animation);

        // Starts when everything now playing has ended.
        public void CrossFadeQueued(string animation)
        {
            float at = Time.time;
            foreach (AnimationState o in states.Values) at = Math.Max(at, o.EndTime);
            AnimationState s = this[animation];
            s.Begin(at, s.Playing);
        }

        public void Rewind(string animation) { this[animation].time = 0; }

        public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.Playing;

        public bool isPlaying
        {
            get { foreach (AnimationState s in states.Values) if (s.Playing) return true; return false; }
        }
    }
}
