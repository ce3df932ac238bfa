/*
 * Holds the run state: the current StateEventType, a time-based score and a coin count. Start
 * shows the begin panel, listens for player death and plays ambient music. GameInit resets the run
 * and caches the background AudioSource, which ChangeState uses to set music pitch per state. On
 * death, panels are hidden and the bubble is destroyed with a particle effect; after two seconds
 * time freezes and the end panel appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public enum StateEventType
{
    Noraml,   // 正常状态
    SpeedUp,  // 加速状态
    SpeedDown,// 减速状态
    Birds,// 飞行
    Dead,

}
public class GameMgr : SingletonMono<GameMgr>
{

    public StateEventType State;


    private float score;

    /// <summary>
    /// Seconds survived, raised by Time.deltaTime each frame, so it stops growing once timeScale is
    /// 0.
    /// </summary>
    public float Score { get => score; private set => score = value; }

    public int Coin;

    public Animator FastAnimator;

    private AudioSource BKAudioSource;

    void Awake()
    {


    }


    void Start()
    {
        UIMgr.Instance.ShowPanel<BeginPanel>();
        EventCenter.Instance.AddEventListener(E_EventType.E_PlayerDead, OnPlayerDead);
        MusicMgr.Instance.PlayBKMusic("waves-and-seagulls");
    }

    public void ClearScore()
    {
        Coin = 0;
        Score = 0;
    }


    public void GameInit()
    {
        State = StateEventType.Noraml;
        ChangeState(State);
        Time.timeScale = 1;
        ClearScore();
        print("初始化");
        UIMgr.Instance.ShowPanel<GamePanel>();
        UIMgr.Instance.HidePanel<BeginPanel>();
        MusicMgr.Instance.PlayBKMusic("BGM");
        MusicMgr.Instance.ChangeBKMusicVolume(0.5f);
        MusicMgr.Instance.ChangeSoundVolume(0.8f);
        Cursor.visible = false;
        // The ChangeState call above runs before this lookup, so on the first GameInit it sets
        // only State and leaves pitch unchanged.
        BKAudioSource = GameObject.Find("BKMusic").GetComponent<AudioSource>();
    }

    void OnPlayerDead()
    {
        Debug.Log("Dead");
        UIMgr.Instance.HidePanel<FastPanel>();
        UIMgr.Instance.HidePanel<SlowPanel>();
        UIMgr.Instance.HidePanel<BirdPanel>();
        UIMgr.Instance.HidePanel<BirdsPanel>();
        UIMgr.Instance.HidePanel<SpeedDownPanel>();
        UIMgr.Instance.HidePanel<SpeedUpPanel>();
        StartCoroutine(PlayerDeadCo());
    }

    IEnumerator PlayerDeadCo()
    {
        Bubbel bubbel = GameObject.Find("Bubble").GetComponent<Bubbel>();
        MusicMgr.Instance.StopBKMusic();
        MusicMgr.Instance.StopAllSounds();
        ChangeState(StateEventType.SpeedDown);
        MusicMgr.Instance.PlaySound("dead");
        ParticleMgr.Instance.PlayParticle("Bubble_Dead", bubbel.transform.position);
        Destroy(bubbel.gameObject);
        // Scaled time is used here, so timeScale is zeroed only after this wait has completed.
        yield return new WaitForSeconds(2);
        Time.timeScale = 0;
        Cursor.visible = true;
        UIMgr.Instance.ShowPanel<GameEndPanel>();
        StopAllCoroutines();
    }


    void Update()
    {
        // During the first 0.3 seconds after startup, score and coins are forced to 0 every frame.
        if (Time.time < 0.3f)
        {
            score = 0;
            Coin = 0;
        }

        AddScore();
    }


    public void ChangeState(StateEventType State)
    {
        this.State = State;
        if (BKAudioSource == null)
            return;



        switch (this.State)
        {
            case StateEventType.Noraml:
                BKAudioSource.pitch = 1;
                break;
            case StateEventType.SpeedUp:
                BKAudioSource.pitch = 1.2f;
                break;
            case StateEventType.SpeedDown:
                BKAudioSource.pitch = 0.8f;
                break;
            case StateEventType.Birds:
                BKAudioSource.pitch = 1;
                break;
            case StateEventType.Dead:

                break;
            default:
                break;
        }

        Debug.Log("现在的状态" + State);
    }

    void AddScore()
    {
        Score += Time.deltaTime;
    }

    /// <summary>
    /// Compares against a view centred on the world origin, ignoring the camera's position. For
    /// example, size 5 and aspect 1.6 accept |x| up to 8 and |y| up to 5, inclusive.
    /// </summary>
    public bool IsInCamera(Vector3 objectWorldPosition)
    {
        // 摄像机视野边界
        float cameraHeight = Camera.main.orthographicSize;
        float cameraWidth = cameraHeight * Camera.main.aspect;

        // 判断对象是否在摄像机视野内
        if (Mathf.Abs(objectWorldPosition.x) > cameraWidth || Mathf.Abs(objectWorldPosition.y) > cameraHeight)
        {
            // 物体不在视野内
            return false;
        }
        else
        {
            return true;
        }
    }

    public void ShowFast()
    {

    }
}
