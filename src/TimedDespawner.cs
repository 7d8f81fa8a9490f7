using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimedDespawner : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Returns the object to its PoolBoss pool as soon as Start runs.
        PoolBoss.Despawn(transform);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator despaw()
    {
        yield return new WaitForSeconds(2);
        PoolBoss.Despawn(this.transform);
    }
}
