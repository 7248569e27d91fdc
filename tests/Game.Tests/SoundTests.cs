/*
 * Checks that SoundResourceManager finds clips registered under Sound/, including one in a
 * subfolder, by their bare names, that BGMPlayer plays them on the object's AudioSource, and that
 * SoundPlayer.Play3D and Play2D take a pooled player and set its position and spatial blend.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
    public SoundTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void MusicPlaysTheClipNamedInTheSoundResources()
    {
        // Sample count over rate gives length: 88200 / 44100 = 2 s here, and 22050 / 44100 = 0.5 s
        // for the jingle.
        var title = AudioClip.Create("Title", 88200, 2, 44100, false);
        var jingle = AudioClip.Create("Jingle", 22050, 2, 44100, false);
        Resources.Register("Sound/Title", title);
        Resources.Register("Sound/Fanfare/Jingle", jingle);
        var go = new GameObject("Sound");
        var sounds = go.AddComponent<SoundResourceManager>();
        sounds.Initialize();
        var music = go.AddComponent<BGMPlayer>();
        music.baseVolume = 0.5f;
        music.Initialize(sounds);
        var source = go.GetComponent<AudioSource>();

        music.Play("Jingle", 0.8f, false);
        Assert.Same(jingle, source.clip);
        // The volume is the base 0.5 times the call's 0.8.
        Assert.Equal(0.4f, source.volume, 4);
        EngineLoop.Step(20);
        Assert.True(source.isPlaying);
        EngineLoop.Step(10);
        // Played without looping, the half-second jingle is still going after 20 steps and over by
        // 30.
        Assert.False(source.isPlaying);

        // Music loops until stopped.
        music.Play("Title");
        EngineLoop.Step(300);
        Assert.True(source.isPlaying);
        music.Stop();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ASoundPlayedAtAPlaceIsHeardFromThereAndAFlatOneFromNowhere()
    {
        Resources.Register("Sound/Hit_0", AudioClip.Create("Hit_0", 4410, 1, 44100, false));
        var sounds = new GameObject("Sounds").AddComponent<SoundResourceManager>();
        sounds.Initialize();
        TestScene.Register(sounds);
        ObjectPool.Pool.Register("SoundPlayer", SceneObjects.Prefab("SoundPlayer", typeof(SoundPlayer)));

        SoundPlayer.Play3D(new Vector3(3f, 0f, 4f), "Hit_0");
        var player = Object.FindObjectOfType<SoundPlayer>();
        var source = player.GetComponent<AudioSource>();
        Assert.Equal(new Vector3(3f, 0f, 4f), player.transform.position);
        Assert.Equal(1f, source.spatialBlend);
        EngineLoop.Step(10);
        // The 0.1-second clip (4410 samples) has ended within 10 steps, and the player is
        // inactive, ready for reuse.
        Assert.False(player.gameObject.activeSelf);

        // The pooled player again, now flat.
        SoundPlayer.Play2D("Hit_0");
        Assert.Same(player, Object.FindObjectOfType<SoundPlayer>());
        Assert.Equal(0f, source.spatialBlend);
    }
}
