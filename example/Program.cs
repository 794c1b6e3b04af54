// Usage: dotnet run --project example -- "<text>" <speed> <file.wav>
using System;
using CeVIO.Talk.RemoteService;
using CeVIOJava;

// The text comes from the first argument, the speed from the second and the wave file path from
// the third.
var text = args[0];
CeVIOController.StartHost(false);
Console.WriteLine($"Host {CeVIOController.HostVersion()}, started: {CeVIOController.IsHostStarted()}");
CeVIOController.AvailableCasts(out var casts);
foreach (var cast in casts)
{
    Console.WriteLine($"Cast: {cast.name}");
}

// Only the first cast the host lists is used, and its settings arrive in data.
CeVIOController.GetTalker(casts[0].name, out var data);
// uint.Parse throws on a negative or non-numeric speed argument before anything is sent to the
// host.
data.speed = uint.Parse(args[1]);
CeVIOController.SetTalker(data);
CeVIOController.GetComponents(data, out var components);
// Only the first component is changed. The loop below reads every component back by name, so the
// first printed value shows whether 80 was applied.
var set = components[0];
set.value = 80;
CeVIOController.SetComponent(data, set);
foreach (var component in components)
{
    CeVIOController.GetComponent(data, component.name, out var read);
    Console.WriteLine($"Component {read.id} {read.name}: {read.value}");
}

Console.WriteLine($"Duration: {CeVIOController.GetTextDuration(data, text):F3} s");
Console.WriteLine($"Phonemes: {CeVIOController.GetPhonemes(data, text, out _)}");
Console.WriteLine($"Wave written: {CeVIOController.OutputWaveToFile(data, text, args[2])}");
var state = CeVIOController.Speak(data, text);
// The tests expect a zero timeout to wait until speaking ends, so the check below sees a finished
// state.
CeVIOController.Wait(state, 0);
Console.WriteLine($"Speech succeeded: {CeVIOController.IsSpeakingSucceeded(state)}");
CeVIOController.CloseHost(HostCloseMode.Default);
