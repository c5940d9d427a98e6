/*
 * Builds a three-track MIDI file in memory with NAudio: a tempo track first, then two note tracks.
 * It checks that NoteGeneration.LoadFileContent, for Hard, turns the notes into times in seconds
 * through the tempo changes, and that bytes which are not MIDI reach only the error callback.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvezo.Data;
using NAudio.Midi;
using Xunit;

public class NoteGenerationTests
{
    [Fact]
    public void HardNotesAreTimedThroughTheTempoMapAndBadBytesFail()
    {
        // 480 ticks a quarter: 120 bpm up to tick 960 (1 s), then 60 bpm.
        MidiEventCollection events = new MidiEventCollection(1, 480);
        AddTrack(events, new TempoEvent(500000, 0), new TempoEvent(1000000, 960));
        AddTrack(events, Note(1440, 88), Note(1440, 72));
        AddTrack(events, Note(480, 84), Note(960, 96));
        MemoryStream stream = new MemoryStream();
        MidiFile.Export(stream, events);

        List<NoteData> notes = null;
        // notes is read right after the call, so the test needs onDone to run before
        // LoadFileContent returns.
        NoteGeneration.LoadFileContent(stream.ToArray(), Difficulty.Hard, result => notes = result, error => Assert.Fail(error));
        // Tick 480 at 500000 µs a quarter is 0.5 s. Tick 1440 is 960 ticks (1 s) plus 480 ticks at
        // 1000000 µs a quarter (1 s), so 2 s. The note at tick 960 (1 s) is not among the results.
        Assert.Equal(new[] { 0.5f, 2f }, notes.Select(n => n.timeAppear));
        Assert.Equal(new[] { 0, 4 }, notes.Select(n => n.stringIndex));

        string message = null;
        NoteGeneration.LoadFileContent(new byte[] { 1, 2, 3, 4 }, Difficulty.Hard, result => Assert.Fail("onDone called"), error => message = error);
        Assert.NotNull(message);
    }

    private static NoteOnEvent Note(long time, int number)
    {
        return new NoteOnEvent(time, 1, number, 100, 120);
    }

    private static void AddTrack(MidiEventCollection events, params MidiEvent[] midiEvents)
    {
        IList<MidiEvent> track = events.AddTrack();
        long end = 0;
        foreach (MidiEvent midiEvent in midiEvents)
        {
            track.Add(midiEvent);
            NoteOnEvent note = midiEvent as NoteOnEvent;
            if (note != null)
            {
                track.Add(note.OffEvent);
            }
            // The end-of-track marker goes 120 ticks past the latest event, where each note's off
            // event lies.
            end = System.Math.Max(end, midiEvent.AbsoluteTime + 120);
        }
        track.Add(new MetaEvent(MetaEventType.EndTrack, 0, end));
    }
}
