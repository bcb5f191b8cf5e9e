// Stand-in for the vendor toolkit's Resco.Audio namespace: the device's sound recorder and player.
// This machine has no sound device, so the recorder writes a valid WAV file of silence as long as the
// recording lasted, and the player reads a WAV file and, once its length has passed, raises
// AsyncCompleted as a finished playback does.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Resco.Audio
{
    public class AudioException : Exception
    {
        public AudioException(string message)
            : base(message)
        {
        }

        public AudioException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Records into the file it opened: 8 kHz, 16-bit mono PCM.
    /// </summary>
    public class AudioRecorder
    {
        private const int SampleRate = 8000;
        private const short Channels = 1;
        private const short BitsPerSample = 16;
        private const int HeaderSize = 44;

        private readonly Stopwatch _clock = new Stopwatch();
        private FileStream _file;

        /// <summary>
        /// Creates (or empties) the file the recording goes to.
        /// </summary>
        public void Open(string wavPath)
        {
            Close();
            try
            {
                _file = new FileStream(wavPath, FileMode.Create, FileAccess.Write);
            }
            catch (IOException e)
            {
                throw new AudioException("Cannot open " + wavPath + " for recording.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new AudioException("Cannot open " + wavPath + " for recording.", e);
            }
            WriteHeader(0);
            _clock.Reset();
        }

        public void Record()
        {
            if (_file == null)
            {
                throw new AudioException("No file is open for recording.");
            }
            _clock.Start();
        }

        /// <summary>
        /// Ends the recording and completes the file; does nothing when no file is open.
        /// </summary>
        public void Close()
        {
            if (_file == null)
            {
                return;
            }
            _clock.Stop();
            var samples = (long)(_clock.Elapsed.TotalSeconds * SampleRate);
            var dataSize = (int)Math.Min(samples * Channels * BitsPerSample / 8, int.MaxValue - HeaderSize);
            _file.Position = HeaderSize;
            var silence = new byte[8192];
            for (var left = dataSize; left > 0; left -= silence.Length)
            {
                _file.Write(silence, 0, Math.Min(left, silence.Length));
            }
            _file.Position = 0;
            WriteHeader(dataSize);
            _file.Dispose();
            _file = null;
        }

        private void WriteHeader(int dataSize)
        {
            var writer = new BinaryWriter(_file, Encoding.ASCII);
            var blockAlign = (short)(Channels * BitsPerSample / 8);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(HeaderSize - 8 + dataSize);
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write(Channels);
            writer.Write(SampleRate);
            writer.Write(SampleRate * blockAlign);
            writer.Write(blockAlign);
            writer.Write(BitsPerSample);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
            writer.Flush();
        }
    }

    /// <summary>
    /// Plays the WAV file it opened: AsyncCompleted is raised when the sound's length has passed,
    /// on the thread that called Play when that thread has a synchronisation context (a Windows
    /// Forms thread does).
    /// </summary>
    public class AudioPlayer
    {
        private readonly object _lock = new object();
        private TimeSpan _length;
        private string _path;
        private Timer _timer;
        private int _playGeneration;

        /// <param name="loop">Whether to play over and over; the callers pass false, which plays once.</param>
        public AudioPlayer(bool loop)
        {
        }

        public event EventHandler AsyncCompleted;

        /// <summary>
        /// Reads the WAV file's format and length; a file that is missing or no PCM WAV file throws
        /// AudioException.
        /// </summary>
        public void Open(string wavPath)
        {
            Close();
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(wavPath), Encoding.ASCII))
                {
                    _length = ReadLength(reader);
                }
            }
            catch (IOException e)
            {
                throw new AudioException("Cannot read " + wavPath + ".", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new AudioException("Cannot read " + wavPath + ".", e);
            }
            _path = wavPath;
        }

        public void Play()
        {
            if (_path == null)
            {
                throw new AudioException("No file is open for playing.");
            }
            var context = SynchronizationContext.Current;
            lock (_lock)
            {
                StopTimer();
                var generation = ++_playGeneration;
                _timer = new Timer(state => Finished(generation, context), null, (long)_length.TotalMilliseconds, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Stops playing; no AsyncCompleted follows.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                StopTimer();
                _playGeneration++;
            }
            _path = null;
        }

        private void Finished(int generation, SynchronizationContext context)
        {
            if (context != null)
            {
                context.Post(state => Complete(generation), null);
            }
            else
            {
                Complete(generation);
            }
        }

        private void Complete(int generation)
        {
            lock (_lock)
            {
                if (generation != _playGeneration || _timer == null)
                {
                    return;
                }
                StopTimer();
            }
            var handler = AsyncCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        private static TimeSpan ReadLength(BinaryReader reader)
        {
            if (Tag(reader) != "RIFF")
            {
                throw new AudioException("Not a WAV file.");
            }
            reader.ReadInt32();
            if (Tag(reader) != "WAVE")
            {
                throw new AudioException("Not a WAV file.");
            }
            var byteRate = 0;
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                var chunk = Tag(reader);
                var size = reader.ReadInt32();
                if (chunk == "fmt ")
                {
                    if (reader.ReadInt16() != 1)
                    {
                        throw new AudioException("Only PCM sound is played.");
                    }
                    reader.ReadInt16();
                    reader.ReadInt32();
                    byteRate = reader.ReadInt32();
                    reader.BaseStream.Seek(size - 12, SeekOrigin.Current);
                }
                else if (chunk == "data")
                {
                    if (byteRate <= 0)
                    {
                        throw new AudioException("The WAV file has no format before its data.");
                    }
                    return TimeSpan.FromSeconds((double)size / byteRate);
                }
                else
                {
                    reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
            }
            throw new AudioException("The WAV file has no sound data.");
        }

        private static string Tag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
