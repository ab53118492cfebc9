/*
 * Base for every test. Both the constructor and Dispose reset EngineHost and the overall
 * leaderboard's static list and level counter, so each test starts and ends without objects or
 * statics left over from another. Parallel runs are disabled for the whole assembly because that
 * state is shared across the process. The helpers build objects and prefabs, count clones, make
 * sounds and step frames until a condition holds.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine stand-in.</summary>
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, so Reset runs both
    /// before and after every test.
    /// </summary>
    protected EngineTest() { Reset(); }
    public virtual void Dispose() { Reset(); }

    static void Reset()
    {
        EngineHost.Reset();
        // These statics live outside EngineHost, so resetting it alone would carry them from one
        // test into the next.
        ScoringSystem.WWW_OverallLeaderboard.OverallLeaderboardListAll.Clear();
        ScoringSystem.WWW_OverallLeaderboard.NumberOfLevelsLoaded = 0;
    }

    /// <summary>Steps frames while real HTTP requests complete in the background.</summary>
    protected static void RunUntil(Func<bool> done, int maxFrames = 5000)
    {
        // Each frame advances 0.02 s and sleeps 2 ms so background requests get real time. After
        // maxFrames, which is 100 s of game time by default, the final assert fails with a timeout
        // message.
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            EngineHost.Step(0.02f);
            System.Threading.Thread.Sleep(2);
        }
        Assert.True(done(), "timed out waiting");
    }

    protected static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the new object keeps a local position at its parent's
        // origin.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>A prefab asset with the given components: out of the scene, cloned into it by Instantiate.</summary>
    protected static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        // MakePrefab keeps the object out of the scene, so it only appears in the scene through
        // copies made by Instantiate.
        return EngineHost.MakePrefab(go);
    }

    protected static int Clones(string name)
    {
        // Instantiate names each copy with the source name plus "(Clone)", so this counts the live
        // copies of one prefab.
        return System.Linq.Enumerable.Count(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == name + "(Clone)");
    }

    protected static AudioSource Sound(string name, float length = 1f)
    {
        AudioSource source = Make<AudioSource>(name);
        source.clip = new AudioClip(name, length);
        return source;
    }
}
