using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimedDespawner : MonoBehaviour {

	// Each spawn from the pool returns the object to it 2 s later.
	void OnEnable () {
        StartCoroutine(despawn());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator despawn()
    {
        yield return new WaitForSeconds(2);
        PoolBoss.Despawn(this.transform);
    }
}
