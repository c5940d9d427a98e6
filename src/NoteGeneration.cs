using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Midi;

namespace Evvezo.Data
{
    /// <summary>
    /// Reads a note chart: a standard MIDI file in the common guitar-chart layout, five note
    /// numbers per difficulty (Hard: 84 to 88).
    /// </summary>
    public static class NoteGeneration
    {
        private const int HardLowestNote = 84;

        /// <summary>
        /// Calls onDone with the notes sorted by time, or onError when the bytes are not a MIDI
        /// file or hold no note at that difficulty.
        /// </summary>
        public static void LoadFileContent(byte[] data, Difficulty difficulty, Action<List<NoteData>> onDone, Action<string> onError)
        {
            MidiFile midi;
            try
            {
                midi = new MidiFile(new MemoryStream(data), false);
            }
            catch (Exception e)
            {
                onError("Not a MIDI file: " + e.Message);
                return;
            }
            List<TempoEvent> tempos = new List<TempoEvent>();
            List<NoteOnEvent> notes = new List<NoteOnEvent>();
            for (int track = 0; track < midi.Tracks; track++)
            {
                foreach (MidiEvent midiEvent in midi.Events[track])
                {
                    NoteOnEvent note = midiEvent as NoteOnEvent;
                    if (midiEvent is TempoEvent)
                    {
                        tempos.Add((TempoEvent)midiEvent);
                    }
                    else if (note != null && note.Velocity > 0 && note.NoteNumber >= HardLowestNote && note.NoteNumber < HardLowestNote + 5)
                    {
                        notes.Add(note);
                    }
                }
            }
            if (notes.Count == 0)
            {
                onError("No note at " + difficulty);
                return;
            }
            tempos.Sort((a, b) => a.AbsoluteTime.CompareTo(b.AbsoluteTime));
            notes.Sort((a, b) => a.AbsoluteTime != b.AbsoluteTime ? a.AbsoluteTime.CompareTo(b.AbsoluteTime) : a.NoteNumber.CompareTo(b.NoteNumber));
            List<NoteData> result = new List<NoteData>();
            foreach (NoteOnEvent note in notes)
            {
                NoteData noteData = new NoteData();
                noteData.timeAppear = (float)TicksToSeconds(note.AbsoluteTime, tempos, midi.DeltaTicksPerQuarterNote);
                noteData.stringIndex = note.NoteNumber - HardLowestNote;
                result.Add(noteData);
            }
            onDone(result);
        }

        /// <summary>
        /// Seconds from the start to tick, through each tempo in force before it (120 bpm until
        /// the first tempo event).
        /// </summary>
        private static double TicksToSeconds(long tick, List<TempoEvent> tempos, int ticksPerQuarter)
        {
            double seconds = 0;
            long lastTick = 0;
            double microsecondsPerQuarter = 500000;
            foreach (TempoEvent tempo in tempos)
            {
                if (tempo.AbsoluteTime >= tick)
                {
                    break;
                }
                seconds += (tempo.AbsoluteTime - lastTick) * microsecondsPerQuarter / ticksPerQuarter / 1000000.0;
                lastTick = tempo.AbsoluteTime;
                microsecondsPerQuarter = tempo.MicrosecondsPerQuarterNote;
            }
            return seconds + (tick - lastTick) * microsecondsPerQuarter / ticksPerQuarter / 1000000.0;
        }
    }
}
