using System;
using System.IO;
using CeVIO.Talk.RemoteService;
using CeVIOJava;
using NAudio.Wave;
using Xunit;

namespace CeVIOJava.Tests
{
    // The host's state is static, so all tests stay in this one class and run one after another.
    public class CeVIOControllerTests
    {
        public CeVIOControllerTests()
        {
            CeVIOController.StartHost(false);
        }

        /// <summary>
        /// Speed is set only here, not through SetTalker, so the tests expect each call to use the
        /// speed carried by the data it is given.
        /// </summary>
        private static CeVIOController.TalkDataStructure Data(uint speed)
        {
            CeVIOController.AvailableCasts(out var casts);
            CeVIOController.GetTalker(casts[0].name, out var data);
            data.speed = speed;
            return data;
        }

        [Fact]
        public void HostStartsAndCloses()
        {
            Assert.True(CeVIOController.IsHostStarted());
            Assert.NotEmpty(CeVIOController.HostVersion());
            CeVIOController.CloseHost(HostCloseMode.Default);
            Assert.False(CeVIOController.IsHostStarted());
            Assert.Throws<InvalidOperationException>(() => CeVIOController.AvailableCasts(out _));
        }

        [Fact]
        public void ListsCasts()
        {
            Assert.Equal(2, CeVIOController.AvailableCasts(out var casts));
            Assert.All(casts, cast => Assert.NotEmpty(cast.name));
        }

        [Fact]
        public void SetTalkerAppliesSettingsThatGetTalkerReads()
        {
            var data = Data(80);
            data.toneScale = 20;
            CeVIOController.SetTalker(data);
            CeVIOController.GetTalker(data.cast, out var read);
            Assert.Equal(data, read);
        }

        [Fact]
        public void SetComponentFindsItByNameWhateverTheId()
        {
            var data = Data(50);
            var count = CeVIOController.GetComponents(data, out var components);
            Assert.Equal(components.Length, count);
            var component = components[count - 1];
            // The id is changed so that the component can be matched only by its name.
            component.id = "another";
            component.value = 70;
            CeVIOController.SetComponent(data, component);
            CeVIOController.GetComponent(data, component.name, out var read);
            Assert.Equal(70u, read.value);
            Assert.Equal(components[count - 1].id, read.id);
        }

        [Fact]
        public void FasterSpeedGivesShorterDuration()
        {
            // At speed 100, "hello" lasts 5 × 0.05 = 0.25 s, and at speed 0 it lasts 5 × 0.15 =
            // 0.75 s.
            Assert.True(CeVIOController.GetTextDuration(Data(100), "hello") < CeVIOController.GetTextDuration(Data(0), "hello"));
        }

        [Fact]
        public void PhonemesSpanTheText()
        {
            var data = Data(50);
            Assert.Equal(5, CeVIOController.GetPhonemes(data, "hello", out var phonemes));
            Assert.Equal("h", phonemes[0].phoneme);
            // At speed 50 each letter gets 0.1 s, so the fifth phoneme ends at 0.5 s, which is the
            // whole duration.
            Assert.Equal(CeVIOController.GetTextDuration(data, "hello"), phonemes[4].endTime, 6);
        }

        [Fact]
        public void WritesWaveFileAsLongAsTheText()
        {
            var data = Data(50);
            var path = Path.Combine(Path.GetTempPath(), "cevio-test.wav");
            Assert.True(CeVIOController.OutputWaveToFile(data, "hello there", path));
            using (var reader = new WaveFileReader(path))
            {
                // At speed 50 the 11 characters give 1.1 s, written as 17600 silent 16-bit mono
                // samples at 16 kHz.
                Assert.Equal(CeVIOController.GetTextDuration(data, "hello there"), reader.TotalTime.TotalSeconds, 3);
            }
            Assert.False(CeVIOController.OutputWaveToFile(data, "hello", Path.Combine(path + ".missing", "out.wav")));
        }

        [Fact]
        public void SpeaksAndWaits()
        {
            var data = Data(50);
            // At speed 50, 100 characters take 10 s, so a 0.05 s wait returns before speaking
            // ends.
            var state = CeVIOController.Speak(data, new string('a', 100));
            CeVIOController.Wait(state, 0.05);
            Assert.False(CeVIOController.IsSpeakingCompleted(state));
            state = CeVIOController.Speak(data, "hi");
            // "hi" takes 0.2 s, and a zero timeout is expected to wait until it ends.
            CeVIOController.Wait(state, 0);
            Assert.True(CeVIOController.IsSpeakingCompleted(state));
            Assert.True(CeVIOController.IsSpeakingSucceeded(state));
        }
    }
}
