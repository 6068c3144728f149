// Stand-in for XACT audio of XNA 3.1: no sound; cues keep their state and end after the length listed in the sound bank.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored = 0, Immediate = 1 }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
        public Vector3 Up { get; set; }
        public Vector3 Velocity { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
        public Vector3 Up { get; set; }
        public Vector3 Velocity { get; set; }
    }

    public class AudioEngine
    {
        readonly List<Cue> live = new List<Cue>();

        public AudioEngine(string settingsFile)
        {
            if (!File.Exists(settingsFile))
                throw new FileNotFoundException("Audio engine settings file not found: " + settingsFile, settingsFile);
        }

        internal void Track(Cue cue) { lock (live) live.Add(cue); }

        /// <summary>Moves playing cues on: ended cues and cues stopping as authored become stopped.</summary>
        public void Update()
        {
            lock (live)
            {
                for (int i = live.Count - 1; i >= 0; i--)
                {
                    if (live[i].Advance())
                        live.RemoveAt(i);
                }
            }
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (!File.Exists(nonStreamingWaveBankFilename))
                throw new FileNotFoundException("Wave bank not found: " + nonStreamingWaveBankFilename, nonStreamingWaveBankFilename);
        }
    }

    /// <summary>The .xsb stand-in is text: one cue a line, its name then its length in seconds (none: it loops).</summary>
    public class SoundBank
    {
        readonly AudioEngine engine;
        readonly Dictionary<string, TimeSpan?> cues = new Dictionary<string, TimeSpan?>();

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            engine = audioEngine;
            foreach (string raw in File.ReadAllLines(filename))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int cut = line.LastIndexOfAny(new[] { ' ', '\t' });
                double seconds;
                if (cut > 0 && double.TryParse(line.Substring(cut + 1).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    cues[line.Substring(0, cut).Trim()] = TimeSpan.FromSeconds(seconds);
                else
                    cues[line] = null;
            }
        }

        public Cue GetCue(string name)
        {
            TimeSpan? length;
            if (name == null || !cues.TryGetValue(name, out length))
                throw new ArgumentException("Cue not found in the sound bank: " + name, "name");
            return new Cue(engine, name, length);
        }

        public void PlayCue(string name) { GetCue(name).Play(); }
    }

    public sealed class Cue : IDisposable
    {
        enum State { Prepared, Playing, Paused, Stopping, Stopped }

        readonly AudioEngine engine;
        readonly TimeSpan? length;
        readonly Stopwatch played = new Stopwatch();
        State state = State.Prepared;

        internal Cue(AudioEngine engine, string name, TimeSpan? length)
        {
            this.engine = engine;
            this.length = length;
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsPlaying { get { State s = Current; return s == State.Playing || s == State.Paused; } }
        public bool IsPaused { get { return Current == State.Paused; } }
        public bool IsStopping { get { return Current == State.Stopping; } }
        public bool IsStopped { get { return Current == State.Stopped; } }

        State Current
        {
            get
            {
                lock (played)
                {
                    if (state == State.Playing && length.HasValue && played.Elapsed >= length.Value)
                        Halt();
                    return state;
                }
            }
        }

        void Halt() { state = State.Stopped; played.Stop(); }

        /// <summary>Called by AudioEngine.Update; true once the cue is stopped.</summary>
        internal bool Advance()
        {
            lock (played)
            {
                if (state == State.Stopping)
                    Halt();
                return Current == State.Stopped;
            }
        }

        public void Play()
        {
            lock (played)
            {
                if (state != State.Prepared)
                    throw new InvalidOperationException("Cue " + Name + " has already been played.");
                state = State.Playing;
                played.Start();
            }
            engine.Track(this);
        }

        public void Pause()
        {
            lock (played)
            {
                if (Current == State.Playing)
                {
                    state = State.Paused;
                    played.Stop();
                }
            }
        }

        public void Resume()
        {
            lock (played)
            {
                if (state == State.Paused)
                {
                    state = State.Playing;
                    played.Start();
                }
            }
        }

        public void Stop(AudioStopOptions options)
        {
            lock (played)
            {
                State s = Current;
                if (s == State.Stopped || s == State.Stopping)
                    return;
                if (options == AudioStopOptions.AsAuthored && (s == State.Playing || s == State.Paused))
                {
                    state = State.Stopping;
                    played.Stop();
                }
                else
                    Halt();
            }
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }

        public void Dispose()
        {
            lock (played)
                Halt();
        }
    }
}
