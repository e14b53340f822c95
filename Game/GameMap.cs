/*
 * Runs one level: it loads the named map, spawns the player and drives waves of monsters until all
 * waves are cleared or the player dies. Three coroutines share static state. coEnqueMonster turns
 * the current wave's spawn entries into scaled stats in monsterQueue. coDequeMonster spawns them
 * one per 0.1 s tick. coUpdateWave advances Wave once both flags are set and every listed monster
 * is dead. Static entry points route through the instance stored in Awake, so Load, Clear and
 * spawning need a GameMap that has already awoken. Setting Pause fires the registered listeners,
 * and each loop waits while it is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class GameMap : MonoBehaviour
{
    /// <summary>
    /// Holds fully scaled monster stats from coEnqueMonster until coDequeMonster spawns them; clear
    /// empties it.
    /// </summary>
    Queue<Unit.Stat> monsterQueue = new Queue<Unit.Stat>();
    /// <summary>
    /// Set in Awake; static methods such as Load, Clear, GenerateMonster and OnDeadUnit call
    /// through it.
    /// </summary>
    static GameMap self;

    public static MapBase Current;
    public static PlayerBase Player;
    public static PlayerBase OtherPlayer;

    public static string LevelName;
    public static EncInt Level;
    public static EncInt Wave;
    public static bool IsPlaying;
    public static bool IsPlayed = false;
    public static EncInt WaveCount;
    /// <summary>
    /// Counts down from PerfectTime in coTimer; the ratio of the two gives Score.
    /// </summary>
    public static EncFloat LeftTime;
    public static EncFloat PerfectTime;
    public static event System.Action<bool> OnCompleteLoad;
    public static event System.Action OnCompleteLevel;
    public static event System.Action OnCompleteWave;
    public static event System.Action OnGameOver;
    public static Mode mode = Mode.Single;

    public enum Mode
    {
        Single = 0,
        Multiplay = 1,
    }

    static bool _skip;
    static bool _isReload;
    static bool _pause;
    public static bool Pause{
        get{return _pause;}
        set
        {
            // Listeners fire only on a real change, and they run before _pause is updated, so a
            // listener that reads Pause still sees the old value.
            if (_pause != value)
            {
                if(value == true)
                {
                    for(int i=0;i<OnPauseList.Count;i++)
                    {
                        OnPauseList[i]();
                    }

                }else if(value == false)
                {
                    for(int i=0;i<OnResumeList.Count;i++)
                    {
                        OnResumeList[i]();
                    }

                }
            }
            _pause = value;
        }
    }

    public static List<System.Action> OnPauseList = new List<System.Action>();
    public static List<System.Action> OnResumeList = new List<System.Action>();
    /// <summary>
    /// Removing before adding keeps each delegate in the list once and moves a re-registered one to
    /// the end. Either argument may be null to register only one side.
    /// </summary>
    public static void RegistPauseListener(System.Action onPause, System.Action onResume)
    {
        if (onPause != null)
        {
            OnPauseList.Remove(onPause);
            OnPauseList.Add(onPause);
        }
        if (onResume != null)
        {
            OnResumeList.Remove(onResume);
            OnResumeList.Add(onResume);
        }
    }
    public static WorldInfo.Waves WaveInfo;
    /// <summary>
    /// Spawned monsters still alive; OnDeadUnit removes them. The wave-clear check and the range
    /// searches read this list.
    /// </summary>
    static List<Monster> monsterList = new List<Monster>();
    /// <summary>
    /// Keyed by instance id, so registering the same object twice is ignored; clear releases every
    /// entry.
    /// </summary>
    static Dictionary<int, Transform> objectList = new Dictionary<int,Transform>();

    /// <summary>
    /// These two flags are a handshake. Enqueue sets its flag when the wave has no GenCount left.
    /// Dequeue sets its flag when the queue stays empty for 3 s after that. coUpdateWave resets
    /// both to false, which releases both waiting loops into the next wave.
    /// </summary>
    static bool _AllMonstersEnquedToQ;
    static bool _AllMonstersDequedFromQ;
    static bool _isRandomShowTime;

    void Awake()
    {
        self = this;
    }

    void onCompleteLevel()
    {
        // Score is read from the remaining time before the user data is saved.
        LevelManager.SetScore(Level, Score);

        UserData.SaveAll();

        if (OnCompleteLevel != null)
        {
            OnCompleteLevel();
        }
    }

    void onCompleteWave()
    {
        // A skip request lasts only until the current wave ends.
        _skip = false;
        if (OnCompleteWave != null)
        {
            OnCompleteWave();
        }
    }

    public static void Skip()
    {
        _skip = true;
    }


    public static void ReLoad()
    {
        Clear();
        Load(LevelName, true);

        // load resets _isReload to false synchronously, so it is set back to true here.
        // coCreatePlayer reads it only after its frame yield, which is why OnCompleteLoad receives
        // true for a reload.
        _isReload = true;
    }
    public static void Load(string level,bool isRandomShowTime = true)
    {
        self.load(level, isRandomShowTime);
    }
    void load(string level, bool isRandomShowTime = true)
    {
        _isReload = false;

        StartCoroutine(coLoad(level, isRandomShowTime));
    }

    IEnumerator coLoad(string level, bool isRandomShowTime = true)
    {
        WaveInfo = WorldInfo.Get(level).Clone();

        GameObject mapObject = ObjectPool.Obtain(WaveInfo.mapName, null);

        if (mapObject == null)
        {
            Log.Error("Could not find map " + WaveInfo.mapName);
        }

        IsPlaying = true;
        
        // Waits one frame before parenting the map and starting the wave coroutines.
        yield return null;

        mapObject.transform.SetParent(transform);
        mapObject.transform.localPosition = Vector3.zero;
        Current = mapObject.GetComponent<MapBase>();

        LevelName = level;
        Level = LevelManager.StringToLevel(LevelName);

        Wave = 1;
        WaveCount = WaveInfo.Count;

        PerfectTime = WaveInfo.WaveTime;
        // Fallback of 30 seconds per wave; for example, 4 waves with no WaveTime gives 120
        // seconds.
        if (PerfectTime <= 0)
            PerfectTime = WaveInfo.Count * 30;

        LeftTime = PerfectTime;
        
        // Coroutines are started by name so clear can stop them by the same name. Stopping each
        // one first prevents a second load from running two copies.
        StopCoroutine("coTimer");
        StartCoroutine("coTimer");
        StopCoroutine("coEnqueMonster");
        StartCoroutine("coEnqueMonster", WaveInfo);
        StopCoroutine("coDequeMonster");
        StartCoroutine("coDequeMonster");
        StopCoroutine("coUpdateWave");
        StartCoroutine("coUpdateWave", WaveInfo);
        StartCoroutine("coCreatePlayer");

        _isRandomShowTime = isRandomShowTime;

        _skip = false;
        IsPlayed = true;

        // While a level is loaded, the Escape key opens the pause window.
        UI.OnEscapeKeyDown = pause;
    }
    public static void RegistObject(Transform obj)
    {
        if (objectList.ContainsKey(obj.GetInstanceID()) == false)
        {
            objectList.Add(obj.GetInstanceID(),obj);
        }
    }
    void pause()
    {
        UI.Show<UIOption>().IsPauseWindow = true;
        Pause = true;
        // Closing the option window resumes play.
        UI.Find<UIOption>().OnClose = ()=> {Pause = false;};
    }
    public static void Clear()
    {
        self.clear();
        System.GC.Collect();
    }

    void clear()
    {
        // The count is fixed before the loop and index 0 is taken each pass, as released children
        // leave this transform.
        for(int i=0, count = transform.childCount; i < count; ++i)
        {
            ObjectPool.Release(transform.GetChild(0).gameObject);
        }
        
        for(int i=0; i<monsterList.Count; ++i)
        {
            // Only active monsters are released; inactive ones are left alone.
            if(monsterList[i].gameObject.activeSelf)
            {
                ObjectPool.Release(monsterList[i].gameObject);
            }
        }

        monsterList.Clear();
        monsterQueue.Clear();

        StopCoroutine("coTimer");
        StopCoroutine("coDequeMonster");
        StopCoroutine("coEnqueMonster");
        StopCoroutine("coUpdateWave");
        StopCoroutine("coGameOver");

        // Kills pending delayed spawns, which GenerateMonster tags with this gameObject as their
        // id.
        DOTween.Kill(self.gameObject);
        
        ObjectPool.Release(Player.gameObject);

        foreach(var obj in objectList)
        {
            ObjectPool.Release(obj.Value.gameObject);
        }
        objectList.Clear();
        ObjectPool.Release(Current.gameObject);
        // The Escape handler is reset only if it still points to this map's pause method.
        if(UI.OnEscapeKeyDown == pause)
        {
            Pause = false;
            UI.OnEscapeKeyDown = null;
        }

        OnPauseList.Clear();
        OnResumeList.Clear();

        IsPlaying = false;
    }

    IEnumerator coCreatePlayer()
    {
        yield return null;
        // The pool key is the character class name.
        PlayerBase player = ObjectPool.Obtain(Character.Current.Class.ToString()).GetComponent<PlayerBase>();
        player.linkData(Character.Current);
        player.skill.resetAllCoolDown();
        player.transform.SetParent(self.transform);
        player.transform.localPosition = Vector3.zero;

        // Snaps the player onto the map's ground height at its x position.
        float groundY = Current.GetComponent<MapBase>().getGround(player.transform.position.x);
        player.transform.position = new Vector3(player.transform.position.x, groundY, player.transform.position.z);

        GameCamera.FollowTarget = player.transform;



        if(OnCompleteLoad != null)
        {
            OnCompleteLoad(_isReload);
        }
    }

    IEnumerator coGameOver()
    {
        // Waits 1.5 seconds after the player dies, then keeps waiting while paused, before showing
        // the game-over UI.
        yield return new WaitForSeconds(1.5f);
        
        while(Pause)
        {
            yield return null;
        }   

        if(OnGameOver != null){
            OnGameOver();
        }
        UI.Show<UIGameOver>();
    }

    IEnumerator coTimer()
    {
        while(true)
        {
            if(Pause)
            {
                yield return null;
            }
            else
            {
                LeftTime -= Time.deltaTime;
                // The countdown stops at zero but does not end the level; LeftTime can end
                // slightly below zero, which Score treats as the lowest grade.
                if (LeftTime <= 0)
                {
                    break;
                }
                yield return null;
            }

        }
        
    }


    IEnumerator coUpdateWave(WorldInfo.Waves waves)
    {
        _AllMonstersEnquedToQ = false;
        _AllMonstersDequedFromQ = false;

        int waveCount = waves.Count;
        while (true)
        {
            // Polls every 0.1 seconds, plus any paused time.
            yield return new WaitForSeconds(0.1f);
            while(Pause)
            {
                yield return null;
            }

            if(Pause == false)
            {
                if (_AllMonstersDequedFromQ && _AllMonstersEnquedToQ)
                {
                    bool isAllDead = true;
                    for (int i = 0; i < monsterList.Count; ++i)
                    {
                        if (monsterList[i].HP > 0)
                        {
                            isAllDead = false;
                        }
                    }

                    if (isAllDead)
                    {
                        Wave++;
                        // For example, with 3 waves, clearing the third makes Wave 4. The level
                        // then completes after 1.5 seconds. Otherwise the flags reset and the next
                        // wave begins.
                        if (waveCount < Wave)
                        {
                            yield return new WaitForSeconds(1.5f);
                            while(Pause)
                            {
                                yield return null;
                            }
                            
                            onCompleteLevel();
                            break;
                        }
                        else
                        {
                            _AllMonstersDequedFromQ = _AllMonstersEnquedToQ = false;
                            onCompleteWave();
                        }

                    }
                }
            }
            
        }
        // Once the level is complete, the spawning loops are stopped.
        StopCoroutine("coDequeMonster");
        StopCoroutine("coEnqueMonster");

    }

    IEnumerator coEnqueMonster(WorldInfo.Waves waves)
    {
        _AllMonstersEnquedToQ = false;
        while (true)
        {
            // Wave is 1-based, while the wave data is indexed from 0.
            int waveIndex = Wave - 1;
            int count = waves[waveIndex].Count;

            // The wave counts as fully enqueued when no entry has GenCount left. In that case the
            // loop parks until coUpdateWave clears the flag for the next wave.
            _AllMonstersEnquedToQ = true;
            for (int mon = 0; mon < count; ++mon)
            {
                if (waves[waveIndex][mon].GenCount > 0)
                {
                    _AllMonstersEnquedToQ = false;
                    break;
                }
            }
            if(_AllMonstersEnquedToQ)
            {
                while (_AllMonstersEnquedToQ)
                {
                    yield return null;
                }
            }

            // Spawning halts while the player is dead or not yet created.
            while (Pause || Player == null || Player.HP <= 0)
            {
                yield return null;
            }            
            if(Pause == false)
            {
                // 지금 웨이브에 있는 몬스터들 한마리씩 소환
                for (int i = 0; i < count; ++i)
                {
                    WorldInfo.MonsterGenInfo mon = waves[waveIndex][i];

                    if (mon.GenCount <= 0)
                    {
                        continue;
                    }

                    // Delay counts down in 0.1 steps, one per tick, before the cooldown starts
                    // accumulating. A skip bypasses both Delay and CoolTime.
                    if (mon.Delay > 0 && _skip == false)
                    {
                        mon.Delay -= 0.1f;
                    }
                    else
                    {
                        mon.CurerntTime += 0.1f;
                        if (mon.CoolTime <= mon.CurerntTime || _skip == true)
                        {
                            mon.CurerntTime = 0;
                            if (_isRandomShowTime)
                            {
                                // With random show time on, the next cooldown starts between -0.5
                                // and 0.5 instead of 0, which jitters the spacing between spawns.
                                mon.CurerntTime = MathUtil.random(-0.5f, 0.5f);
                            }

                            // Up to GenCountPerTick monsters are enqueued per trigger. The loop
                            // stops early when the entry's GenCount runs out.
                            for (int genCount = 0; genCount < mon.GenCountPerTick; ++genCount)
                            {
                                Unit.Stat stat = UnitInfo.GetInfo(mon.Code).Clone();

                                stat.Code = mon.Code;
                                
                                if (mon.IsOverride)
                                {
                                    stat.HP = mon.Override.HP;
                                    stat.Damage = mon.Override.Damage;
                                    stat.EXP = mon.Override.EXP;
                                    stat.Gold = mon.Override.Gold;

                                }

                                // Scaling grows linearly with the wave number. For example, HP 100
                                // with HPPerWave 0.2 on wave 3 gives 100 + 100 × 0.4 = 140, and
                                // MaxHP is set to the same value.
                                stat.MaxHP = stat.HP = stat.HP + (stat.HP * (waves.difficult.HPPerWave * (Wave - 1)));
                                stat.Damage = stat.Damage + (stat.Damage * (waves.difficult.DamagePerWave * (Wave - 1)));
                                
                                // Results are truncated to int. For example, EXP 10 with
                                // ExpPerWave 0.15 on wave 2 gives 11.5, which becomes 11.
                                stat.EXP = (int)(stat.EXP + (stat.EXP * (waves.difficult.ExpPerWave * (Wave - 1))));
                                stat.Gold = (int)(stat.Gold + (stat.Gold * (waves.difficult.GoldPerWave * (Wave - 1))));

                                monsterQueue.Enqueue(stat);
                                mon.GenCount--;
                                if (mon.GenCount <= 0)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    
                }

                // The 0.1 s tick matches the 0.1 steps used for Delay and CurerntTime.
                yield return new WaitForSeconds(0.1f);
            }
            
        }
    }

    IEnumerator coDequeMonster()
    {
        _AllMonstersDequedFromQ = false;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            while (Pause || Player.HP <= 0)
            {
                yield return null;
            }            
            if(Pause == false)
            {
                if (monsterQueue.Count > 0)
                {
                    if (_isRandomShowTime)
                    {
                        Unit.Stat stat = monsterQueue.Dequeue();
                        GenerateMonster(stat, MathUtil.random(0, 1f));
                    }
                    else
                    {
                        GenerateMonster(monsterQueue.Dequeue(), 0);
                    }

                }
                // After the queue empties, it waits 3 s and checks again before setting the flag,
                // then parks until coUpdateWave clears it.
                if (_AllMonstersEnquedToQ && monsterQueue.Count <= 0)
                {
                    yield return new WaitForSeconds(3f);
                    if (monsterQueue.Count == 0)
                    {
                        _AllMonstersDequedFromQ = true;
                        while (_AllMonstersDequedFromQ)
                        {
                            yield return null;
                        }
                    }
                }
            }
            
        }
    }

    public static void GenerateMonster(Unit.Stat unitStat, float delay)
    {
        // The delayed call is tagged with this gameObject's id so clear can kill it through
        // DOTween.Kill.
        DOVirtual.DelayedCall(delay, ()=>{ GenerateMonster(unitStat);}).SetId(self.gameObject);
    }
    public static Monster GenerateMonster(Unit.Stat unitStat)
    {
        GameObject genObject = ObjectPool.Obtain(unitStat.Code.ToString());
        genObject.transform.SetParent(self.transform);

        Monster gen = genObject.GetComponent<Monster>();

        gen.applyStat(unitStat);
        if (Current != null)
        {
            Current.onGenerateMonster(gen, 0);
        }

        // Pooled objects can come back as the same Monster, so it is removed before being added to
        // avoid a duplicate entry.
        monsterList.Remove(gen);
        monsterList.Add(gen);
        return gen;
    }

    public static void OnDeadUnit(Monster monster)
    {
        monsterList.Remove(monster);
    }

    public static void OnDeadUnit(PlayerBase player)
    {
        // A player's death starts the delayed game-over sequence.
        self.StartCoroutine("coGameOver");
    }

    public static void OnDeadUnit(Unit unit)
    {
        if (unit is Monster)
        {
            OnDeadUnit((unit as Monster));
        }
        else
        {
            // Any unit that is not a Monster is handled as a PlayerBase.
            OnDeadUnit((unit as PlayerBase));
        }
    }


    public static int Score
    {
        get
        {
            float percent = LeftTime / PerfectTime;
            // For example, with PerfectTime 120: 70 seconds left is about 0.58, giving 3; 30
            // seconds left gives 2; zero or less gives 1.
            return percent >= 0.5f ? 3 : percent > 0f ? 2 : 1;
        }
    }

    public static T FindMonsterRange<T>(Vector3 pos, float range) where T : Unit
    {
        return FindMonsterRange<T>(pos, 0, range, Vector3.zero);
    }

    public static T FindMonsterRange<T>(Vector3 pos, float range, Vector3 findDirection) where T : Unit
    {
        return FindMonsterRange<T>(pos, 0, range, findDirection);
    }
    public static T FindMonsterRange<T>(Vector3 pos, float minRange, float maxRange) where T:Unit
    {
        return FindMonsterRange<T>(pos, minRange, maxRange, Vector3.zero);
    }
        /// <summary>
        /// 주어진 좌표로부터 일정거리내의 가장 가까운 몬스터를 찾는다.
        /// </summary>
    public static T FindMonsterRange<T>(Vector3 pos, float minRange, float maxRange, Vector3 findDirection) where T : Unit
    {
        Unit result = null;
        float nearestDistance = 9999999.0f;
        for (int i = 0; i < monsterList.Count; ++i)
        {
            if (monsterList[i] is T)
            {
                if (monsterList[i].HP > 0)
                {
                    // Right when the monster lies at a greater x than pos, otherwise left; this is
                    // compared against findDirection.
                    Vector3 direction = pos.x < monsterList[i].transform.position.x ? Vector3.right : Vector3.left;

                    float distance = pos.Distance(monsterList[i].transform.position);
                    // minRange is exclusive and maxRange is inclusive. A findDirection of
                    // Vector3.zero accepts monsters on either side.
                    if (distance < nearestDistance && minRange < distance && distance <= maxRange)
                    {
                        if(findDirection == Vector3.zero || direction == findDirection)
                        {
                            nearestDistance = distance;
                            result = monsterList[i];
                        }

                    }
                }
            }

        }
        if (result == null)
        {
            return null;
        }

        return result as T;
    }

    public static List<Unit> FindMonstersRange(Vector3 pos, float maxRange, bool onlyX = false)
    {
        List<Unit> result = new List<Unit>();
        for (int i = 0; i < monsterList.Count; ++i)
        {
            if (monsterList[i].HP > 0)
            {
                float distance = 0;
                if(onlyX)
                {
                    // With onlyX, only the horizontal distance is compared.
                    distance = pos.DistanceX(monsterList[i].transform.position);
                }
                else
                {
                    distance = pos.Distance(monsterList[i].transform.position);
                }

                if (distance <= maxRange)
                {
                    result.Add(monsterList[i]);
                }
            }
		}
        return result;
    }

    public static Unit AnyMonster
    {
        get
        {
            if (monsterList.Count > 0)
            {
                // Picks an entry from the live list at random; returns null when the list is
                // empty.
                return monsterList[MathUtil.random(0, monsterList.Count - 1)];
            }
            return null;
        }
    }

    public static int LeftMonsterCount
    {
        // Counts monsters still in the list, not the ones waiting in the queue.
        get{ return monsterList.Count; }
    }
}
