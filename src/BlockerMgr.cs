/*
 * Spawns obstacles as a chain of coroutines. Start launches the normal waves when isStart is set.
 * Those waves spawn random prefabs from NormalBlockerList, then hand off to an endless hard-wave
 * loop that uses HardBlockerList plus spikes. Both loops share currentWave and nowSpawnObjNum, so
 * the wave count and the coin counter carry over from normal to hard waves. Every
 * eventTriggerWaves waves the loop picks a speed-up, speed-down or bird event and waits for it to
 * finish. Each spawned BlockerBase gets the upPos and downPos transforms through Init, followed by
 * InitState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockerMgr : MonoBehaviour
{
    /// <summary>
    /// Holds the first BlockerMgr to run Awake; later instances do not replace it.
    /// </summary>
    private static BlockerMgr instance;


    /// <summary>
    /// Returns the instance recorded in Awake, which stays null until some BlockerMgr has run
    /// Awake.
    /// </summary>
    public static BlockerMgr Instance { get => instance; private set { } }


    [Header("生成物体区域")]
    public Transform upPos;
    public Transform downPos;


    [Header("事件触发波数")]
    public float eventTriggerWaves;
    private float nowWaves;

    [Header("高速配置")]
    public List<BlockerBase> SpeedUpBlockers;
    public int SpeedUpTotalObj = 5;
    public float SpeedupTimeBetweenObjects = 1f;

    [Header("低速配置")]
    public List<BlockerBase> SpeedDownBlockers;

    public int SpeedDownTotalObj;
    public float SpeedDownTimeBetweenObj;


    [Header("奖励房间配置")]
    public float rewardTime;

    [Header("特殊生成物体")]
    public BlockerBase coin;
    public BlockerBase spikes;
    public BirdsSpawner BirdSpawner;
    public BlockerBase reward;


    [Header("特殊生成物体数据")]
    public float coinPerObj;
    /// <summary>
    /// Delay at the start of each event coroutine, before any panel or sound.
    /// </summary>
    public float EventWaitForStartTime;


    [Header("初级难度物体")]
    public List<BlockerBase> NormalBlockerList;
    /// <summary>
    /// Obstacles spawned since the last coin. It is not reset when play moves from normal to hard
    /// waves.
    /// </summary>
    private float nowSpawnObjNum;

    [Header("高级难度物体")]
    public List<BlockerBase> HardBlockerList;
    private int hardBlockerNum;

    [Header("初级难度数据")]
    public int objectsPerWave = 5;
    public float timeBetweenObjects = 1f;
    public float timeBetweenWaves = 3f;
    public int totalNormalWaves = 3;

    [Header("高级难度数据")]
    public int hardObjectsPerWave;
    public float hardTimeBetweenObjects = 1f;
    public float hardTimeBetweenWaves = 3f;
    /// <summary>
    /// Incremented at the start of each wave, so it is 1-based. With totalNormalWaves 3, the first
    /// hard wave is wave 4.
    /// </summary>
    private int currentWave = 0;
    private List<IEnumerator> EventList = new List<IEnumerator>();
    [Header("测试用，是否开启生成")]
    public bool isStart;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        if (!isStart)
        {
            return;
        }
        // 启动波次生成
        StartCoroutine(SpawnNormalWaves());
    }

    // 波次生成协程
    IEnumerator SpawnNormalWaves()
    {
        // Runs totalNormalWaves times; a value of 0 or less goes straight to the hard waves.
        while (currentWave < totalNormalWaves)
        {
            currentWave++;
            Debug.Log("Wave " + currentWave + " started!");

            // 每波生成一批物体
            for (int i = 0; i < objectsPerWave; i++)
            {
                SpawnObject(NormalBlockerList);

                // Float Random.Range includes both ends, so with timeBetweenObjects 1 the delay
                // lies between 0 and 2 seconds.
                float timeWait = Random.Range(timeBetweenObjects - 1f, timeBetweenObjects + 1f);
                nowSpawnObjNum++;
                if (nowSpawnObjNum >= coinPerObj)
                {
                    // The coin appears halfway through the delay, so it lands between this
                    // obstacle and the next.
                    StartCoroutine(SpawnCoin(timeWait / 2));
                    nowSpawnObjNum = 0;
                }
                yield return new WaitForSeconds(timeWait);
            }

            Debug.Log("Wave " + currentWave + " ended!");


            // In normal waves the event runs before the timeBetweenWaves pause.
            if (currentWave % eventTriggerWaves == 0)
            {
                // Integer Random.Range excludes the upper bound, so this gives 0, 1 or 2 with
                // roughly equal chance.
                int eventIndex = Random.Range(0, 3);
                Coroutine co;
                if (eventIndex == 0)
                {
                    co = StartCoroutine(SpeedDown());
                }
                else if (eventIndex == 1)
                {
                    co = StartCoroutine(SpeedUp());
                }
                else
                {
                    co = StartCoroutine(SpawnBird());
                }
                // Holds the wave loop until the event, including its nested SpawnCoins reward
                // phase, has completed.
                yield return co;
                StopCoroutine(co);
            }
            // 等待下一波
            yield return new WaitForSeconds(timeBetweenWaves);
        }
        Debug.Log("简单波数完成");

        // The normal coroutine starts the hard one and then ends.
        StartCoroutine(SpawnHardWaves());
    }

    IEnumerator SpawnHardWaves()
    {
        // Never exits by itself; it ends only when this component's coroutines are stopped or its
        // object is disabled or destroyed.
        while (true)
        {
            currentWave++;
            Debug.Log("Wave " + currentWave + " started!");

            // 每波生成一批物体
            for (int i = 0; i < hardObjectsPerWave; i++)
            {
                SpawnObject(HardBlockerList);
                float timeWait = Random.Range(hardTimeBetweenObjects - 1f, hardTimeBetweenObjects + 1f);
                nowSpawnObjNum++;
                if (nowSpawnObjNum >= coinPerObj)
                {
                    StartCoroutine(SpawnCoin(timeWait / 2));
                    nowSpawnObjNum = 0;
                }
                // Every hard obstacle also queues a spike halfway through the delay, alongside any
                // coin.
                StartCoroutine(SpawnSpike(timeWait / 2));
                yield return new WaitForSeconds(timeWait);
            }

            Debug.Log("Wave " + currentWave + " ended!");
            // 等待下一波
            yield return new WaitForSeconds(hardTimeBetweenWaves);

            // Unlike normal waves, the hard-wave pause comes before the event check.
            if (currentWave % eventTriggerWaves == 0)
            {
                int eventIndex = Random.Range(0, 3);
                Coroutine co;
                if (eventIndex == 0)
                {
                    co = StartCoroutine(SpeedDown());
                }
                else if (eventIndex == 1)
                {
                    co = StartCoroutine(SpeedUp());
                }
                else
                {
                    co = StartCoroutine(SpawnBird());
                }
                yield return co;
                StopCoroutine(co);
            }
        }
    }

    /// <summary>
    /// Spawns at this manager's position, not at a random point.
    /// </summary>
    IEnumerator SpawnCoin(float time)
    {
        yield return new WaitForSeconds(time);
        BlockerBase blocker = Instantiate(coin, transform.position, Quaternion.identity);
        blocker.Init(upPos, downPos);
        blocker.InitState();
    }

    public IEnumerator SpawnSpike(float time)
    {
        yield return new WaitForSeconds(time);

        BlockerBase blocker = Instantiate(spikes, transform.position, Quaternion.identity);
        blocker.Init(upPos, downPos);
        blocker.InitState();
    }
    /// <summary>
    /// Spreads num spikes over time: the first appears at once, then one every time/num seconds.
    /// For example, time 3 and num 3 spawn at 0, 1 and 2 seconds, and the coroutine finishes at 3.
    /// A num of 0 or less spawns nothing.
    /// </summary>
    public IEnumerator SpawnSpike(float time, float num)
    {
        int spawnedNum = 0;

        while (spawnedNum < num)
        {
            BlockerBase blocker = Instantiate(spikes, transform.position, Quaternion.identity);
            blocker.Init(upPos, downPos);
            blocker.InitState();
            yield return new WaitForSeconds(time / num);
            spawnedNum++;
        }
    }

    /// <summary>
    /// Reward phase closing each event. After a fixed 6 seconds one reward prefab appears, then the
    /// coroutine holds for rewardTime, so the caller's later steps wait that long too.
    /// </summary>
    IEnumerator SpawnCoins()
    {
        yield return new WaitForSeconds(6);

        // 生成物体
        BlockerBase blocker = Instantiate(reward, transform.position, Quaternion.identity);
        blocker.Init(upPos, downPos);
        blocker.InitState();

        yield return new WaitForSeconds(rewardTime);
    }

    // 生成单个物体
    void SpawnObject(List<BlockerBase> BlockerList)
    {
        // 随机生成位置
        Vector3 spawnPos = new Vector3(Random.Range(-5f, 5f), 1, Random.Range(-5f, 5f));

        // 随机选择一个物体类型
        int randomIndex = Random.Range(0, BlockerList.Count);

        // 生成物体
        BlockerBase blocker = Instantiate(BlockerList[randomIndex], spawnPos, Quaternion.identity);
        // The random x and z between -5 and 5 at height 1 serve only as the instantiation point.
        // An empty list makes the index lookup throw.
        blocker.Init(upPos, downPos);
        blocker.InitState();
    }

    /// <summary>
    /// Waits, shows the announcement and fast overlay with a sound, and hides the announcement
    /// after 4 seconds. It then switches GameMgr to SpeedUp, spawns SpeedUpTotalObj obstacles, runs
    /// the reward phase, and finally hides the overlay and returns to Noraml.
    /// </summary>
    IEnumerator SpeedUp()
    {
        yield return new WaitForSeconds(EventWaitForStartTime);
        UIMgr.Instance.ShowPanel<SpeedUpPanel>();
        UIMgr.Instance.ShowPanel<FastPanel>();
        MusicMgr.Instance.PlaySound("speedUp");
        yield return new WaitForSeconds(4);
        UIMgr.Instance.HidePanel<SpeedUpPanel>();
        GameMgr.Instance.ChangeState(StateEventType.SpeedUp);


        for (int i = 0; i < SpeedUpTotalObj; i++)
        {
            SpawnObject(SpeedUpBlockers);
            yield return new WaitForSeconds(SpeedupTimeBetweenObjects);
        }

        yield return StartCoroutine(SpawnCoins());

        UIMgr.Instance.HidePanel<FastPanel>();
        GameMgr.Instance.ChangeState(StateEventType.Noraml);
    }

    /// <summary>
    /// Follows the SpeedUp sequence but uses the slow panels, SpeedDownBlockers and the SpeedDown
    /// state. SpeedDownTotalObj has no initializer, so unless set it is 0 and no obstacles spawn.
    /// </summary>
    IEnumerator SpeedDown()
    {
        yield return new WaitForSeconds(EventWaitForStartTime);

        UIMgr.Instance.ShowPanel<SpeedDownPanel>();
        UIMgr.Instance.ShowPanel<SlowPanel>();
        MusicMgr.Instance.PlaySound("speedDown");
        yield return new WaitForSeconds(4);
        UIMgr.Instance.HidePanel<SpeedDownPanel>();
        GameMgr.Instance.ChangeState(StateEventType.SpeedDown);


        for (int i = 0; i < SpeedDownTotalObj; i++)
        {
            SpawnObject(SpeedDownBlockers);
            yield return new WaitForSeconds(SpeedDownTimeBetweenObj);
        }

        yield return StartCoroutine(SpawnCoins());

        UIMgr.Instance.HidePanel<SlowPanel>();
        GameMgr.Instance.ChangeState(StateEventType.Noraml);
    }

    /// <summary>
    /// Instead of spawning obstacles directly, creates one BirdsSpawner at this manager's position
    /// and waits for its bird coroutine before the reward phase.
    /// </summary>
    IEnumerator SpawnBird()
    {
        yield return new WaitForSeconds(EventWaitForStartTime);

        UIMgr.Instance.ShowPanel<BirdsPanel>();
        UIMgr.Instance.ShowPanel<BirdPanel>();
        MusicMgr.Instance.PlaySound("fly");
        yield return new WaitForSeconds(4);
        UIMgr.Instance.HidePanel<BirdsPanel>();
        GameMgr.Instance.ChangeState(StateEventType.Birds);

        BirdsSpawner blocker = Instantiate(BirdSpawner, transform.position, Quaternion.identity);
        blocker.Init(upPos, downPos);
        blocker.InitState();


        // Started through this manager's StartCoroutine, so the bird coroutine belongs to this
        // component, not to the spawner.
        yield return StartCoroutine(blocker.SpawnBird());

        yield return StartCoroutine(SpawnCoins());

        GameMgr.Instance.ChangeState(StateEventType.Noraml);
        UIMgr.Instance.HidePanel<BirdPanel>();
    }
}
