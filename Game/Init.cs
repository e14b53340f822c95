/*
 * Runs the one-time startup setup on the first Awake, then starts two coroutines: one starts the
 * social and analytics SDKs, the other counts play time. Static flags keep both from repeating
 * when later Init components awake. The play-time counter goes up once a second except while the
 * main, cloud save/load or option screen is in front.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.Cloud.Analytics;
using System;

public class Init : MonoBehaviour
{
    static bool _inited;
    static bool _networked;

    void Awake()
    {
        if (!_inited)
            init();
        if (!_networked) {
            StartCoroutine(coNetwork());
            StartCoroutine(coPlayTime());
        }
    }

    public static void init()
    {
        _inited = true;
        Application.targetFrameRate = 60;
        DOTween.Init().SetCapacity(10000, 10000);
        DOTween.defaultEaseType = Ease.Linear;
        AD.Init();
        DB.Open();
        Inventory.Load();
        Inventory.BagSize = 25;
        // Three bags of slots: 25 * 3 = 75.
        Inventory.Size = Inventory.BagSize * 3;
        ItemInfo.Init();
        UnitInfo.Init();
        WorldInfo.Init();
        SkillInfo.Init();
        CharacterInfo.Init();
        EffectInfo.Init();
        LevelManager.LoadRequire();
        LevelManager.Load();
        ItemCollection.Load();
        Packet.Regist();
    }

    IEnumerator coNetwork()
    {
        // Set before the first yield, so any Init that awakes later skips both coroutines.
        _networked = true;
        yield return null;
        try {
            FB.Init(() => {
                FB.ActivateApp();
            });
            UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
        } catch (Exception e) {
            Log.Text(e.StackTrace);
        }
    }

    IEnumerator coPlayTime()
    {
        while (true) {
            yield return new WaitForSeconds(1.0f);
            // These screens pause the count; the loop keeps running.
            if (UI.Front is UIMain
                    || UI.Front is UICloudSaveLoad
                    || UI.Front is UIOption)
                continue;
            DB.PlayTime++;
        }
    }
}
