/*
 * Pooled coin pickup. When the player enters its trigger it spawns an effect, plays a sound, adds
 * one coin through gameManager and despawns itself into PoolBoss. Start looks up gameManager by
 * the "manager" tag and caches the player. While the coin is enabled, checkDistance runs every 2 s
 * and despawns it once it is over 300 units from the player.
 */
using UnityEngine;

public class coin : MonoBehaviour
{
    public Transform coinFx;
    public AudioClip coinSfx;
    
    private GameObject managerObj;
    private gameManager gameManagerScript;
    private Transform player;
    void Start()
    {
        managerObj = GameObject.FindWithTag("manager");
        gameManagerScript = managerObj.GetComponent<gameManager>();
        player = gameManagerScript.player.transform;
        
    }
    void OnEnable()
    {
        // The first check comes 2 s after enabling, by which point Start has cached the player.
        InvokeRepeating("checkDistance", 2, 2);
    }
    void OnDisable()
    {
        // Cancelling on disable stops the repeating checks from stacking each time a pooled coin
        // is reused.
        CancelInvoke();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PoolBoss.SpawnInPool(coinFx, transform.position, Quaternion.identity);
            gameManagerScript._speaker.PlayOneShot(coinSfx);
            gameManagerScript.StartCoroutine(gameManagerScript.addCoin(1));
            PoolBoss.Despawn(transform);
        }
    }
    void checkDistance()
    {
        float distance = Vector3.Distance(transform.position, player.position);
        if (distance > 300)
        {
            PoolBoss.Despawn(transform);
        }
    }
}
