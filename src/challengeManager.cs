/*
 * Manages one challenge at a time, persisted through ES2 tags under "challenge", plus a running
 * count in "challengeCount". On first launch Start creates a challenge from the first five kinds
 * only; on later launches it loads the saved one. Other scripts report progress with
 * saveProgress(type, amount), which marks completion once and shows a popup. loadProgress animates
 * the bar and, when progress has reached max, pays out through challengeCompleted, which replaces
 * the challenge and advances the count. Five incomplete loads reveal a skip button, and skipping
 * goes through a rewarded ad.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using AppodealAds.Unity.Api;

public class challengeManager : MonoBehaviour
{
    public Image bar;
    public TextMeshProUGUI desc;
    public TextMeshProUGUI numberText;
    public GameObject skip;
    public GameObject fx;
    public AudioClip sfx;
    public GameObject notificationPopup;
    public GameObject challengeSkippedPopup;

    public gameManager gameManagerScript;
    
    void Start()
    {
        if (!ES2.Exists("challenge"))
        {
            createChallenge(true);
        }
        else
        {
            loadProgress();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void saveProgress(int type, int amount)
    {
        if (ES2.Exists("challenge"))
        {
            // The stored type is the raw roll r from 0 to 9, because createChallenge overwrites it
            // at the end. For that reason callers report both the total kind and the one-run kind.
            if (ES2.Load<int>("challenge?tag=type") == type)
            {
                int progress=ES2.Exists("challenge?tag=progress")? ES2.Load<int>("challenge?tag=progress"):0;
                int max = ES2.Load<int>("challenge?tag=max");
                bool isCompleted=ES2.Exists("challenge?tag=completed")? ES2.Load<bool>("challenge?tag=completed"):false;
                // Progress keeps growing past max; the completed flag alone stops the popup from
                // showing again on later reports.
                ES2.Save<int>(progress + amount, "challenge?tag=progress");
                if (progress+amount >= max)
                {
                    if (!isCompleted)
                    {
                    ES2.Save<bool>(true,"challenge?tag=completed");
                    notificationPopup.SetActive(true);
                    }
                }
            }
        }
    }
    void loadProgress()
    {
        desc.text = ES2.Load<string>("challenge?tag=desc");
        int type = ES2.Load<int>("challenge?tag=type");
        int cur = ES2.Exists("challenge?tag=progress")? ES2.Load<int>("challenge?tag=progress"):0;
        int max = ES2.Load<int>("challenge?tag=max");
        int cycle=ES2.Exists("challengeCount")?ES2.Load<int>("challengeCount"):1;
        numberText.text="Challenge "+cycle;

        // Types 5 to 9 are one-run challenges, so any unfinished progress saved before this load
        // is discarded; a challenge that already reached max keeps its progress.
        if (type > 4)
        {
            if(cur<max)
            {
            ES2.Save<int>(0, "challenge?tag=progress");
            cur = 0;
            }
        }
        int tries = ES2.Exists("challenge?tag=tries")? ES2.Load<int>("challenge?tag=tries"): 0;
        // The bar fills to cur/max, for example 30/50 gives 0.6, over 0.5 s after a 0.75 s delay;
        // the completion check waits for the tween to finish.
        bar.DOFillAmount((float)cur / max, 0.5f).OnComplete(() => 
        {
            if (cur >= max)
            {
                challengeCompleted();
                return;
              }
            else{
                // Each load that ends short of max counts as a try; once tries reaches 5 the skip
                // button appears.
                tries++;
                ES2.Save<int>(tries, "challenge?tag=tries");
                if (tries > 4)
                {
                    skip.SetActive(true);
                }
            }
        }).SetDelay(0.75f);
    }
    public void showRewardedAdForSkip()
    {
        // The skip is granted only when Appodeal reports that the rewarded video was shown.
        if (Appodeal.show(Appodeal.REWARDED_VIDEO))
        {
            skipChallenge();
        }
    }
    public void skipChallenge()
    {
        skip.SetActive(false);
        challengeSkippedPopup.SetActive(true);
        challengeCompleted();
    }
    public void challengeCompleted()
    {
        fx.SetActive(true);
        gameManagerScript._speaker.PlayOneShot(sfx);
        // The ten-coin reward runs as a coroutine on gameManager rather than on this component.
        gameManagerScript.StartCoroutine(gameManagerScript.addCoin(10));
        // The old entry is deleted before a new one is created, so the next challenge starts
        // without the previous progress, tries or completed flag.
        ES2.Delete("challenge");
        createChallenge(false);
        // The count defaults to 1 when absent, so the first completion stores and shows 2.
        int cycle=ES2.Exists("challengeCount")?ES2.Load<int>("challengeCount"):1;
        cycle=cycle+1;
        ES2.Save<int>(cycle,"challengeCount");     
        numberText.text="Challenge "+cycle;
    }
    void createChallenge(bool isNoob)
    {
        bar.fillAmount = 0;
        int r=0;
        if(!isNoob)
        {
        // Integer Random.Range excludes its upper bound: later challenges roll 0 to 9, while the
        // first one rolls 0 to 4, which are the total-only kinds.
        r = Random.Range(0, 10);
        }else
        {
        r = Random.Range(0, 5);
        }

        int limit = 0;

        switch (r)
        {
            case 0:
                limit = Random.Range(5, 15);
                desc.text = "Destroy " + limit + " cops in total";
                ES2.Save<int>(0, "challenge?tag=type");
                break;
            case 1:
                // For example, Random.Range(10,21)*10 gives 100 to 200 seconds in steps of 10.
                limit = Random.Range(10, 21)*10;
                desc.text = "Survive for " + limit + " secs in total";
                ES2.Save<int>(1, "challenge?tag=type");
                break;
            case 2:
                limit = Random.Range(2, 7) * 5;
                desc.text = "Get " + limit + " coins in total";
                ES2.Save<int>(2, "challenge?tag=type");
                break;
            case 3:
                // This gives 500 to 1250 points in steps of 50.
                limit = Random.Range(10, 26) * 50;
                desc.text = "score " + limit + " in total";
                ES2.Save<int>(3, "challenge?tag=type");
                break;
            case 4:
                limit = Random.Range(5, 11);
                desc.text = "Activate " + limit + " combos in total";
                ES2.Save<int>(4, "challenge?tag=type");
                break;
            case 5:
                limit = Random.Range(10, 20);
                desc.text = "Destroy " + limit + " cops in one run";
                ES2.Save<int>(0, "challenge?tag=type");
                break;
            case 6:
                limit = Random.Range(5, 11) * 10;
                desc.text = "Survive for " + limit + " secs in one run";
                ES2.Save<int>(1, "challenge?tag=type");
                break;
            case 7:
                limit = Random.Range(8, 13);
                desc.text = "Get " + limit + " coins in one run";
                ES2.Save<int>(2, "challenge?tag=type");
                break;
            case 8:
                limit = Random.Range(20, 51) * 10;
                desc.text = "score " + limit + " in one run";
                ES2.Save<int>(3, "challenge?tag=type");
                break;
            case 9:
                limit = Random.Range(2, 6);
                desc.text = "Activate " + limit + " combos in one run";
                ES2.Save<int>(4, "challenge?tag=type");
                break;
        }
        ES2.Save<int>(limit, "challenge?tag=max");
        ES2.Save<string>(desc.text, "challenge?tag=desc");
        // This overwrites the category saved inside the switch with r, so saveProgress must be
        // called with the exact case number.
        ES2.Save<int>(r, "challenge?tag=type");
    }
}
