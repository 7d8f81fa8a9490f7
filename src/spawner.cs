/*
 * Spawns pooled cops and coins at children of two spawn-point parents, and adds cops as the score
 * rises. Start queues the first maxCops cops, places one coin on each of the first maxCoins coin
 * points, then calls spawnCoin every 3 seconds. Update reads the score from a gameManager on the
 * same GameObject to play two one-shot radio clips and to raise the cop count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



using DG.Tweening;
using Random = UnityEngine.Random;



public class spawner : MonoBehaviour {

    public bool canPlayRadio;
    public Transform copPrefab;
    public Transform coinPrefab;
    public Transform spawnPoints,coinSpawnPoints;
    public int maxCops,maxCoins;
    public int coinsPooled;
    public GameObject spawnedTank;

    public AudioClip[] copSpawnSfx;
    int pinnedCoinSpawnPoint = -1;
    int pinnedSpawnPoint = -1;
    public bool radio_1,radio_2;

    public AudioSource _speaker;
    gameManager gameManagerScript;


    void Start () {
        gameManagerScript = GetComponent<gameManager>();
        for(int i =0;i<maxCops; i++)
        {
            // The loop index is the delay, so cop i appears i seconds after start.
            StartCoroutine(spawn(i,0,false));
        }
        for(int i=0;i<maxCoins;i++)
        {
            // Pins coin i to child i, so coinSpawnPoints needs at least maxCoins children.
            pinnedCoinSpawnPoint = i;
            spawnCoin();
        }

        InvokeRepeating("spawnCoin",3,3);
    }
    void Update()
    {
        if(gameManagerScript.score > 45)
        {
            if(!radio_1)
            {
                radio_1 = true;
               // The integer Range excludes 6, so clip 4 or 5 plays; copSpawnSfx needs at least 7
               // clips for index 6.
               _speaker.PlayOneShot(copSpawnSfx[Random.Range(4,6)]);
            }
        }
        if(gameManagerScript.score > 170)
        {
             if(!radio_2)
            {
                radio_2 = true;
               _speaker.PlayOneShot(copSpawnSfx[6]);
            }
        }

        // Higher tiers run only when an earlier condition fails, and each frame adds at most one
        // cop; at score 500 with maxCops 4, the first branch raises it to 5.
        if(gameManagerScript.score > 200 && maxCops<5)
        {
           increaseCopCount(1);
           
        }
        else  if(gameManagerScript.score > 450 && maxCops<6)
        {
           increaseCopCount(1);
        }
          else  if(gameManagerScript.score > 750 && maxCops<7)
        {
           increaseCopCount(2);
        }
         else  if(gameManagerScript.score > 1000 && maxCops<8)
        {
           increaseCopCount(3);
        }
        
    }   

    /// <summary>
    /// The argument is only logged as the id; maxCops grows by one per call.
    /// </summary>
    private void increaseCopCount(int copId)
    {
            maxCops++;
            StartCoroutine(spawn(Random.Range(0.1f,0.5f),copId,false));
    }

    public IEnumerator spawn(float delay,int id,bool respawned)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log("trying" + id );
        int point = Random.Range(0, spawnPoints.childCount);
        if(pinnedSpawnPoint > -1)
        {
            point = pinnedSpawnPoint;
        }

        Vector3 pos = spawnPoints.GetChild(point).position;

        // Flattened so cops spawn at height zero.
        pos.y = 0;
       
        PoolBoss.SpawnInPool(copPrefab,pos,Quaternion.Euler(0,(Random.Range(0,360)),0));
    }   

    public void spawnCoin()
    {
        int point = Random.Range(0, coinSpawnPoints.childCount);
        if(pinnedCoinSpawnPoint > -1)
        {
            point = pinnedCoinSpawnPoint;
        }

        Vector3 pos = coinSpawnPoints.GetChild(point).position;

        pos.y = 0;
        int random = 1;
       for(int i=0;i<random;i++)
       {
            // Caps active coins at coinsPooled.
            if(PoolBoss.PoolItemInfoByName(coinPrefab.name).SpawnedClones.Count < coinsPooled )
            {
                Transform spawnedCoin = PoolBoss.SpawnInPool(coinPrefab,pos,Quaternion.Euler(0,(Random.Range(0,360)),0));

                // With random at 1 only i = 0 runs; 0 > 0 is false, so X moves by 0 * 5.
                if(i>random/2)
                {

                    spawnedCoin.DOMoveX(spawnedCoin.position.x + (i/2)*5,0);    
                    spawnedCoin.DOMoveZ(spawnedCoin.position.z + (i/2)*5,0);    
                }
                else
                {
                   spawnedCoin.DOMoveX(spawnedCoin.position.x + (i)*5,0);

                }

            }
       }

        
        // Clears the pin so repeating calls pick a random point.
        pinnedCoinSpawnPoint = -1;
    }

    IEnumerator radioCooldown()
    {
        canPlayRadio = false;
        // The integer Range waits 15 to 19 seconds.
        yield return new WaitForSeconds(Random.Range(15,20));
        
    }


}
