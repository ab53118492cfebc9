/*
 * Drives single effect components frame by frame through EngineHost and checks what they leave on
 * lights, materials, DynamicGI emission, meshes, lifetimes and audio. Each test builds only the
 * objects its component works on. It advances time with Step or Run and asserts on ranges wide
 * enough to allow for frame granularity. No state carries between tests, because the base class
 * resets the engine around each one.
 */
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;
using Xunit;

/// <summary>Light fades, emissive effects, ProBuilder meshes, effects that remove themselves and the music.</summary>
public class EffectsTests : EngineTest
{
    [Fact]
    public void FadeLightingBringsLightsAndEmissiveQuadsUpFromDarkOnEntry()
    {
        Optimization_FadeLighting fade = null;
        Light lamp = null;
        Renderer quad = null, wall = null;
        // BeginLoad and EndLoad bracket the hierarchy so it is set up as one loaded scene. The
        // fade's lightingParent holds the Lights and Emissive groups that it dims and restores.
        EngineHost.BeginLoad();
        var lighting = new GameObject("Lighting");
        var lights = new GameObject("Lights");
        lights.transform.SetParent(lighting.transform);
        var emissive = new GameObject("Emissive");
        emissive.transform.SetParent(lighting.transform);
        lamp = Make<Light>("Lamp", lights);
        lamp.intensity = 2f;
        quad = Make<MeshRenderer>("Quad (1)", emissive);
        quad.gameObject.AddComponent<MeshFilter>();
        // Only the quad is given an emission colour; the wall under the same parent has none.
        quad.sharedMaterial.SetColor("_EmissionColor", new Color(0, 1, 0));
        wall = Make<MeshRenderer>("Wall", emissive);
        wall.gameObject.AddComponent<MeshFilter>();
        fade = Make<Optimization_FadeLighting>("Fade");
        fade.lightingParent = lighting.transform;
        var player = new GameObject("Player");
        player.tag = "Player";
        EngineHost.EndLoad();
        // After the first frame everything is dark. The lamp is at 0, the quad's emission is
        // reported black, the wall is never reported, and the quad's material has the emission
        // keyword switched on.
        EngineHost.Step(0.02f);
        Assert.Equal(0f, lamp.intensity);
        Assert.Equal(Color.black, DynamicGI.emissive[quad]);
        Assert.False(DynamicGI.emissive.ContainsKey(wall));
        Assert.Contains("_EMISSION", quad.sharedMaterial.keywords);

        // Entering with a collider on the Player-tagged object starts the fade back up.
        EngineHost.SendTrigger(fade.gameObject, "OnTriggerEnter", player.AddComponent<BoxCollider>());
        EngineHost.Run(1f);
        // After 1 s both the lamp and the quad are part way up. After 4.2 s in all, they are back
        // to exactly the values they started with.
        Assert.InRange(lamp.intensity, 0.45f, 0.55f);
        Assert.InRange(DynamicGI.emissive[quad].g, 0.45f, 0.55f);
        EngineHost.Run(3.2f);
        Assert.Equal(2f, lamp.intensity);
        Assert.Equal(new Color(0, 1, 0), DynamicGI.emissive[quad]);
    }

    [Fact]
    public void PulseEmissiveRisesToTheMaterialsGlowAndFallsBackTowardBlack()
    {
        PulseEmissive pulse = Make<PulseEmissive>("Pulse");
        Renderer renderer = pulse.gameObject.AddComponent<MeshRenderer>();
        renderer.sharedMaterial.SetColor("_EmissionColor", Color.white);
        float high = 0f, lowAfterHigh = 1f;
        // 250 frames of 0.02 s cover 5 s, long enough for at least one full rise and fall.
        for (int i = 0; i < 250; i++)
        {
            EngineHost.Step(0.02f);
            float r = renderer.material.GetColor("_EmissionColor").r;
            high = Mathf.Max(high, r);
            // The low is only tracked once the peak has passed 0.97, so it measures the fall and
            // not the first rise from black.
            if (high > 0.97f) lowAfterHigh = Mathf.Min(lowAfterHigh, r);
        }
        Assert.InRange(high, 0.97f, 1f);
        // The fall stops between 0.25 and 0.4 of the white glow rather than reaching black.
        Assert.InRange(lowAfterHigh, 0.25f, 0.4f);
    }

    [Fact]
    public void CKeyGivesTheMeshARandomGlow()
    {
        changeColor change = Make<changeColor>("Change");
        Renderer renderer = change.gameObject.AddComponent<MeshRenderer>();
        EngineHost.Step(0.02f);
        // Nothing is reported until the key is held. One frame with c held then sets a glow whose
        // red and blue stay within the asserted bounds.
        Assert.False(DynamicGI.emissive.ContainsKey(renderer));
        EngineHost.Hold("c");
        EngineHost.Step(0.02f);
        Color glow = DynamicGI.emissive[renderer];
        Assert.InRange(glow.r, 0f, 255f / 64f);
        Assert.InRange(glow.b, 0f, 255f / 64f);
    }

