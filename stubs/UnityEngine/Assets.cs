// Stands in for Unity's assets and the components that use them: Texture, Texture2D, Sprite,
// TextAsset, AudioClip (read from a WAV header), AudioSource (no sound device: playing is a state)
// and Rigidbody.
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }

        /// <summary>
        /// Reads channels, rate and sample size from the "fmt " chunk and the length from the
        /// "data" chunk; null when the bytes are no RIFF WAVE file.
        /// </summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE")
                return null;
            int channels = 1, rate = 0, bits = 16, dataSize = 0;
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = System.BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt ")
                {
                    channels = System.BitConverter.ToInt16(wav, pos + 10);
                    rate = System.BitConverter.ToInt32(wav, pos + 12);
                    bits = System.BitConverter.ToInt16(wav, pos + 22);
                }
                else if (id == "data")
                {
                    dataSize = size;
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return Create(name, dataSize / (channels * bits / 8), channels, rate, false);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Rigidbody : Component
    {
    }
}
