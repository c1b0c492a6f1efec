/*
 * Tests for the audio, fade, camera, drag, text-shaping, device-check and input scripts. Most
 * tests boot the game first so that the AudioManager's named sources exist. Each then builds its
 * components directly, steps frames or seconds through StandIn, and checks the sources, colors,
 * transforms and text the scripts leave behind. Two helpers stand in for assets and animations:
 * Clip builds a mono clip of a given length, and AnimationEvent invokes a named instance method of
 * any visibility by reflection.
 */
using System;
using System.Linq;
using ArabicSupport;
using Spine.Unity.Examples;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LookAndSoundTests : GameTest
{
    /// <summary>
    /// The length in samples is 44100 times the seconds, so the default gives 44100 samples and 0.5
    /// gives 22050; the int cast drops any fraction.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    /// <summary>What an animation event does: calls the named method of the script.</summary>
    static void AnimationEvent(object script, string method) =>
        script.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(script, null);

    [Fact]
    public void AudioManagerGivesEachSoundASourceAndPlaysEffectsBeforeMusic()
    {
        AudioManager audio = null;
        var fxGroup = new AudioMixerGroup(new AudioMixer());
        var ownGroup = new AudioMixerGroup(new AudioMixer());
        // The sound lists and mixer groups are filled inside StandIn.Build; the repository's
        // sources are read back afterwards.
        StandIn.Build(() =>
        {
            audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            (audio.repository, audio.fxMixerGroup, audio.musicMixerGroup) = (new GameObject("Repository"), fxGroup, new AudioMixerGroup(new AudioMixer()));
            audio.fx = new[] { new Sound { name = "Door", clip = Clip("door"), volume = 0.5f, pitch = 2 }, new Sound { name = "Wind", clip = Clip("wind"), loop = true, mixerGroup = ownGroup } };
            audio.musics = new[] { new Sound { name = "Door", clip = Clip("door music") } };
        });
        var sources = audio.repository.GetComponents<AudioSource>();
        // Sources follow the fx order and then the musics. The effect and the music that share the
        // name Door therefore get separate sources.
        Assert.Equal(new[] { "door", "wind", "door music" }, sources.Select(s => s.clip.name));
        // Volume and pitch come from the Sound, and playOnAwake is off.
        Assert.Equal((0.5f, 2f, false), (sources[0].volume, sources[0].pitch, sources[0].playOnAwake));
        Assert.True(sources[1].loop);
        // A Sound's own mixer group overrides the default: Wind uses ownGroup, Door uses
        // fxMixerGroup and the music uses musicMixerGroup.
        Assert.Equal(new[] { fxGroup, ownGroup, audio.musicMixerGroup }, sources.Select(s => s.outputAudioMixerGroup));

        // Play by name starts only the effect Door, not the music with the same name. An unknown
        // name plays nothing and does not throw.
        audio.Play("Door");
        audio.Play("Wind");
        audio.Play("Nothing");
        Assert.Equal(new[] { true, true, false }, sources.Select(s => s.isPlaying));
        audio.Stop("Door");
        Assert.False(sources[0].isPlaying);
        audio.StopAll();
        Assert.False(sources[1].isPlaying);
    }

    [Fact]
    public void ProgressivePlayerMovesToTheNextTrackWhenTheCurrentEndsAndLoops()
    {
        BootGame();
        var player = Make<ProgressivePlayer>("Progressive");
        StandIn.Frame();
        player.Play();
        player.loop = true;
        Assert.True(Source("Music_Progressive1").isPlaying && Source("Music_Progressive1").loop);
        StandIn.RunSeconds(2);
        Assert.True(Source("Music_Progressive1").isPlaying);
        // Each Trigger moves on once the current track ends, which happens within the 1.1 seconds
        // that follow. currentIndex is zero-based, so track 2 is index 1.
        for (var track = 2; track <= 5; track++)
        {
            player.Trigger();
            StandIn.RunSeconds(1.1f);
            Assert.True(Source("Music_Progressive" + track).isPlaying);
            Assert.Equal(track - 1, player.currentIndex);
        }
        // Triggering on track 5 wraps round to index 0 and Music_Progressive1.
        player.Trigger();
        StandIn.RunSeconds(1.1f);
        Assert.Equal(0, player.currentIndex);
        Assert.True(Source("Music_Progressive1").isPlaying);
    }

    [Fact]
    public void SoundScriptsPlayTheirClips()
    {
        BootGame();
        var playSound = Make<PlaySound>("Speaker", default, typeof(AudioSource));
        playSound.soundClips = new[] { Clip("a"), Clip("b") };
        var source = playSound.GetComponent<AudioSource>();
        // Play(1) starts clip b at once, so it has passed 0.1 s after 0.2 s. Play(0, 0.5f) waits
        // half a second: at 0.3 s clip a is set but still at time 0, and by 0.6 s it has started.
        playSound.Play(1);
        StandIn.RunSeconds(0.2f);
        Assert.Equal("b", source.clip.name);
        Assert.True(source.time > 0.1f);
        playSound.Play(0, 0.5f);
        StandIn.RunSeconds(0.3f);
        Assert.Equal(("a", 0f), (source.clip.name, source.time));
        StandIn.RunSeconds(0.3f);
        Assert.True(source.time > 0);

        var van = Make<E1_R3_VanSounds>("Van");
        van.OnDrive();
        StandIn.RunSeconds(0.5f);
        // A second OnDrive while FX_Car is playing does not restart it, so its time is above 0.4
        // after the 0.5 s run.
        van.OnDrive();
        Assert.True(Source("FX_Car").time > 0.4f);
        van.OnStopCar();
        Assert.False(Source("FX_Car").isPlaying);
        // The state behaviours are called directly with an Animator on the van; each plays its own
        // car sound.
        ScriptableObject.CreateInstance<E1_R3_OpenDoor>().OnStateEnter(van.gameObject.AddComponent<Animator>(), default, 0);
        ScriptableObject.CreateInstance<E1_R3_VanStartBehavior>().OnStateEnter(van.GetComponent<Animator>(), default, 0);
        Assert.True(Source("FX_CarDoor").isPlaying && Source("FX_CarStart").isPlaying);
        AnimationEvent(Make<PlayerFootsteps>("Feet"), "footlefttouchfloor");
        Assert.True(Source("FX_Footstep").isPlaying);

        // Walk is raised once per frame: three frames give three calls. After FootLeftTouchFloor
        // it stays quiet for two frames and is raised again within 0.1 s.
        var skating = Make<RemovingSkatingEffect>("Skating");
        var walks = 0;
        skating.Walk += () => walks++;
        StandIn.Run(3);
        Assert.Equal(3, walks);
        AnimationEvent(skating, "FootLeftTouchFloor");
        StandIn.Run(2);
        Assert.Equal(3, walks);
        StandIn.RunSeconds(0.1f);
        Assert.True(walks > 3);
    }

    [Fact]
    public void FadesStepTheirAlphaAndRaiseTheirEventsOnce()
    {
        BootGame();
        var fade = Make<CameraFade>("Fade");
        fade.threshold = 0.25f;
        var images = Make<ImageFade>("ImageFade");
        images.images = new[] { images.gameObject.AddComponent<Image>(), new GameObject("Image2").AddComponent<Image>() };
        foreach (var image in images.images) image.color = new Color(1, 1, 1, 0);
        string events = "";
        fade.OnFadedIn += () => events += "I";
        fade.OnFadedOut += () => events += "O";
        images.OnFadedIn += () => events += "i";
        images.OnFadedOut += () => events += "o";
        StandIn.Frame();
        fade.FadeIn();
        images.FadeIn();
        StandIn.RunSeconds(0.05f);
        Assert.Equal(0, images.images[1].color.a);
        StandIn.RunSeconds(0.25f);
        Assert.Equal(0.2f, images.images[1].color.a, 4);
        Assert.Equal("", events);
        StandIn.RunSeconds(1.2f);
        Assert.Equal("Ii", events);
        fade.FadeOut();
        images.FadeOut();
        StandIn.RunSeconds(1.5f);
        Assert.Equal("IiOo", events);

        var desolve = GlobalProperties.DesolveScreen;
        // The handler is added after FadeOut because the fade ends only in a later frame. Alpha is
        // 0.95 after 19 frames, and FadeOutEnded has been raised exactly once by frame 24.
        desolve.FadeOut();
        var ended = 0;
        desolve.FadeOutEnded += () => ended++;
        StandIn.Run(19);
        Assert.Equal(0.95f, desolve.GetComponent<Image>().color.a, 4);
        StandIn.Run(5);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void CamerasCropZoomAndFollowWithinTheirBounds()
    {
        // A 2560 by 1080 screen is cropped to a centred viewport 0.75 of the width, which is 1920
        // by 1080, or 16:9, leaving 0.125 on each side.
        StandIn.SetScreen(2560, 1080);
        var camera = Make<Camera>("Main Camera", new Vector3(0, 0, 0), typeof(CameraCrop), typeof(cameraZoomController));
        camera.tag = "MainCamera";
        StandIn.Frame();
        Assert.Equal(new Rect(0.125f, 0, 0.75f, 1), camera.rect);
        Assert.Equal((5f, -10f), (camera.orthographicSize, camera.transform.position.z));

        var box = Make<DraggableTransform>("Box", new Vector3(1, 1, 0), typeof(BoxCollider2D));
        // An orthographic size of 5 over 540 pixels of half height gives 108 pixels per unit
        // around the centre (1280, 540), so this point is world (1, 1), on the box. The pointer is
        // up for one frame before it is pressed. Dragging to 3 and 2 units from the centre then
        // carries the box to (3, 2).
        StandIn.Pointer(1280 + 108, 540 + 108, false);
        StandIn.Frame();
        StandIn.Pointer(1280 + 108, 540 + 108, true);
        StandIn.Frame();
        StandIn.Pointer(1280 + 3 * 108, 540 + 2 * 108, true);
        StandIn.Run(2);
        Assert.Equal(3, box.transform.position.x, 3);
        Assert.Equal(2, box.transform.position.y, 3);

        var target = new GameObject("Target").transform;
        target.position = new Vector3(10, 1, 0);
        // The target is at x 10, but the follower's x is held at the max of 4. Its y of 1 lies
        // inside the bounds and is followed.
        var constrained = Make<ConstrainedCamera>("Follower");
        (constrained.target, constrained.max, constrained.min) = (target, new Vector3(4, 4, 0), new Vector3(-4, -4, -20));
        StandIn.RunSeconds(3);
        Assert.InRange(constrained.transform.position.x, 3.99f, 4);
        Assert.InRange(constrained.transform.position.y, 0.99f, 1);

        var wheel = Make<ExampleWheelController>("Wheel", default, typeof(Rigidbody));
        (wheel.acceleration, wheel.motionVectorRenderer) = (3000, Make<MeshRenderer>("MotionVectors"));
        // Holding UpArrow for 3 frames sets the motion amount to 0.25; holding DownArrow for 6
        // frames then drives it to -0.25.
        StandIn.SetKey(KeyCode.UpArrow, true);
        StandIn.Run(3);
        var motion = Shader.PropertyToID("_MotionAmount");
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(motion));
        StandIn.SetKey(KeyCode.UpArrow, false);
        StandIn.SetKey(KeyCode.DownArrow, true);
        StandIn.Run(6);
        Assert.Equal(-0.25f, wheel.motionVectorRenderer.material.GetFloat(motion));

        // Get returns the same material for the same shader name, and the material is named after
        // the shader. After Dispose, Get builds a new material.
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        factory.Dispose();
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void PersianTextComponentsShowTheShapedLinesAndKeepLatinWords()
    {
        // Shaped output is compared as the escapes written here, with the Latin UV kept in reading
        // order among them. The overload without the second argument joins the lines with
        // Environment.NewLine.
        Assert.Equal(" \uFEEA\uFB7D\uFE91UV  \uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("بچه UV سلام", false));
        Assert.Equal("UV  \uFEE1\uFEFC\uFEB3 ", ArabicFixer.Fix("UV  سلام", false));
        Assert.Equal("\uFEEA\uFB7D\uFE91" + Environment.NewLine + "\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("بچه\nسلام"));
        var mesh = Make<Fix3dTextCS>("Title", default, typeof(TextMesh));
        var gui = Make<FixGUITextCS>("Label", default, typeof(GUIText));
        (mesh.text, gui.text, gui.hinduNumbers) = ("سلام 3", "سلام 3", false);
        StandIn.Frame();
        Assert.Equal("\u0663 \uFEE1\uFEFC\uFEB3", mesh.GetComponent<TextMesh>().text);
        Assert.Equal("3 \uFEE1\uFEFC\uFEB3", gui.GetComponent<GUIText>().text);
    }

    [Fact]
    public void DeviceCheckOfTheBootQuitsOnAnUnlistedDevice()
    {
        // Unlike BootGame, this test leaves the device check active, and on an unlisted device it
        // requests a quit on the first frame.
        Boot.Build();
        StandIn.Frame();
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void SpineboyInputFeedsTheModelAndImmortalObjectsOutliveSceneLoads()
    {
        var model = Make<SpineboyBeginnerModel>("Spineboy");
        model.gameObject.AddComponent<SpineboyBeginnerInput>().model = model;
        StandIn.SetAxis("Horizontal", -1);
        StandIn.SetButton("Fire1", true);
        StandIn.SetButton("Jump", true);
        // Three frames with Horizontal at -1 and both buttons held set the model facing left at
        // speed -1, with three shoot requests and one jump request.
        StandIn.Run(3);
        Assert.Equal((true, -1f, 3, 1), (model.facingLeft, model.speed, model.shootRequests, model.jumpRequests));

        model.gameObject.AddComponent<ImmortalObject>();
        StandIn.Frame();
        SceneManager.LoadScene("E1_R2");
        StandIn.Frame();
        // The model's object survives the scene load, so Unity's null check on it stays false.
        Assert.True(model != null);
    }
}
