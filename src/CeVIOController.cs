/*
 * Exposes the CeVIO Talk remote service through static methods with plain structs and out
 * parameters. Array results are copied into new struct arrays, and the element count is returned.
 * No Talker is kept between calls: every talker-based method builds a fresh one from a
 * TalkDataStructure through GetTalkerAndSet. A caller usually fills the struct with GetTalker,
 * edits it, and passes it back. Speak returns a SpeakingState, which the caller then hands to
 * Wait, IsSpeakingCompleted or IsSpeakingSucceeded.
 */
using CeVIO.Talk.RemoteService;

namespace CeVIOJava
{
    public class CeVIOController
    {
        /// <summary>
        /// Wraps one string so that cast names can be returned as an array of structs.
        /// </summary>
        public struct StringArrayStructure
        {
            public string name;
        }

        /// <summary>
        /// Holds a cast name and five parameter values, and is the only place talker settings live
        /// between calls.
        /// </summary>
        public struct TalkDataStructure
        {
            public string cast;
            public uint volume;
            public uint speed;
            public uint tone;
            public uint alpha;
            public uint toneScale;
        }

        public struct PhonemeDataStructure
        {
            public string phoneme;
            public double startTime;
            public double endTime;
        }

        /// <summary>
        /// SetComponent finds the component by name only and never reads id.
        /// </summary>
        public struct TalkerComponentStructure
        {
            public string id;
            public string name;
            public uint value;
        }

        public static string HostVersion()
        {
            return ServiceControl.HostVersion.ToString();
        }

        public static bool IsHostStarted()
        {
            return ServiceControl.IsHostStarted;
        }

        public static HostStartResult StartHost(bool noWait)
        {
            return ServiceControl.StartHost(noWait);
        }

        /// <summary>
        /// Copies the cast names in order into a new array and returns its length, so an empty cast
        /// list gives 0 and an empty array.
        /// </summary>
        public static int AvailableCasts(out StringArrayStructure[] structure)
        {
            var array = TalkerAgent.AvailableCasts;
            structure = new StringArrayStructure[array.Length];
            for (int i = 0; i < structure.Length; i++)
            {
                structure[i].name = array[i];
            }
            return structure.Length;
        }

        public static void CloseHost(HostCloseMode mode)
        {
            ServiceControl.CloseHost(mode);
        }

        public static double GetTextDuration(TalkDataStructure data, string text)
        {
            var talker = GetTalkerAndSet(data);
            return talker.GetTextDuration(text);
        }

        /// <summary>
        /// Each entry copies Id, Name and Value from the component at the same index of a Talker
        /// built from data.
        /// </summary>
        public static int GetComponents(TalkDataStructure data, out TalkerComponentStructure[] array)
        {
            var collection = GetTalkerAndSet(data).Components;
            array = new TalkerComponentStructure[collection.Length];
            for (int i = 0; i < collection.Length; i++)
            {
                var component = collection[i];
                array[i].id = component.Id;
                array[i].name = component.Name;
                array[i].value = component.Value;
            }
            return array.Length;
        }

        /// <summary>
        /// Looks up the component through the Components indexer by name on a newly configured
        /// Talker.
        /// </summary>
        public static void GetComponent(TalkDataStructure data, string name, out TalkerComponentStructure structure)
        {
            var component = GetTalkerAndSet(data).Components[name];
            structure = new TalkerComponentStructure
            {
                name = component.Name,
                id = component.Id,
                value = component.Value
            };
        }

        /// <summary>
        /// Assigns structure.value to the component named structure.name on a Talker freshly built
        /// from data.
        /// </summary>
        public static void SetComponent(TalkDataStructure data, TalkerComponentStructure structure)
        {
            var component = GetTalkerAndSet(data).Components[structure.name];
            component.Value = structure.value;
        }

        public static int GetPhonemes(TalkDataStructure data, string text, out PhonemeDataStructure[] array)
        {
            var phonemes = GetTalkerAndSet(data).GetPhonemes(text);
            array = new PhonemeDataStructure[phonemes.Length];
            for (int i = 0; i < phonemes.Length; i++)
            {
                var phoneme = phonemes[i];
                array[i].phoneme = phoneme.Phoneme;
                array[i].startTime = phoneme.StartTime;
                array[i].endTime = phoneme.EndTime;
            }
            return array.Length;
        }

        public static bool OutputWaveToFile(TalkDataStructure data, string text, string path)
        {
            var talker = GetTalkerAndSet(data);
            return talker.OutputWaveToFile(text, path);
        }

        public static SpeakingState Speak(TalkDataStructure data, string text)
        {
            var talker = GetTalkerAndSet(data);
            return talker.Speak(text);
        }

        /// <summary>
        /// A timeout of exactly 0 calls the parameterless Wait. Any other value, negative included,
        /// is passed to Wait(double) unchanged.
        /// </summary>
        public static void Wait(SpeakingState state, double timeout)
        {
            if (timeout == 0) state.Wait();
            else state.Wait(timeout);
        }

        public static bool IsSpeakingSucceeded(SpeakingState state)
        {
            return state.IsSucceeded;
        }

        public static bool IsSpeakingCompleted(SpeakingState state)
        {
            return state.IsCompleted;
        }

        /// <summary>
        /// Reads the new Talker's current cast and parameter values into data, giving a starting
        /// struct to edit and pass back.
        /// </summary>
        public static void GetTalker(string cast, out TalkDataStructure data)
        {
            var talker = new Talker(cast);
            data = new TalkDataStructure
            {
                cast = talker.Cast, volume = talker.Volume,
                speed = talker.Speed, tone = talker.Tone,
                alpha = talker.Alpha, toneScale = talker.ToneScale
            };
        }

        /// <summary>
        /// Assigns all five parameters in the object initializer, so the Talker is fully configured
        /// before any caller uses it.
        /// </summary>
        private static Talker GetTalkerAndSet(TalkDataStructure data)
        {
            return new Talker(data.cast)
            {
                Volume = data.volume, Speed = data.speed,
                Tone = data.tone, Alpha = data.alpha,
                ToneScale = data.toneScale
            };
        }

        /// <summary>
        /// Builds and configures a Talker, but neither keeps nor returns it.
        /// </summary>
        public static void SetTalker(TalkDataStructure data)
        {
            GetTalkerAndSet(data);
        }
    }
}
