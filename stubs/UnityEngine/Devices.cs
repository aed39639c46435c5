// Stand-in for the Unity engine's assets and devices: sounds, particles, lights, lines, the touch
// keyboard, textures, text assets and WWW. A device keeps what is set on it and prints one line
// when it acts; WWW posts its form for real, through the proxy that HTTP_PROXY names.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"{name} plays {clip?.name}");
        }

        public void PlayDelayed(float delay) => Play();

        public void PlayOneShot(AudioClip sound) => Console.WriteLine($"{name} plays {sound?.name} at volume {volume:0.##}");
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission;

        public void Emit(int count) { }

        public void Play(bool withChildren) { }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class LineRenderer : Component
    {
        public Color startColor, endColor;

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard current;
        public string text;
        public bool active = true;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) =>
            current = new TouchScreenKeyboard { text = text };
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;

        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }

        public override string ToString() => text;
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW
    {
        public string text = string.Empty;
        public string error;

        public WWW(string url, WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            if (string.IsNullOrEmpty(proxy))
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                using var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy) }) { Timeout = TimeSpan.FromSeconds(10) };
                HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (AggregateException e)
            {
                error = e.InnerException.Message;
            }
        }
    }
}
