using UnityEngine;
using DG.Tweening;

/// <summary>
/// The player's car. While the game runs it drives forward, taking the swipe steering object's
/// rotation, or turned by SingleJoystickPlayerController in joystick mode. Each hit takes one hp pip,
/// and the third ends the run.
/// </summary>
public class playerMovement : MonoBehaviour {
	
	public float speed;
	public bool invincible;
	public int health = 3;
	public Transform hpMeter;
	public bool usingJoystick;
	public BasicJoystick basicJoystickScript;
	
	gameManager gameManagerScript;
	
	void Start() {
		gameManagerScript = GameObject.FindWithTag("manager").GetComponent<gameManager>();
	}
	
	void Update() {
		if(gameManagerScript.gameStarted) {
			if(!usingJoystick) {
				transform.rotation = basicJoystickScript.transform.rotation;
			}
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Damage shows on the third child as on a cop: child 0 at health 2, child 1 instead at health 1.
	/// </summary>
	public void giveDamage() {
		if(invincible) {
			return;
		}
		health--;
		hpMeter.GetChild(health).DOScale(0, 0.25f);
		switch(health) {
			case 2:
				transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
				break;
			case 1:
				transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
				transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
				break;
			case 0:
				gameManagerScript.StartCoroutine(gameManagerScript.gameOver());
				break;
		}
	}
}
