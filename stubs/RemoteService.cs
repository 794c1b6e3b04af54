// A stand-in for the speech host's remote API, which ships only with the host program on Windows.
// It keeps the host's state in this process, writes silent wave files and speaks without sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NAudio.Wave;

namespace CeVIO.Talk.RemoteService
{
    public enum HostStartResult
    {
        Succeeded
    }

    public enum HostCloseMode
    {
        Default
    }

    public static class ServiceControl
    {
        /// <summary>
        /// This stub reports the version of its own assembly, whereas the real property gives the
        /// version of the installed speech host.
        /// </summary>
        public static Version HostVersion => typeof(ServiceControl).Assembly.GetName().Version;

        public static bool IsHostStarted { get; private set; }

        /// <summary>
        /// Here noWait is ignored and the result is always Succeeded with no process started,
        /// whereas the real call launches the host program and can report a failure.
        /// </summary>
        public static HostStartResult StartHost(bool noWait)
        {
            IsHostStarted = true;
            return HostStartResult.Succeeded;
        }

        public static void CloseHost(HostCloseMode mode)
        {
            IsHostStarted = false;
        }
    }

    public static class TalkerAgent
    {
        internal static readonly Dictionary<string, CastState> Casts = new Dictionary<string, CastState>
        {
            ["Alto"] = new CastState("Joy", "Anger", "Sorrow"),
            ["Bass"] = new CastState("Calm", "Strength")
        };

        public static string[] AvailableCasts => ServiceControl.IsHostStarted
            ? Casts.Keys.ToArray()
            : throw new InvalidOperationException("The host is not started.");
    }

    internal class CastState
    {
        public uint Volume = 50, Speed = 50, Tone = 50, Alpha = 50, ToneScale = 50;
        public readonly TalkerComponentCollection Components;

        public CastState(params string[] components)
        {
            Components = new TalkerComponentCollection(components.Select((name, i) => new TalkerComponent(i.ToString(), name)).ToArray());
        }
    }

    public class TalkerComponent
    {
        internal TalkerComponent(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public uint Value { get; set; }
    }

    public class TalkerComponentCollection
    {
        private readonly TalkerComponent[] components;

        internal TalkerComponentCollection(TalkerComponent[] components)
        {
            this.components = components;
        }

        public int Length => components.Length;
        public TalkerComponent this[int index] => components[index];
        public TalkerComponent this[string name] => components.First(component => component.Name == name);
    }

    public class PhonemeData
    {
        internal PhonemeData(string phoneme, double startTime, double endTime)
        {
            Phoneme = phoneme;
            StartTime = startTime;
            EndTime = endTime;
        }

        public string Phoneme { get; }
        public double StartTime { get; }
        public double EndTime { get; }
    }

    public class SpeakingState
    {
        private readonly Task speaking;

        internal SpeakingState(Task speaking)
        {
            this.speaking = speaking;
        }

        public bool IsCompleted => speaking.IsCompleted;
        public bool IsSucceeded => speaking.Status == TaskStatus.RanToCompletion;
        public void Wait() => speaking.Wait();
        public void Wait(double seconds) => speaking.Wait(TimeSpan.FromSeconds(seconds));
    }

    public class Talker
    {
        private readonly CastState state;

        public Talker(string cast)
        {
            if (!TalkerAgent.Casts.TryGetValue(cast, out state))
            {
                throw new ArgumentException("The host has no cast " + cast, nameof(cast));
            }
            Cast = cast;
        }

        public string Cast { get; }
        public uint Volume { get => state.Volume; set => state.Volume = value; }
        public uint Speed { get => state.Speed; set => state.Speed = value; }
        public uint Tone { get => state.Tone; set => state.Tone = value; }
        public uint Alpha { get => state.Alpha; set => state.Alpha = value; }
        public uint ToneScale { get => state.ToneScale; set => state.ToneScale = value; }
        public TalkerComponentCollection Components => state.Components;

        public double GetTextDuration(string text)
        {
            return text.Length * (0.15 - 0.001 * Speed);
        }

        public PhonemeData[] GetPhonemes(string text)
        {
            var step = GetTextDuration(text) / text.Length;
            return text.Select((c, i) => new PhonemeData(c.ToString(), i * step, (i + 1) * step)).ToArray();
        }

        public bool OutputWaveToFile(string text, string path)
        {
            var format = new WaveFormat(16000, 16, 1);
            var silence = new byte[(int)(GetTextDuration(text) * format.SampleRate) * format.BlockAlign];
            try
            {
                using (var writer = new WaveFileWriter(path, format))
                {
                    writer.Write(silence, 0, silence.Length);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public SpeakingState Speak(string text)
        {
            return new SpeakingState(Task.Delay(TimeSpan.FromSeconds(GetTextDuration(text))));
        }
    }
}
