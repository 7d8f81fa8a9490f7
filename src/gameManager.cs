/*
 * Runs a round. At start it loads saved coins, high score and the equipped car skin. It then
 * awards one point per second through addTimeScore, which counts only while gameStarted is true.
 * Score and coin changes go through coroutines that refresh labels, persist with ES2 and report to
 * challengeManager under numbered ids. gameOver stops play and after one second shows either the
 * revive panel (if revived is still false) or the game-over screen; revive restores health, grants
 * three seconds of invincibility and resets fever.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class gameManager : MonoBehaviour, IRewardedVideoAdListener {
	
	public Transform _cam;
	public bool gameStarted;
	public GameObject player;
	
	public float scoreMultiplier;
	public int score;
	public TextMeshProUGUI[] scoreLabel;
	public TextMeshProUGUI gameScoreLabel;
	public TextMeshProUGUI goScoreLabel;
	public int highScore;
	public TextMeshProUGUI highScoreLabel;
	public int coin;
	public TextMeshProUGUI[] coinLabel;
	
	/// <summary>
	/// Counts fever entries since the last reset. Each entry adds one and awards four times the new
	/// value, so the first three fevers give 4, 8 and 12 points.
	/// </summary>
	public int feverMultiplier;
	public TextMeshProUGUI feverLabel;
	public fever feverScript;
	public AudioSource _speaker;
	public Transform activePlayerSkin;
	public challengeManager challengeManagerScript;
	
	public bool revived;

	public AudioClip reviveSfx;
	
	public GameObject cfPanel;
	public GameObject gamePanel;
	public GameObject revivePanel;
	public GameObject reviveVideo;
	public GameObject reviveDone;
	public GameObject gameoverPanel;
	public Image reviveBar;
	
	public AudioClip gameStartSfx;
	public AudioClip highscoreSfx;
	public GameObject[] joystickController;
	spawner spawnerScript;
	

	public playerMovement playerMovementScript;
	public SingleJoystickPlayerController joyStickScript;
	
	/// <summary>
	/// Kept so resetFeverMultiplier can kill a multiplier animation that is still running.
	/// </summary>
	Sequence seq;
	
	AudioSource[] bgSpeakers;
	
	Texture2D _screenShot;
	
	/// <summary>
	/// Set by addScore when the record is beaten. Read by both game-over paths to play the
	/// high-score punch and sound.
	/// </summary>
	bool madeHighscore;
	
	void Start() {
		Appodeal.setRewardedVideoCallbacks(this);
		Appodeal.initialize("YOUR_APPODEAL_APP_KEY", Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
		Appodeal.show(Appodeal.BANNER_BOTTOM);
		
		bgSpeakers = bgmusic.instance.GetComponents<AudioSource>();
		
		if(ES2.Exists("coin")) {
			coin = ES2.Load<int>("coin");
			foreach(TextMeshProUGUI c in coinLabel) {
				c.text = coin + string.Empty;
			}
		}
		
		if(ES2.Exists("highScore")) {
			highScore = ES2.Load<int>("highScore");
			highScoreLabel.text = highScore + string.Empty;
		}
		
		Transform skins = player.transform.GetChild(0);

		// Without a saved choice, skin child 1 is used.
		int index = !ES2.Exists("equippedCar")? 1 : ES2.Load<int>("equippedCar");
		List<int> purchaseList = new List<int>();
		if(ES2.Exists("purchase")) {
			purchaseList = ES2.LoadList<int>("purchase?tag=cars");
		}
		// If nothing is purchased besides 0, skin 1 is used as without a saved choice.
		if(index==0) {
			purchaseList.Remove(0);
			// For example, a purchase list of {0,3,7} loses the 0 and then picks 3 or 7 at random.
			index = purchaseList.Count==0? 1 : purchaseList[Random.Range(0, purchaseList.Count)];
		}
		
		// The index is a child position under the skins transform, so it must be below that child
		// count.
		skins.GetChild(index).gameObject.SetActive(true);
		activePlayerSkin = skins.GetChild(index);
		
		// Skin 22 hides the player's second child.
		if(index==22) {
			player.transform.GetChild(1).gameObject.SetActive(false);
		}
		
		// First call after one second, then once per second for the scene's lifetime; the calls
		// stop scoring once gameStarted is false.
		InvokeRepeating("addTimeScore", 1, 1);
		
		spawnerScript = GetComponent<spawner>();
		playerMovementScript = player.GetComponent<playerMovement>();
		joyStickScript = player.GetComponent<SingleJoystickPlayerController>();
	}
	
	void Update() {
	}
	
	void OnApplicationPause(bool pauseStatus) {
    }
	
	void addTimeScore() {
		StartCoroutine(addScore(1));
		
		if(gameStarted) {
			// Challenge ids 1 and 6 count seconds played.
			challengeManagerScript.saveProgress(1, 1);
			challengeManagerScript.saveProgress(6, 1);
		}
	}
	
	public void startGame() {
		gameStarted = true;
		// The spawner stays disabled until this call enables it.
		spawnerScript.enabled = true;
		_speaker.PlayOneShot(gameStartSfx);
	}
	
	public void showRewardedAdForRevive() {
		Appodeal.show(Appodeal.REWARDED_VIDEO);
	}
	
	public void showVideoNoReward() {
		Appodeal.show(Appodeal.REWARDED_VIDEO);
	}
	
	public void onRewardedVideoLoaded() {
		reviveVideo.SetActive(true);
	}

	public void onRewardedVideoFailedToLoad() {
		reviveVideo.SetActive(false);
	}

	public void onRewardedVideoShown() {
		print("Video shown");
	}

	/// <summary>
	/// Whatever the finished flag is, closing a video starts a 20-coin charge and shows the
	/// revive-done object.
	/// </summary>
	public void onRewardedVideoClosed(bool finished) {
		StartCoroutine(subCoin(20));
		reviveDone.SetActive(true);
	}

	public void onRewardedVideoFinished(int amount, string name){
		print("Reward: " + amount + " " + name);
	}
	
	public void revive() {
		revived = true;
		StartCoroutine(makeInvincible(3));
		// The revive sets the same background volumes as leaving fever, but through a different
		// index pair.
		bgSpeakers[1].volume = 0;
		bgSpeakers[2].volume = 0.08f;
		_speaker.PlayOneShot(reviveSfx);
		revivePanel.SetActive(false);
		gameoverPanel.SetActive(false);
		gamePanel.SetActive(true);
		cfPanel.SetActive(true);
		gameStarted = true;
		player.SetActive(true);
		player.transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
		player.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
		// Health returns to 3, and each hp meter child is scaled back to 1 instantly (duration 0).
		playerMovementScript.health = 3;
		for(int i=0; i<playerMovementScript.hpMeter.childCount; i++) {
			playerMovementScript.hpMeter.GetChild(i).DOScale(1, 0);
		}
		
		// Clears tracked enemies so the fever bar drains from here instead of carrying over.
		feverScript.resetFever();
	}
	
	public void closeRevive() {
		gameoverPanel.SetActive(true);
		revivePanel.SetActive(false);
		cfPanel.SetActive(false);
		
		if(madeHighscore) {
			highScoreLabel.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 1, 5, 1);
			_speaker.PlayOneShot(highscoreSfx);
		}
	}
	
	/// <summary>
	/// Must be started with StartCoroutine. Fever is switched off before the one-second wait so its
	/// effects reverse right away.
	/// </summary>
	public IEnumerator gameOver() {
		gameStarted = false;
		player.SetActive(false);
		if(feverScript.isFever) {
			feverScript.toggleFever(false);
		}
		yield return new WaitForSeconds(1);
		// canRevive returns true, so revived alone decides. Only the first death after a scene
		// load, until revive sets the flag, offers the revive panel.
		if(canRevive() && !revived) {
			revivePanel.SetActive(true);
		} else {
			showGameOverScreen();
		}
	}
	
	void showGameOverScreen() {
		gameoverPanel.SetActive(true);
		cfPanel.SetActive(false);
		
		if(madeHighscore) {
			highScoreLabel.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 1, 5, 1);
			_speaker.PlayOneShot(highscoreSfx);
		}
	}
	
	bool canRevive() {
		return true;
	}

	public void restartGame() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
	
	/// <summary>
	/// Does nothing unless gameStarted. The high score is saved every time it is beaten. For
	/// example, with score and highScore both 10, adding 1 saves 11 and sets madeHighscore.
	/// </summary>
	public IEnumerator addScore (int amount) {
		if(gameStarted) {
		int previousScore = score;
		score += amount;
		
		challengeManagerScript.saveProgress(3, amount);
		challengeManagerScript.saveProgress(8, amount);
		
		foreach(TextMeshProUGUI c in scoreLabel) {
			c.text = score + string.Empty;
		}
		if(score>highScore) {
			highScore = score;
			ES2.Save(highScore, "highScore");
			madeHighscore = true;
			highScoreLabel.text = highScore + string.Empty;
		}
		
		// Only for a positive amount. After a tiny wait the high-score label is written again.
		if(previousScore<score) {
			yield return new WaitForSeconds(0.0001f);
			highScoreLabel.text = highScore + string.Empty;
		}
		}
	}
	
	public void giveFeverBonus() {
		feverMultiplier++;
		// The multiplier is raised before the award, so it scales with the new value.
		StartCoroutine(addScore(feverMultiplier*4));
		feverLabel.DOFade(1, 0.25f);
		var multiplierLabel = feverLabel.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
		multiplierLabel.text = "X" + feverMultiplier;
		seq = DOTween.Sequence();
		// Flashes magenta while punching the scale, then returns to white at scale 1. Each pair of
		// tweens runs together.
		seq.Append(multiplierLabel.DOColor(Color.magenta, 0.25f)).
			Join(multiplierLabel.transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1.3f), 0.25f, 10, 1)).
				Append(multiplierLabel.DOColor(Color.white, 0.25f)).
					Join(multiplierLabel.transform.DOScale(Vector3.one, 0.25f));
		
	}
	
	public void resetFeverMultiplier() {
		feverMultiplier = 0;
		// Killing the sequence first stops it from driving the colour and scale while both labels
		// fade out.
		if(seq!=null) {
			seq.Kill();
		}
		var multiplierLabel = feverLabel.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
		multiplierLabel.DOFade(0, 0.25f);
		feverLabel.DOFade(0, 0.25f);
	}
	
	/// <summary>
	/// The total is saved immediately, but the labels change only after 0.25 s. Challenge ids 2 and
	/// 7 get the amount.
	/// </summary>
	public IEnumerator addCoin(int amount) {
		coin += amount;
		ES2.Save(coin, "coin");
		
		challengeManagerScript.saveProgress(2, amount);
		challengeManagerScript.saveProgress(7, amount);
		
		yield return new WaitForSeconds(0.25f);
		foreach(TextMeshProUGUI c in coinLabel) {
			c.text = coin + string.Empty;
		}
	}
	
	public IEnumerator subCoin(int amount) {
		int previousCoin = coin;
		coin -= amount;
		ES2.Save(coin, "coin");
		
		// Waits only when the amount was positive; a zero or negative amount updates the labels at
		// once.
		if(previousCoin>coin) {
			yield return new WaitForSeconds(0.01f);
		}
		foreach(TextMeshProUGUI c in coinLabel) {
			c.text = coin + string.Empty;
		}
	}
	
	/// <summary>
	/// Blinks the active skin while the player is invincible, then stops the blink and puts the
	/// material back as it was.
	/// </summary>
	public IEnumerator makeInvincible(float delay) {
		playerMovementScript.invincible = true;
		Sequence blink = DOTween.Sequence();
		Material mat = activePlayerSkin.GetComponent<MeshRenderer>().material;
		// The original shader values are captured so the skin can be put back after the blink.
		float alpha = mat.GetFloat("_Alpha");
		float texPower = mat.GetFloat("_MainTexPower");
		blink.Append(mat.DOFloat(0.8f, "_Alpha", 0.15f)).
			Join(mat.DOFloat(0.25f, "_MainTexPower", 0.15f)).
			SetLoops(-1, LoopType.Yoyo);
		yield return new WaitForSeconds(delay);
		blink.Kill();
		mat.SetFloat("_Alpha", alpha);
		mat.SetFloat("_MainTexPower", texPower);
		playerMovementScript.invincible = false;
	}
	
	public void showRewardedAdForCoins(GameObject coinContainer) {
		// Show returns whether the ad could be displayed, and the coin container appears only
		// then.
		if(Appodeal.show(Appodeal.REWARDED_VIDEO)) {
			coinContainer.SetActive(true);
		}
	}
	
	public void giftCoins(int amount) {
		StartCoroutine(addCoin(amount));
	}
	
	public void publisher() {
		Application.OpenURL("http://publisher.example/");
	}
	
	public void rateUs() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.carvspolice");
	}
	
	IEnumerator resumeGame() {
		// Realtime waiting counts unscaled time, so the delay passes even while Time.timeScale is
		// 0.
		yield return new WaitForSecondsRealtime(0.5f);
		Time.timeScale = 1;
	}
}
