using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine stand-in.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest() { EngineHost.Reset(); }
    public virtual void Dispose() { EngineHost.Reset(); }

    protected static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    protected static AudioSource Sound(string name, float length = 1f)
    {
        AudioSource source = Make<AudioSource>(name);
        source.clip = new AudioClip(name, length);
        return source;
    }
}
