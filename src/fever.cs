/*
 * Fills a bar while at least one "Enemy" collider is inside this object's trigger, and drains it
 * at two thirds of that rate when none are. A full bar turns fever on and an empty one turns it
 * off. Switching fever tweens bloom, camera, grid colour and overlay, swaps which background
 * source is audible, and reports to the game manager and challenge progress. Bloom intensity acts
 * as the state guard: the on branch runs only at exactly 0.5 and the off branch only at exactly 1,
 * so repeated calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Kirnu;
using System.Collections.Generic;

public class fever : MonoBehaviour {

	public bool isFever;
	
	public float fillSpeed;
	public Image barImage;
	public Image rangeCircle;
	
	public MarvelousBloom bloomScript;
	public gameManager gameManagerScript;
	public AudioClip[] feverSfx;
	public AudioSource _speaker;
	public MeshRenderer gridMat;
	
	public Color feverGridColor;
	public GameObject feverOverlay;
	
	/// <summary>
	/// Each distinct enemy transform currently inside the trigger. A non-empty list is what makes
	/// the bar fill.
	/// </summary>
	public List<Transform> carsInProximity = new List<Transform>();
	
	/// <summary>
	/// Audio sources on the shared background-music object. Fever mutes index 2 and sets index 3 to
	/// 0.08, and leaving fever does the reverse.
	/// </summary>
	AudioSource[] bgm;
	
	void Start() {
		bgm = bgmusic.instance.GetComponents<AudioSource>();
	}
	
	void Update() {
		if(carsInProximity.Count>0) {
			// Image.fillAmount is clamped to 0..1. With fillSpeed 0.5 the bar fills in 2 seconds
			// and, at the divided rate, drains in 3.
			barImage.fillAmount += fillSpeed * Time.deltaTime;
			if(barImage.fillAmount>=1) {
				// Called on every frame the bar stays full. The bloom check inside toggleFever
				// keeps the effects from replaying.
				toggleFever(true);
			}
		} else {
			barImage.fillAmount -= (fillSpeed/1.5f) * Time.deltaTime;
			if(barImage.fillAmount<=0) {
				toggleFever(false);
			}
		}
	}
	
	public void toggleFever(bool on) {
		isFever = on;
		if(isFever) {
			// Also false while the bloom tween is running, so on and off requests are ignored
			// until it ends.
			if(bloomScript.intensity==0.5f) {
				DOTween.To(() => bloomScript.intensity, x => bloomScript.intensity = x, 1f, 0.5f);
				
				gameManagerScript.giveFeverBonus();
				
				// The field-of-view zoom is skipped on these two device model strings; every other
				// effect still runs.
				if(SystemInfo.deviceModel!="iPhone10,3" && SystemInfo.deviceModel!="iPhone10,6") {
					gameManagerScript._cam.GetComponent<Camera>().DOFieldOfView(50, 0.5f);
				}
				gameManagerScript._cam.DOPunchPosition(new Vector3(1.3f,1.3f,1.3f), 0.5f, 10, 1).OnComplete(()=> {
					gameManagerScript._cam.DOPunchPosition(Vector3.zero, 0, 10, 1);
				});
				bgm[2].volume = 0;
				bgm[3].volume = 0.08f;
				_speaker.PlayOneShot(feverSfx[0]);
				
				gridMat.material.DOColor(feverGridColor, "_Color", 0.2f);
				feverOverlay.SetActive(true);
				
				// Challenge ids 4 and 9 each advance by one per fever entry.
				gameManagerScript.challengeManagerScript.saveProgress(4, 1);
				gameManagerScript.challengeManagerScript.saveProgress(9, 1);
			}
		} else {
			// Exact match against the end value of the on tween, so only a completed fever is
			// undone.
			if(bloomScript.intensity==1f) {
				DOTween.To(() => bloomScript.intensity, x => bloomScript.intensity = x, 0.5f, 0.5f);
				
				gameManagerScript.resetFeverMultiplier();
				
				if(SystemInfo.deviceModel!="iPhone10,3" && SystemInfo.deviceModel!="iPhone10,6") {
					gameManagerScript._cam.GetComponent<Camera>().DOFieldOfView(60, 0.5f);
				}
				
				gridMat.material.DOColor(Color.black, "_Color", 0.2f);
				feverOverlay.SetActive(false);
				
				bgm[3].volume = 0;
				bgm[2].volume = 0.08f;
				_speaker.PlayOneShot(feverSfx[1]);
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// The Contains check stops a collider that enters twice from being counted twice.
		if(other.CompareTag("Enemy") && !carsInProximity.Contains(other.transform)) {
			carsInProximity.Add(other.transform);
			rangeCircle.DOFade(0.38f, 0.2f);
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.CompareTag("Enemy")) {
			// Remove does nothing for a transform that was never added.
			carsInProximity.Remove(other.transform);
			// The circle fades out only when the last enemy leaves.
			if(carsInProximity.Count==0) {
				rangeCircle.DOFade(0, 0.2f);
			}
		}
	}
	
	/// <summary>
	/// Clearing the list first lets Update drain the bar instead of refilling it. The toggle has an
	/// effect only if bloom sits at 1.
	/// </summary>
	public void resetFever() {
		carsInProximity.Clear();
		toggleFever(false);
	}
}
