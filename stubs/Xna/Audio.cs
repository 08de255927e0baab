// Stand-in for XNA Framework 1.0's XACT audio: no sound is made. The engine and banks open their
// files from the executable's folder, and a cue that plays writes a line to standard output.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { Open(settingsFile); }

        internal static void Open(string file)
        {
            string path = Path.Combine(AppContext.BaseDirectory, file);
            if (!File.Exists(path)) throw new FileNotFoundException("Could not find the audio file.", path);
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { AudioEngine.Open(nonStreamingWaveBankFilename); }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { AudioEngine.Open(filename); }
        public Cue GetCue(string name) { return new Cue(name); }
    }

    public class Cue
    {
        readonly string name;
        internal Cue(string name) { this.name = name; }
        public void Play() { Console.Out.WriteLine("cue " + name + " plays"); }
    }
}
