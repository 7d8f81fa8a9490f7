using UnityEngine;

public class uvScroll : MonoBehaviour {

	public float speed; 
	public MeshRenderer mr;
	Vector2 OFF;

	// Use this for initialization
	void Start () {
		OFF = mr.material.mainTextureOffset;
	}
	
	// Update is called once per frame
	void Update () {
		// Forward x and z drive the u and v offsets, so the texture scrolls the way the object
		// faces.
		OFF.x+=transform.forward.x*speed*Time.deltaTime;
		OFF.y+=transform.forward.z*speed*Time.deltaTime;
		mr.material.mainTextureOffset=OFF;
	}
}
