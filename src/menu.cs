/*
 * Drives the menu and settings buttons. showGame swaps panels and starts the round, and openShop
 * loads scene 1. Each setting is stored only as whether an ES2 key exists. So sound, music, haptic
 * and control delete the key when present or save it when absent, swap the button's two child
 * icons, and play click clip 1 when turning off or clip 0 when turning on. Audio sources come from
 * the shared background-music object: index 0 plays clicks, and indices 1 to 3 are the ones music
 * switches.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class menu : MonoBehaviour {
	
	public GameObject menuPanel;
	public GameObject cfPanel;
	public GameObject gamePanel;
	public GameObject revivePanel;
	public GameObject gameoverPanel;
	public GameObject settingPanel;
	public GameObject shopPanel;
	
	public GameObject soundBtn;
	public GameObject musicBtn;
	public GameObject hapticBtn;
	public gameManager gameManagerScript;
	public BasicJoystick basicJoystickScript;
	
	public AudioClip[] btnSfx;
	/// <summary>
	/// Filled in Start from the shared background-music object.
	/// </summary>
	AudioSource[] _speakers;
	
	public GameObject[] gameControlVisuals;
	public GameObject controlBtn;
	
	void Start() {
		_speakers = bgmusic.instance.gameObject.GetComponents<AudioSource>();
	}
	
	void Update() {
		
	}
	
	public void showGame() {
		menuPanel.SetActive(false);
		gamePanel.SetActive(true);
		cfPanel.SetActive(true);
		gameManagerScript.startGame();
	}
	
	public void openShop() {
		SceneManager.LoadScene(1);
	}
	
	public void showSettings() {
		// Each press flips the panel's current visibility.
		if(settingPanel.activeSelf) {
			settingPanel.SetActive(false);
		} else {
			settingPanel.SetActive(true);
		}
	}
	
	public void sound() {
		if(ES2.Exists("sound")) {
			ES2.Delete("sound");
			soundBtn.transform.GetChild(0).gameObject.SetActive(false);
			soundBtn.transform.GetChild(1).gameObject.SetActive(true);
			// AudioListener.volume is the global master volume, so this affects every source in
			// the scene.
			AudioListener.volume = 0;
			btnSound(1);
		} else {
			ES2.Save("on", "sound");
			soundBtn.transform.GetChild(0).gameObject.SetActive(true);
			soundBtn.transform.GetChild(1).gameObject.SetActive(false);
			AudioListener.volume = 1;
			btnSound(0);
		}
	}
	
	public void music() {
		if(ES2.Exists("music")) {
			ES2.Delete("music");
			musicBtn.transform.GetChild(0).gameObject.SetActive(false);
			musicBtn.transform.GetChild(1).gameObject.SetActive(true);
			// Disabling the sources leaves their volumes alone, so fever and revive settings are
			// intact when music returns.
			_speakers[1].enabled = false;
			_speakers[2].enabled = false;
			_speakers[3].enabled = false;
			btnSound(1);
		} else {
			ES2.Save("on", "music");
			musicBtn.transform.GetChild(0).gameObject.SetActive(true);
			musicBtn.transform.GetChild(1).gameObject.SetActive(false);
			_speakers[1].enabled = true;
			_speakers[2].enabled = true;
			_speakers[3].enabled = true;
			btnSound(0);
		}
	}
	
	public void haptic() {
		if(ES2.Exists("haptic")) {
			ES2.Delete("haptic");
			hapticBtn.transform.GetChild(0).gameObject.SetActive(false);
			hapticBtn.transform.GetChild(1).gameObject.SetActive(true);
			btnSound(1);
		} else {
			ES2.Save("on", "haptic");
			hapticBtn.transform.GetChild(0).gameObject.SetActive(true);
			hapticBtn.transform.GetChild(1).gameObject.SetActive(false);
			btnSound(0);
		}
	}
	
	public void control() {
		// A stored key means joystick mode. Deleting it switches to the other scheme, and saving
		// it switches to the joystick.
		if(ES2.Exists("joystick")) {
			ES2.Delete("joystick");
			// Only the option not currently chosen stays pressable, and the second child of each
			// option marks the active one.
			controlBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
			controlBtn.transform.GetChild(1).GetComponent<Button>().interactable = false;
			controlBtn.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
			controlBtn.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
			
			gameControlVisuals[0].SetActive(true);
			gameControlVisuals[1].SetActive(false);
			
			// The joystick script, its controller objects and the menu panel image are switched
			// together with the flag so input and visuals agree.
			gameManagerScript.player.GetComponent<playerMovement>().usingJoystick = false;
			gameManagerScript.joyStickScript.enabled = false;
			foreach(GameObject j in gameManagerScript.joystickController) {
				j.SetActive(false);
			}
			
			menuPanel.GetComponent<Image>().enabled = true;
			
			btnSound(1);
		} else {
			ES2.Save("on", "joystick");
			controlBtn.transform.GetChild(0).GetComponent<Button>().interactable = false;
			controlBtn.transform.GetChild(1).GetComponent<Button>().interactable = true;
			controlBtn.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
			controlBtn.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
			
			gameControlVisuals[0].SetActive(false);
			gameControlVisuals[1].SetActive(true);
			
			// Same steps as above, reversed for joystick mode.
			gameManagerScript.player.GetComponent<playerMovement>().usingJoystick = true;
			gameManagerScript.joyStickScript.enabled = true;
			foreach(GameObject j in gameManagerScript.joystickController) {
				j.SetActive(true);
			}
			
			menuPanel.GetComponent<Image>().enabled = false;
			
			btnSound(0);
		}
	}
	
	public void btnSound(int index) {
		// Indices 0 to 2 map to the matching click clips; any other value plays nothing.
		switch(index) {
			case 0:
				_speakers[0].PlayOneShot(btnSfx[0]);
				break;
			case 1:
				_speakers[0].PlayOneShot(btnSfx[1]);
				break;
				
			case 2:
				_speakers[0].PlayOneShot(btnSfx[2]);
				break;
		}
	}
	
	public void buttonScaleUp(GameObject btn) {
		// Restores full size when a button is released.
		btn.transform.localScale = Vector3.one;
	}
	
	public void buttonScaleDown(GameObject btn) {
		// Shrinks a pressed button to 85 percent.
		btn.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
	}
}
