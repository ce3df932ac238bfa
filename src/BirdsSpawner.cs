using System.Collections;
using UnityEngine;

/// <summary>
/// Sends birdNum birds into its own spawn area, timeBetweenBirds apart, then ends.
/// </summary>
public class BirdsSpawner : BlockerBase
{
    [Header("鸟配置")]
    public BlockerBase bird;
    public int birdNum = 3;
    public float timeBetweenBirds = 1f;

    public IEnumerator SpawnBird()
    {
        for (int i = 0; i < birdNum; i++)
        {
            BlockerBase blocker = Instantiate(bird, transform.position, Quaternion.identity);
            blocker.Init(upPos, downPos);
            blocker.InitState();
            yield return new WaitForSeconds(timeBetweenBirds);
        }
    }
}
