/*
 * Builds the game's scene on the stub engine, then plays a scripted session and prints a line of
 * state each second. BuildScene adds the camera, GameMgr, a BlockerMgr wired to template blockers
 * and small wave settings, and the bubble; the tests call it too, after Engine.Reset. Main runs 2
 * s on the begin screen, calls GameInit as the start button would, and runs 45 s. It then triggers
 * E_PlayerDead as the bubble's hit would, runs 3 s more and reports the bubble and its death
 * effect. Run and Report share the static seconds counter, so the times keep counting across
 * phases.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene as the game's scene holds it, runs its frames, and
/// raises the player's input (the begin screen's start button, the bubble's hit).
/// </summary>
public static class Program
{
    public static void BuildScene()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        // The view's half width is orthographicSize × aspect = 5 × 16/9 ≈ 8.89, as the tests take
        // it, so the spawn points at x 8.5 start inside the view.
        camera.orthographicSize = 5;
        camera.aspect = 16f / 9f;

        new GameObject("GameMgr").AddComponent<GameMgr>();

        BlockerMgr blockerMgr = new GameObject("BlockerMgr").AddComponent<BlockerMgr>();
        blockerMgr.isStart = true;
        // BlockerBase.Init lerps between upPos and downPos, so every spawn starts at x 8.5 with y
        // between -4 and 4.
        blockerMgr.upPos = new GameObject("upPos").transform;
        blockerMgr.upPos.position = new Vector3(8.5f, 4, 0);
        blockerMgr.downPos = new GameObject("downPos").transform;
        blockerMgr.downPos.position = new Vector3(8.5f, -4, 0);
        blockerMgr.NormalBlockerList = new List<BlockerBase> { Prefab<BlockerBase>("Rock"), Prefab<BlockerBase>("Log") };
        blockerMgr.HardBlockerList = new List<BlockerBase> { Prefab<BlockerBase>("Wall") };
        blockerMgr.SpeedUpBlockers = new List<BlockerBase> { Prefab<BlockerBase>("Comet") };
        blockerMgr.SpeedDownBlockers = new List<BlockerBase> { Prefab<BlockerBase>("Cloud") };
        blockerMgr.coin = Prefab<BlockerBase>("Coin");
        blockerMgr.spikes = Prefab<BlockerBase>("Spikes");
        blockerMgr.reward = Prefab<BlockerBase>("Reward");
        blockerMgr.BirdSpawner = Prefab<BirdsSpawner>("BirdsSpawner");
        // The bird is set on the spawner template, and Instantiate copies field values, so each
        // spawner copy sends this same bird template.
        blockerMgr.BirdSpawner.bird = Prefab<BlockerBase>("Bird");
        blockerMgr.objectsPerWave = 3;
        blockerMgr.timeBetweenWaves = 1;
        blockerMgr.totalNormalWaves = 2;
        blockerMgr.hardObjectsPerWave = 3;
        blockerMgr.hardTimeBetweenWaves = 1;
        blockerMgr.eventTriggerWaves = 2;
        blockerMgr.coinPerObj = 2;
        blockerMgr.EventWaitForStartTime = 1;
        blockerMgr.rewardTime = 1;
        blockerMgr.SpeedUpTotalObj = 3;
        blockerMgr.SpeedDownTotalObj = 3;
        blockerMgr.SpeedDownTimeBetweenObj = 1;

        // The tests expect the Bubble_Dead effect at this same position after E_PlayerDead.
        new GameObject("Bubble").AddComponent<Bubbel>().transform.position = new Vector3(-6, 0, 0);
    }

    /// <summary>
    /// Each template is a named GameObject taken out of the scene, so it gets no Start or Update
    /// and isn't found. Copies keep its name, which Report and the tests count by.
    /// </summary>
    static T Prefab<T>(string name) where T : BlockerBase
    {
        return Engine.Prefab(new GameObject(name).AddComponent<T>());
    }

    static void Main()
    {
        BuildScene();
        Run(2);
        Debug.Log("-- start button --");
        GameMgr.Instance.GameInit();
        Run(45);
        Debug.Log("-- the bubble is hit --");
        EventCenter.Instance.EventTrigger(E_EventType.E_PlayerDead);
        Run(3);
        GameObject effect = GameObject.Find("Bubble_Dead");
        Debug.Log("Bubble " + (GameObject.Find("Bubble") == null ? "gone" : "still there") + ", Bubble_Dead effect at " + effect.transform.position);
    }

    static float seconds;

    // Frames of 1/30 s, with a line a second of what is up, playing and moving.
    static void Run(float time)
    {
        // Runs time × 30 frames, so Run(2) is 60 frames, and reports after every 30th. seconds
        // counts frames, but Engine.Frame scales each frame's deltaTime by Time.timeScale, so game
        // time stands still at timeScale 0 while seconds still grows.
        for (int frame = 1; frame <= time * 30; frame++)
        {
            Engine.Frame(1f / 30);
            if (frame % 30 == 0)
            {
                seconds++;
                Report();
            }
        }
    }

    static void Report()
    {
        GameMgr gameMgr = GameMgr.Instance;
        Debug.Log($"[{seconds} s] {gameMgr.State}, score {gameMgr.Score:F1}, coins {gameMgr.Coin}, timeScale {Time.timeScale}, cursor shown {Cursor.visible}");
        Debug.Log("  up: " + string.Join(", ", Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.GetType().Name).Where(n => n.EndsWith("Panel"))));
        Debug.Log("  playing: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => $"{s.clip.name} volume {s.volume} pitch {s.pitch}")));
        // Groups live blockers by the name their copies share with the template, e.g. "2 Rock, 1
        // Coin".
        Debug.Log("  spawned: " + string.Join(", ", Object.FindObjectsOfType<BlockerBase>().GroupBy(b => b.gameObject.name).Select(g => g.Count() + " " + g.Key)));
    }
}
