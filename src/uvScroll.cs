using UnityEngine;

public class uvScroll : MonoBehaviour {

	public float speed; 
	public MeshRenderer mr;
	Vector2 offset;

	// Use this for initialization
	void Start () {
		offset = mr.material.mainTextureOffset;
	}
	
	// Update is called once per frame
	void Update () {
		// Forward x and z drive the u and v offsets, so the texture scrolls the way the object
		// faces.
		offset.x+=transform.forward.x*speed*Time.deltaTime;
		offset.y+=transform.forward.z*speed*Time.deltaTime;
		mr.material.mainTextureOffset=offset;
	}
}