    [Fact]
    public void HueCubeColoursEachCornerWithItsOwnHueAndRebuildVerifiesMeshes()
    {
        Make<HueCube>("HueCube");
        // HueCube builds its mesh on the first frame. Single fails if it made none or several.
        EngineHost.Step(0.02f);
        pb_Object cube = Object.FindObjectsOfType<pb_Object>().Single();
        // Eight distinct colours means one per cube corner, and the first corner must be red.
        Assert.Equal(8, cube.colors.Distinct().Count());
        Assert.Equal(new Color(1, 0, 0), cube.colors[cube.sharedIndices[0].array[0]]);
        // sharedIndices groups the vertices that sit at one corner, and all of them must carry the
        // same colour.
        foreach (pb_IntArray corner in cube.sharedIndices)
        {
            Assert.Single(corner.array.Select(v => cube.colors[v]).Distinct());
        }

        var level = new GameObject("Level");
        cube.transform.SetParent(level.transform);
        // Adding the component runs its wake-up at once, and that verifies the child mesh exactly
        // once.
        level.AddComponent<RebuildMeshOnWake>();
        Assert.Equal(1, cube.verifyCount);
    }

    [Fact]
    public void ParticlesAndBulletsRemoveThemselvesAfterTheirTime()
    {
        ParticleSystem particle = Make<ParticleSystem>("Sparks");
        particle.duration = 0.5f;
        particle.gameObject.AddComponent<Behavior_DestroyParticle>();
        Lorvirex.DestroyBullet bullet = Make<Lorvirex.DestroyBullet>("Bullet");
        bullet.delay = 1f;
        // At 0.4 s the 0.5 s particle is still there. By 0.6 s it is gone while the 1 s bullet
        // remains, and by 1.1 s the bullet is gone too. Destroyed objects compare equal to null,
        // which these asserts rely on.
        EngineHost.Run(0.4f);
        Assert.True(particle != null);
        EngineHost.Run(0.2f);
        Assert.True(particle == null);
        Assert.True(bullet != null);
        EngineHost.Run(0.5f);
        Assert.True(bullet == null);
    }

    [Fact]
    public void HitVisorFadesInAndOutAgainOnEachStartFade()
    {
        Player_FadeHitVisor visor = Make<Player_FadeHitVisor>("Visor");
        Renderer renderer = visor.gameObject.AddComponent<MeshRenderer>();
        // The visor fades on its own at start: it is partly visible after 0.1 s and fully clear by
        // 0.4 s.
        EngineHost.Run(0.1f);
        Assert.InRange(renderer.material.GetFloat("_OpacityScalar"), 0.5f, 1f);
        EngineHost.Run(0.3f);
        Assert.Equal(0f, renderer.material.GetFloat("_OpacityScalar"));
        visor.SendMessage("StartFade");
        float highest = 0f;
        // Fifteen frames make 0.3 s, within which the opacity must reach exactly 1 before the
        // fade-out brings it back to 0 about 0.2 s later.
        for (int i = 0; i < 15; i++)
        {
            EngineHost.Step(0.02f);
            highest = Mathf.Max(highest, renderer.material.GetFloat("_OpacityScalar"));
        }
        Assert.Equal(1f, highest);
        EngineHost.Run(0.2f);
        Assert.Equal(0f, renderer.material.GetFloat("_OpacityScalar"));
    }

    [Fact]
    public void MusicPlaysRandomClipsAndNeverRepeatsOneBackToBack()
    {
        DataManager_RandomAudio music = Make<DataManager_RandomAudio>("Music");
        AudioSource player = music.gameObject.AddComponent<AudioSource>();
        music.musicClips = new[] { new AudioClip("A", 1f), new AudioClip("B", 1f), new AudioClip("C", 1f) };
        var played = new System.Collections.Generic.List<AudioClip>();
        // 1000 frames make 20 s of 1 s clips. The first clip is recorded, and then a new clip each
        // time playCount passes the number already recorded, which gives 15 to 21 plays.
        for (int i = 0; i < 1000; i++)
        {
            EngineHost.Step(0.02f);
            if (played.Count == 0 || player.playCount > played.Count) played.Add(player.clip);
        }
        // The component publishes its AudioSource through a static field.
        Assert.Same(player, DataManager_RandomAudio.musicPlayer);
        Assert.InRange(played.Count, 15, 21);
        // Neighbouring plays are compared by reference, so the same clip object never plays twice
        // in a row.
        for (int i = 1; i < played.Count; i++)
        {
            Assert.NotSame(played[i - 1], played[i]);
        }
    }
}
