// Stand-in for Unity's VideoPlayer. Preparing a file hands the decoding to ffprobe (Debian's
// ffmpeg package) for its frame rate, frame count and size; playback is the decoder's plain
// stand-in: time advances by Time.deltaTime while playing and frame follows it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event ErrorEventHandler errorReceived;
        string urlValue;
        readonly Dictionary<ushort, float> volumes = new Dictionary<ushort, float>();
        readonly Dictionary<ushort, bool> mutes = new Dictionary<ushort, bool>();

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public float frameRate { get; private set; }
        public ulong frameCount { get; private set; }
        public uint width { get; private set; }
        public uint height { get; private set; }
        public double time { get; set; }

        public string url
        {
            get { return urlValue; }
            set
            {
                urlValue = value;
                isPrepared = false;
                time = 0;
            }
        }

        public long frame
        {
            get { return (long)Math.Floor(time * frameRate); }
        }

        public double length
        {
            get { return frameRate > 0 ? frameCount / frameRate : 0; }
        }

        // A file that ffprobe can't read stays unprepared and reports an error
        public void Prepare()
        {
            // Unity prepares asynchronously and raises prepareCompleted later; here ffprobe runs
            // to completion inside the call, so isPrepared and the sizes are set before it
            // returns.
            if (isPrepared || string.IsNullOrEmpty(url))
            {
                return;
            }
            string source = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            var probe = new ProcessStartInfo("ffprobe", new[] { "-v", "error", "-select_streams", "v:0", "-show_entries",
                "stream=width,height,avg_frame_rate,nb_frames:format=duration", "-of", "json", source });
            probe.RedirectStandardOutput = true;
            probe.RedirectStandardError = true;
            using (Process process = Process.Start(probe))
            {
                JObject probed = JObject.Parse(process.StandardOutput.ReadToEnd());
                process.WaitForExit();
                JToken stream = probed["streams"]?.First;
                if (process.ExitCode != 0 || stream == null)
                {
                    errorReceived?.Invoke(this, "Can't read " + url);
                    return;
                }
                string[] rate = ((string)stream["avg_frame_rate"]).Split('/');
                frameRate = float.Parse(rate[0], CultureInfo.InvariantCulture) / float.Parse(rate[1], CultureInfo.InvariantCulture);
                width = (uint)stream["width"];
                height = (uint)stream["height"];
                string frames = (string)stream["nb_frames"];
                double duration = double.Parse((string)probed["format"]["duration"], CultureInfo.InvariantCulture);
                frameCount = frames != null ? ulong.Parse(frames) : (ulong)Math.Round(duration * frameRate);
                isPrepared = true;
            }
        }

        public void Play()
        {
            Prepare();
            // In Unity an unprepared player starts once preparation ends; here Play starts at once
            // or, when the probe fails, not at all.
            isPlaying = isPrepared;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        // Plays each time it is enabled once a url is set; disabling stops it
        void OnEnable()
        {
            if (playOnAwake && !string.IsNullOrEmpty(url))
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            if (isPlaying)
            {
                time = Math.Min(time + Time.deltaTime, length);
                isPlaying = time < length;
            }
        }

        public float GetDirectAudioVolume(ushort trackIndex)
        {
            return volumes.TryGetValue(trackIndex, out float volume) ? volume : 1;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            volumes[trackIndex] = volume;
        }

        public bool GetDirectAudioMute(ushort trackIndex)
        {
            return mutes.TryGetValue(trackIndex, out bool mute) && mute;
        }

        public void SetDirectAudioMute(ushort trackIndex, bool mute)
        {
            mutes[trackIndex] = mute;
        }
    }
}
