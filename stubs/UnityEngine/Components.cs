// Stand-in for Unity's built-in components and assets: Camera, TextMesh, SpriteRenderer, BoxCollider, AudioSource, AudioClip, TextAsset.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;

        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

        // Orthographic projection of a world point into pixels of this camera's part of the screen.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float aspect = Screen.width * rect.width / (Screen.height * rect.height);
            Vector3 local = position - transform.position;
            float x = (local.x / (orthographicSize * aspect) + 1) / 2 * Screen.width * rect.width + rect.x * Screen.width;
            float y = (local.y / orthographicSize + 1) / 2 * Screen.height * rect.height + rect.y * Screen.height;
            return new Vector3(x, y, local.z);
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    // Covers the whole screen: a tap lands on it instead of on what is drawn behind it.
    public class BoxCollider : Component
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        internal List<AudioClip> played = new List<AudioClip>();
        private float endTime;

        public AudioClip clip;

        public bool isPlaying { get { return Engine.time < endTime; } }

        public void Play()
        {
            played.Add(clip);
            endTime = Engine.time + (clip == null ? 0 : clip.length);
        }

        public void PlayOneShot(AudioClip shot) { played.Add(shot); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }
}
