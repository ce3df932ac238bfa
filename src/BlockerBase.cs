using UnityEngine;

/// <summary>
/// Every spawned object: starts in the spawn area, moves left at a speed scaled by the game state,
/// and is destroyed once out of view.
/// </summary>
public class BlockerBase : MonoBehaviour
{
    [Header("移动速度")]
    public float speed = 2f;
    private float nowSpeed;

    protected Transform upPos;
    protected Transform downPos;

    public void Init(Transform upPos, Transform downPos)
    {
        this.upPos = upPos;
        this.downPos = downPos;
        transform.position = Vector3.Lerp(upPos.position, downPos.position, Random.Range(0f, 1f));
    }

    public void InitState()
    {
        switch (GameMgr.Instance.State)
        {
            case StateEventType.SpeedUp:
                nowSpeed = speed * 1.2f;
                break;
            case StateEventType.SpeedDown:
                nowSpeed = speed * 0.8f;
                break;
            default:
                nowSpeed = speed;
                break;
        }
    }

    void Update()
    {
        transform.position += Vector3.left * nowSpeed * Time.deltaTime;
        if (!GameMgr.Instance.IsInCamera(transform.position))
        {
            Destroy(gameObject);
        }
    }
}
