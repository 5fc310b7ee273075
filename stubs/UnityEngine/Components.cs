// Stand-in for Unity's camera, rendering, sound and animation components: placeholders that only
// hold state, and AndroidJavaObject without a JVM.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic camera over the whole screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            float x = (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Vector3(center.x + x, center.y + y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float x = (offset.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width;
            float y = (offset.y / (2f * orthographicSize) + 0.5f) * Screen.height;
            return new Vector3(x, y, 0);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Behaviour
    {
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Clear()
        {
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>
    /// Every clip is blank, so a state lasts 0 seconds.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;

        public void Play(string stateName)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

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

    /// <summary>
    /// No JVM here: wraps an object made from a .NET class of that name, and Call invokes its
    /// method of that name.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly object target;

        public AndroidJavaObject(string className, params object[] args)
        {
            target = Activator.CreateInstance(Type.GetType(className, true), args);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        object Invoke(string methodName, object[] args)
        {
            return target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }
    }
}
