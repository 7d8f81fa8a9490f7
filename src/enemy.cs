/*
 * Pooled cop car. It drives forward through its transform and steers its Rigidbody's yaw toward
 * the player. Trigger contacts with other cops or with the player deal one hit, gated by
 * isColliding. At zero health the cop explodes and despawns, asks spawner for a replacement of its
 * type, awards score or a fever bonus, and reports progress to challengeManager. OnDisable
 * restores health by type, so a reused cop starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemy : MonoBehaviour
{
    Transform target;
    public enum type
    {
        one,
        two
    }
    public type copType;
    public float speed;
    public float minSpeed;
    public float maxSpeed;
    public float rotateSpeed = 200f;
    public int health;
    public int score;
    public GameObject[] sireLights;
    public TrailRenderer[] tireTrails;

    public Transform explosionFx;
    public Transform hitFx;

    private bool isColliding;
    
    
    private GameObject managerObj;
    private spawner spawnerScript;
    private gameManager gameManagerScript;
    private fever feverScript;
    private Rigidbody rb;
    int sirenIndex;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        managerObj = GameObject.FindWithTag("manager");
        spawnerScript = managerObj.GetComponent<spawner>();
        gameManagerScript = managerObj.GetComponent<gameManager>();
        target = gameManagerScript.player.transform;
        // The fever component is expected on the player's fourth child.
        feverScript = gameManagerScript.player.transform.GetChild(3).GetComponent<fever>();
        // Speed is rolled once in Start, so a pooled cop keeps the same speed each time it is
        // reused.
        speed = Random.Range(minSpeed, maxSpeed);
        InvokeRepeating("animateSiren", 0.25f, 0.25f);
    }
    void OnEnable()
    {
        // Coroutines stop when the object is disabled, so a cop despawned mid-contact could keep
        // isColliding set; restarting the reset clears it one second after reuse.
        if(isColliding)
        {
            StartCoroutine(resetCollision());
        }
        StartCoroutine(resetTireTrails());
    }
    void OnDisable()
    {
        switch(copType)
        {
            case type.one:
            // These starting values line up with the damage stages in giveDamage: 4, 2 and 0 for
            // type one, and 6, 3 and 0 for type two.
            health = 5;
            break;
            case type.two:
            health=8;
            break;
        }
        foreach (TrailRenderer tr in tireTrails)
        {
            tr.time=-1;
        }
    }
    void Update()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
    private void FixedUpdate()
    {
        // The cross product's Y component is the sine of the angle to the player, signed by side.
        // With the player 90° to the right it is -1, which gives a positive yaw that turns right;
        // it shrinks toward 0 as the cop lines up.
        Vector3 relative = target.position - rb.position;
        relative.Normalize();
        Vector3 cross = Vector3.Cross(relative, transform.forward);
        float yVelocity = cross.y;
        // Linear velocity is zeroed so physics does not push the car; forward motion comes only
        // from Translate in Update.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = new Vector3(0, -yVelocity * rotateSpeed, 0);
    }
    void OnTriggerEnter(Collider other)
    {
        // isColliding lets one contact deal one hit until an exit from a cop or the player, or
        // resetCollision a second later, clears it.
        if (!isColliding)
        {
            // A hit from another cop damages this cop, while contact with the player damages the
            // player instead.
            if (other.CompareTag("Enemy"))
            {
                giveDamage();
                isColliding = true;
                PoolBoss.SpawnInPool(hitFx, other.transform.position, Quaternion.identity);
            }
            else if (other.CompareTag("Player"))
            {
                other.GetComponent<playerMovement>().giveDamage();
                isColliding = true;
                PoolBoss.SpawnInPool(hitFx, other.transform.position, Quaternion.identity);
            }
            // StartCoroutine cannot run on an inactive object, and giveDamage may have just
            // despawned this cop.
            if (gameObject.activeSelf)
            {
            StartCoroutine("resetCollision",1f);
            }
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (!isColliding)
        {
            if (other.CompareTag("Enemy"))
            {
                giveDamage();
                if (!isColliding&&gameObject.activeSelf)
                {
                    StartCoroutine("resetCollision",1f);
                }
                isColliding = true;
            }
            else if (other.CompareTag("Player"))
            {
                other.GetComponent<playerMovement>().giveDamage();
                if (!isColliding&&gameObject.activeSelf)
                {
                    StartCoroutine("resetCollision",1f);
                }
                isColliding = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (isColliding)
        {
            // Only leaving a cop or the player clears the flag; exits from other triggers leave it
            // set.
            if (!other.CompareTag("Enemy")&&!other.CompareTag("Player"))
            {
                return;
            }
            isColliding = false;
        }
    }
    void animateSiren()
    {
        foreach (GameObject siren in sireLights)
        {
            siren.SetActive(false);
        }
        // The index cycles 0 and 1, so only the first two siren objects alternate, one lit every
        // 0.25 s.
        sireLights[sirenIndex].SetActive(true);
        sirenIndex++;
        if (sirenIndex == 2)
        {
            sirenIndex = 0;
        }
    }
    void giveDamage()
    {
        // Type one starting from 5: the first hit reaches 4 and shows the first damage model, the
        // third reaches 2 and swaps to the second, and the fifth reaches 0 and destroys the cop.
        health--;

        if(copType==type.one)
        {
            switch (health)
            {
                case 0:
                    PoolBoss.SpawnInPool(explosionFx, transform.position, Quaternion.identity);
                    PoolBoss.Despawn(transform);
                    feverScript.carsInProximity.Remove(transform);
                    // The respawn runs on spawner because this object was just despawned and could
                    // not keep a coroutine running; the replacement arrives 0.1 to 0.5 s later.
                    spawnerScript.StartCoroutine(spawnerScript.spawn(Random.Range(0.1f, 0.5f), (int)copType, true));
                    gameManagerScript.StartCoroutine(gameManagerScript.addScore(score));
                    // Both the total kind (0) and the one-run kind (5) are reported, because
                    // saveProgress only counts toward the exact stored type.
                    gameManagerScript.challengeManagerScript.saveProgress(0, 1);
                    gameManagerScript.challengeManagerScript.saveProgress(5, 1);
                    break;
                case 2:
                    transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                    break;
                case 4:
                    transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            // Type two starting from 8: 6 shows the first damage model, 3 swaps to the second, and
            // 0 destroys the cop.
            switch (health)
            {
                case 0:
                    PoolBoss.SpawnInPool(explosionFx, transform.position, Quaternion.identity);
                    PoolBoss.Despawn(transform);
                    spawnerScript.StartCoroutine(spawnerScript.spawn(Random.Range(0.1f, 0.5f), (int)copType, true));
                    if (feverScript.carsInProximity.Contains(transform))
                    {
                        feverScript.carsInProximity.Remove(transform);
                    }
                    // During fever, destroying a type two cop pays the fever bonus in place of its
                    // normal score.
                    if (feverScript.isFever)
                    {
                        gameManagerScript.giveFeverBonus();
                    }
                    else
                    {
                        gameManagerScript.StartCoroutine(gameManagerScript.addScore(score));
                    }
                    gameManagerScript.challengeManagerScript.saveProgress(0, 1);
                    gameManagerScript.challengeManagerScript.saveProgress(5, 1);
                    break;
                case 3:
                    transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
                    break;
                case 6:
                    transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
                    break;
            }
        }
    }
    IEnumerator resetCollision()
    {
        yield return new WaitForSeconds(1);
        isColliding = false;
    }
    IEnumerator resetTireTrails()
    {
        yield return new WaitForSeconds(0.1f);
    }
}
