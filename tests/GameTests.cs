/*
 * xUnit tests of the game on the stub engine. The constructor resets the static engine world and
 * rebuilds the example scene, so each test starts at time 0 with timeScale 1. Tests then tweak
 * BlockerMgr settings or the camera and drive frames of 1/30 s through Run or Engine.Frame. They
 * check the scene by object name: which panels are up, spawned objects counted by the name they
 * share with their template, and which audio sources are still playing. Some tests seed Random so
 * that wave and event choices repeat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an emptied scene, built as the example builds it.
public class GameTests
{
    private readonly BlockerMgr blockerMgr;

    public GameTests()
    {
        Engine.Reset();
        Program.BuildScene();
        // The previous test's singleton is destroyed and compares equal to null, so Instance finds
        // the BlockerMgr that BuildScene just added.
        blockerMgr = BlockerMgr.Instance;
    }

    static void Run(float seconds)
    {
        // Runs seconds × 30 frames of 1/30 s each; Run(1) is 30 frames.
        for (int i = 0; i < seconds * 30; i++)
            Engine.Frame(1f / 30);
    }

    /// <summary>
    /// Templates are out of the scene, so only live objects with that name count.
    /// </summary>
    static bool Up(string name) => GameObject.Find(name) != null;

    static int Count(string name) => Object.FindObjectsOfType<BlockerBase>().Count(b => b.gameObject.name == name);

    /// <summary>
    /// A stub source plays from Play until Stop, so this finds any source that was started and not
    /// stopped.
    /// </summary>
    static AudioSource Playing(string clip) => Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name == clip);

    [Fact]
    public void LaunchShowsTheBeginPanelWithItsMusic()
    {
        Engine.Frame(1f / 30);
        Assert.True(Up("BeginPanel"));
        Assert.NotNull(Playing("waves-and-seagulls"));
    }

    [Fact]
    public void GameInitStartsARound()
    {
        Run(1);
        // timeScale 0 and 3 coins are set first, so the asserts below show GameInit putting them
        // back to 1 and 0.
        Time.timeScale = 0;
        GameMgr.Instance.Coin = 3;
        GameMgr.Instance.GameInit();
        Assert.Equal(StateEventType.Noraml, GameMgr.Instance.State);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, GameMgr.Instance.Score);
        Assert.Equal(0, GameMgr.Instance.Coin);
        Assert.True(Up("GamePanel"));
        Assert.False(Up("BeginPanel"));
        Assert.Equal(0.5f, Playing("BGM").volume);
        Assert.False(Cursor.visible);
        // A sound started after GameInit is expected at 0.8, the sound volume GameInit leaves
        // behind.
        MusicMgr.Instance.PlaySound("coin");
        Assert.Equal(0.8f, Playing("coin").volume);
    }

    [Fact]
    public void ScoreIsHeldAtFirstThenFollowsScaledTime()
    {
        // Frames of 0.125 s are exact in binary, so the sums compare exactly. After two frames the
        // score is 0.125, one frame's worth, and after four it is 0.375. With timeScale 0,
        // deltaTime is 0 and the score stays.
        Engine.Frame(0.125f);
        Engine.Frame(0.125f);
        Assert.Equal(0.125f, GameMgr.Instance.Score);
        Engine.Frame(0.125f);
        Engine.Frame(0.125f);
        Assert.Equal(0.375f, GameMgr.Instance.Score);
        Time.timeScale = 0;
        Engine.Frame(0.125f);
        Assert.Equal(0.375f, GameMgr.Instance.Score);
    }

    [Fact]
    public void ChangeStateSetsTheMusicPitch()
    {
        Engine.Frame(1f / 30);
        GameMgr.Instance.GameInit();
        AudioSource music = Playing("BGM");
        GameMgr.Instance.ChangeState(StateEventType.SpeedUp);
        Assert.Equal(1.2f, music.pitch);
        // Dead leaves the pitch as it was (1.2 from SpeedUp), while Birds, like Noraml, sets it
        // back to 1.
        GameMgr.Instance.ChangeState(StateEventType.Dead);
        Assert.Equal(1.2f, music.pitch);
        GameMgr.Instance.ChangeState(StateEventType.Noraml);
        Assert.Equal(1f, music.pitch);
        GameMgr.Instance.ChangeState(StateEventType.SpeedDown);
        Assert.Equal(0.8f, music.pitch);
        GameMgr.Instance.ChangeState(StateEventType.Birds);
        Assert.Equal(1f, music.pitch);
    }

    [Fact]
    public void PlayerDeathEndsTheRoundAfterTwoSeconds()
    {
        Engine.Frame(1f / 30);
        GameMgr.Instance.GameInit();
        // The overlays are shown first, so the death can be seen to take them down along with the
        // bubble.
        UIMgr.Instance.ShowPanel<FastPanel>();
        UIMgr.Instance.ShowPanel<BirdsPanel>();
        EventCenter.Instance.EventTrigger(E_EventType.E_PlayerDead);
        Assert.False(Up("FastPanel") || Up("BirdsPanel") || Up("Bubble"));
        Assert.Equal(new Vector3(-6, 0, 0), GameObject.Find("Bubble_Dead").transform.position);
        // The round is expected to end between 1.9 s and 2.1 s after the hit.
        Run(1.9f);
        Assert.False(Up("GameEndPanel"));
        Run(0.2f);
        Assert.True(Up("GameEndPanel"));
        // The ended round freezes time and shows the cursor again.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void IsInCameraCountsTheEdgeAsInside()
    {
        // Half width = orthographicSize × aspect = 5 × 16/9 ≈ 8.89. The corner (-8.89, 5) counts
        // as inside; a point 0.01 past the right or bottom edge doesn't.
        float width = 5 * (16f / 9f);
        Assert.True(GameMgr.Instance.IsInCamera(new Vector3(-width, 5, 0)));
        Assert.False(GameMgr.Instance.IsInCamera(new Vector3(width + 0.01f, 0, 0)));
        Assert.False(GameMgr.Instance.IsInCamera(new Vector3(0, -5.01f, 0)));
    }

    [Fact]
    public void NormalWavesSpawnInTheSpawnAreaWithACoinEveryFewObjects()
    {
        // There is a single normal wave and a 100 s gap, so by 6.5 s one wave of 3 objects is out;
        // the test expects 1 coin with them.
        blockerMgr.totalNormalWaves = 1;
        blockerMgr.timeBetweenWaves = 100;
        Run(6.5f);
        BlockerBase[] spawned = Object.FindObjectsOfType<BlockerBase>();
        Assert.Equal(3, Count("Rock") + Count("Log"));
        Assert.Equal(1, Count("Coin"));
        // y within ±4 is the strip between upPos and downPos that Init lerps over.
        Assert.All(spawned, b => Assert.True(b.transform.position.z == 0 && Mathf.Abs(b.transform.position.y) <= 4));
    }

    [Fact]
    public void HardWavesFollowWithASpikeEachAndTheCoinCountCarriedOver()
    {
        // A view of half height 50, ten times the built one, keeps spawned objects in view so they
        // aren't destroyed before the count.
        Camera.main.orthographicSize = 50;
        blockerMgr.totalNormalWaves = 1;
        blockerMgr.timeBetweenWaves = 0.5f;
        blockerMgr.hardObjectsPerWave = 1;
        blockerMgr.hardTimeBetweenWaves = 100;
        // By 9 s the test expects the normal wave's 3 objects and 1 coin, then one hard wave of a
        // single Wall with its Spikes and a second coin.
        Run(9);
        Assert.Equal(3, Count("Rock") + Count("Log"));
        Assert.Equal(1, Count("Wall"));
        Assert.Equal(1, Count("Spikes"));
        Assert.Equal(2, Count("Coin"));
    }

    [Theory]
    [InlineData(1, "SpeedDownPanel", "SlowPanel", "speedDown", StateEventType.SpeedDown, "Cloud")]
    [InlineData(5, "SpeedUpPanel", "FastPanel", "speedUp", StateEventType.SpeedUp, "Comet")]
    [InlineData(0, "BirdsPanel", "BirdPanel", "fly", StateEventType.Birds, "Bird")]
    public void EverySecondWaveRunsAnEventThenPlayIsNormalAgain(int seed, string banner, string overlay, string sound, StateEventType state, string blocker)
    {
        // With no objects in a wave, the event's pick is the first random number.
        Random.InitState(seed);
        blockerMgr.objectsPerWave = 0;
        Camera.main.orthographicSize = 50;
        // By 1 s the overlay is not up yet; by 3 s the banner, overlay and event sound are up
        // while the state is still Noraml.
        Run(1);
        Assert.False(Up(overlay));
        Run(2);
        Assert.True(Up(banner) && Up(overlay));
        Assert.NotNull(Playing(sound));
        Assert.Equal(StateEventType.Noraml, GameMgr.Instance.State);
        // By 9 s the banner is gone, the state has switched and the event's 3 objects are out
        // (SpeedUpTotalObj, SpeedDownTotalObj and birdNum are each 3).
        Run(6);
        Assert.False(Up(banner));
        Assert.Equal(state, GameMgr.Instance.State);
        Assert.Equal(3, Count(blocker));
        // By 15.5 s a Reward has spawned and the overlay is still up.
        Run(6.5f);
        Assert.Equal(1, Count("Reward"));
        Assert.True(Up(overlay));
        // By 16.5 s the overlay is gone, the state is Noraml again and no hard wave has begun.
        Run(1);
        Assert.False(Up(overlay));
        Assert.Equal(StateEventType.Noraml, GameMgr.Instance.State);
        Assert.Equal(0, Count("Wall"));
    }

    [Fact]
    public void SpikeBurstSpreadsItsSpikesOverTime()
    {
        // With isStart false, a frame spawns nothing, so only SpawnSpike's spikes are counted.
        blockerMgr.isStart = false;
        Engine.Frame(1f / 30);
        Assert.Empty(Object.FindObjectsOfType<BlockerBase>());
        // StartCoroutine runs to the first yield at once, so one spike exists before any frame;
        // the second comes within 1.5 s and the third within 3.5 s.
        BlockerMgr.Instance.StartCoroutine(BlockerMgr.Instance.SpawnSpike(3, 3));
        Assert.Equal(1, Count("Spikes"));
        Run(1.5f);
        Assert.Equal(2, Count("Spikes"));
        Run(2);
        Assert.Equal(3, Count("Spikes"));
        // With 0 as its second argument, SpawnSpike adds no spike within a second.
        BlockerMgr.Instance.StartCoroutine(BlockerMgr.Instance.SpawnSpike(3, 0));
        Run(1);
        Assert.Equal(3, Count("Spikes"));
    }

    [Theory]
    [InlineData(StateEventType.Noraml, 1f)]
    [InlineData(StateEventType.SpeedUp, 1.2f)]
    [InlineData(StateEventType.SpeedDown, 0.8f)]
    public void BlockersMoveLeftAtTheStateSpeedUntilOutOfView(StateEventType state, float factor)
    {
        blockerMgr.isStart = false;
        GameMgr.Instance.ChangeState(state);
        BlockerBase prefab = blockerMgr.NormalBlockerList[0];
        // Init below moves it from Vector3.left to x 8.5, since upPos and downPos share that x.
        BlockerBase blocker = Object.Instantiate(prefab, Vector3.left, Quaternion.identity);
        blocker.Init(blockerMgr.upPos, blockerMgr.downPos);
        blocker.InitState();
        Engine.Frame(0.5f);
        // For example, in SpeedUp: 8.5 − 2 × 1.2 × 0.5 = 7.3, with Rock's default speed of 2;
        // ChangeState came before InitState, so the factor applies.
        Assert.Equal(8.5f - prefab.speed * factor * 0.5f, blocker.transform.position.x, 4);
        // Even at 0.8 × 2 = 1.6 units/s, 12 more seconds carry it about 19 units left, past -8.89,
        // so it is destroyed and compares equal to null.
        Run(12);
        Assert.True(blocker == null);
    }

    [Fact]
    public void PanelsAreShownOnceAndHidingOneNotUpDoesNothing()
    {
        // A second Show makes no second panel; hiding twice, or hiding a panel never shown, does
        // nothing; once a panel is hidden, Show makes a new one.
        UIMgr.Instance.ShowPanel<GamePanel>();
        UIMgr.Instance.ShowPanel<GamePanel>();
        Assert.Single(Object.FindObjectsOfType<GamePanel>());
        UIMgr.Instance.HidePanel<GamePanel>();
        UIMgr.Instance.HidePanel<GamePanel>();
        UIMgr.Instance.HidePanel<SlowPanel>();
        Assert.Empty(Object.FindObjectsOfType<GamePanel>());
        UIMgr.Instance.ShowPanel<GamePanel>();
        Assert.Single(Object.FindObjectsOfType<GamePanel>());
    }

    [Fact]
    public void VolumesApplyToWhatPlaysNowAndLater()
    {
        MusicMgr music = MusicMgr.Instance;
        music.ChangeBKMusicVolume(0.3f);
        music.PlayBKMusic("BGM");
        music.PlaySound("coin");
        music.ChangeSoundVolume(0.6f);
        music.PlaySound("fly");
        Assert.Equal(0.3f, Playing("BGM").volume);
        Assert.Equal(0.6f, Playing("coin").volume);
        Assert.Equal(0.6f, Playing("fly").volume);
        music.StopAllSounds();
        music.StopBKMusic();
        Assert.Null(Playing("BGM"));
        // Only the BKMusic source remains: StopAllSounds destroys each sound source, while
        // StopBKMusic just stops the music.
        Assert.Single(Object.FindObjectsOfType<AudioSource>());
    }
}
