using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class jobs : game {
	[Fact]
	public void launch_shows_the_saved_values_rolls_an_in_total_challenge_and_keeps_the_spawner_off() {
		ES2.Save(7, "coin");
		ES2.Save(42, "highScore");
		ES2.Save(0, "equippedCar");
		launch();
		Engine.run(2);
		Assert.Equal("7", manager.coinLabel[0].text);
		Assert.Equal("42", manager.highScoreLabel.text);
		// The save starts with no challenge, so one is rolled at launch, and its type must fall in
		// 0..4.
		Assert.InRange(ES2.Load<int>("challenge?tag=type"), 0, 4);
		Assert.False(manager.GetComponent<spawner>().enabled);
		Assert.Empty(inPlay("cop"));
		Assert.Equal(0, manager.score);
		// Equipped car 0 is the second child of the car's first child, and that skin is the one
		// switched on.
		Assert.Same(car.transform.GetChild(0).GetChild(1), manager.activePlayerSkin);
		Assert.True(manager.activePlayerSkin.gameObject.activeSelf);
	}

	[Fact]
	public void play_starts_the_run_that_scores_a_point_a_second_among_cops_and_coins() {
		ES2.Save(42, "highScore");
		launch();
		Engine.run(0.5f);
		ui.showGame();
		Engine.run(2);
		Assert.True(shown("game"));
		Assert.False(shown("menu"));
		// Two seconds after Play, at a point a second, the score is 2, so the half second spent on
		// the menu before Play adds nothing.
		Assert.Equal(2, manager.score);
		Assert.Equal("2", manager.gameScoreLabel.text);
		Assert.Equal("42", manager.highScoreLabel.text);
		Assert.NotEmpty(inPlay("cop"));
		Assert.NotEmpty(inPlay("coin"));
	}

	[Fact]
	public void a_swipe_turns_the_car_and_a_drag_under_the_threshold_does_not() {
		launch();
		playQuietly();
		// A 1-pixel drag stays under the swipe threshold, so the heading remains 0 to one decimal
		// place. The 200-pixel drag to the right then turns it toward +x, which gives a positive
		// atan2 heading.
		scene.swipe(1, 0);
		Engine.run(1);
		Assert.Equal(0, heading, 1);
		scene.swipe(200, 0);
		Engine.run(2);
		Assert.InRange(heading, 30, 95);
	}

	[Fact]
	public void joystick_mode_turns_the_car_by_the_stick_alone_and_is_saved() {
		launch();
		ui.control();
		playQuietly();
		scene.swipe(200, 0);
		// In joystick mode the swipe does nothing, and the stick toward -x gives atan2(-1, 0),
		// which is about -90 degrees.
		scene.stick(-1, 0);
		Engine.run(2);
		Assert.InRange(heading, -95, -85);
		Assert.True(ES2.Exists("joystick"));
	}

	[Fact]
	public void a_touched_coin_is_saved_and_shown_and_its_effect_despawns_2_s_later() {
		launch();
		// The coin is placed on the car itself, so one frame is enough for it to be collected.
		var coin = spawn("coin", car.transform.position);
		Engine.frame();
		Assert.Equal(1, ES2.Load<int>("coin"));
		Assert.False(coin.gameObject.activeSelf);
		var effect = inPlay("coinFx").Single();
		Engine.run(0.3f);
		Assert.Equal("1", manager.coinLabel[0].text);
		Assert.True(effect.gameObject.activeSelf);
		// Adding 0.3 and 1.8 seconds makes 2.1 seconds, just past the effect's 2 seconds. The
		// second coin must show this same effect instance again, which means it was taken back
		// from the coinFx pool.
		Engine.run(1.8f);
		Assert.False(effect.gameObject.activeSelf);
		spawn("coin", car.transform.position);
		Engine.frame();
		Assert.True(effect.gameObject.activeSelf);
		Engine.run(2.1f);
		Assert.False(effect.gameObject.activeSelf);
	}

	[Fact]
	public void a_coin_far_from_the_car_goes_back_to_its_pool_and_is_reused() {
		launch();
		var coin = spawn("coin", new Vector3(0, 0, 500));
		Engine.run(2.1f);
		Assert.False(coin.gameObject.activeSelf);
		// Same Transform because SpawnInPool reuses despawned[0] before it instantiates anything.
		Assert.Same(coin, spawn("coin", Vector3.zero));
	}

	[Fact]
	public void a_cop_in_contact_takes_a_pip_and_another_a_second_later() {
		launch();
		// The cop starts 3 units along +z, the car's initial forward, and is stopped after its
		// first frame so the contact lasts.
		var cop = spawn("cop", new Vector3(0, 0, 3));
		Engine.frame();
		cop.GetComponent<enemy>().speed = 0;
		Engine.run(0.5f);
		Assert.Equal(2, car.health);
		// Health goes from 3 to 2, so the third pip, at index 2, is scaled to 0 and the damage
		// effect under the car's third child is shown.
		Assert.Equal(0, car.hpMeter.GetChild(2).localScale.x);
		Assert.True(car.transform.GetChild(2).GetChild(0).gameObject.activeSelf);
		// After 0.5 plus 0.7 seconds, which is past one second of contact, a second pip has gone.
		Engine.run(0.7f);
		Assert.Equal(1, car.health);
	}

	[Fact]
	public void crashing_cops_lose_health_and_a_destroyed_one_scores_counts_and_comes_back() {
		// The saved challenge is type 0 with a max of 5, so destroying one cop should move its
		// progress from 0 to 1.
		saveChallenge(0, 5);
		launch();
		playQuietly();
		var first = spawn("cop", new Vector3(10, 0, 0));
		first.GetComponent<enemy>().health = 1;
		// Both cops share one spot so they collide. The first, with 1 health, is destroyed, and
		// the second ends at 4.
		var second = spawn("cop", new Vector3(10, 0, 0));
		Engine.frame();
		Assert.False(first.gameObject.activeSelf);
		Assert.DoesNotContain(first, manager.feverScript.carsInProximity);
		Assert.Equal(4, second.GetComponent<enemy>().health);
		Assert.Equal(10, manager.score);
		Assert.Equal(1, ES2.Load<int>("challenge?tag=progress"));
		Engine.run(0.6f);
		// With the spawner emptied, two cops in play means the destroyed one has been spawned
		// again.
		Assert.Equal(2, inPlay("cop").Count);
	}

	[Fact]
	public void the_first_death_offers_a_revive_by_video_and_the_second_ends_the_run() {
		launch();
		playQuietly();
		manager.giftCoins(30);
		wreck();
		Assert.True(shown("revive"));
		Assert.False(shown("gameOver"));
		manager.showRewardedAdForRevive();
		Assert.True(shown("reviveDone"));
		// The gifted 30 coins drop to 10 once the revive is taken.
		Assert.Equal(10, ES2.Load<int>("coin"));

		manager.revive();
		Engine.frame();
		Assert.Equal("10", manager.coinLabel[0].text);
		// Just after the revive a hit takes nothing: health stays 3 and the first pip stays full.
		car.giveDamage();
		Assert.Equal(3, car.health);
		Assert.Equal(1, car.hpMeter.GetChild(0).localScale.x);
		var skin = manager.activePlayerSkin.GetComponent<MeshRenderer>().material;
		Engine.run(1);
		Assert.True(skin.GetFloat("_Alpha") < 1);
		Engine.run(2.1f);
		Assert.False(car.invincible);
		Engine.run(0.4f);
		Assert.Equal(1, skin.GetFloat("_Alpha"));
		Engine.frame();
		Assert.Equal(1, skin.GetFloat("_Alpha"));
		// The skin blinks below alpha 1 while the car is invincible. After 3.1 seconds
		// invincibility has ended, and by 3.5 seconds alpha and _MainTexPower are back to 1 and
		// stay there on the next frame.
		Assert.Equal(1, skin.GetFloat("_MainTexPower"));

		// The revive was used, so the second wreck goes straight to game over.
		wreck();
		Assert.True(shown("gameOver"));
		Assert.False(shown("revive"));
	}

	[Fact]
	public void closing_the_revive_shows_the_game_over_screen() {
		launch();
		playQuietly();
		wreck();
		manager.closeRevive();
		Assert.True(shown("gameOver"));
		Assert.False(shown("revive"));
	}

	[Fact]
	public void a_beaten_high_score_is_saved_at_once_and_a_restart_keeps_it_the_coins_and_the_music() {
		ES2.Save(1, "highScore");
		launch();
		playQuietly();
		manager.giftCoins(5);
		Engine.run(2.1f);
		// A high score of 1 is beaten at 2 points, and it is saved while the run is still going.
		Assert.Equal(2, ES2.Load<int>("highScore"));
		var music = bgmusic.instance;
		manager.restartGame();
		Engine.frame();
		// The restart rebuilds the scene, so the fields are looked up again. The music object
		// survives as the one and only bgmusic.
		find();
		Assert.Same(music, bgmusic.instance);
		Assert.Single(Engine.objects, g => g.GetComponent<bgmusic>() != null);
		Assert.True(shown("menu"));
		Assert.False(manager.gameStarted);
		Assert.Equal("5", manager.coinLabel[0].text);
		Assert.Equal("2", manager.highScoreLabel.text);
	}

	[Fact]
	public void cops_near_the_car_fill_the_bar_into_fever_which_ends_when_it_drains() {
		launch();
		// The car is stopped so the cop 10 units away stays near it for the whole 3.9 seconds.
		car.speed = 0;
		playQuietly();
		var cop = spawn("cop", new Vector3(10, 0, 0));
		Engine.frame();
		cop.GetComponent<enemy>().speed = 0;
		Engine.run(3.9f);
		var fever = manager.feverScript;
		Assert.True(fever.isFever);
		Assert.Equal(1, manager.feverMultiplier);
		Assert.Equal("X1", manager.feverLabel.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
		Assert.Equal(3 + 4, manager.score);
		Assert.Equal(1, fever.bloomScript.intensity);

		cop.position = new Vector3(100, 0, 0);
		// With the cop moved 100 units off, 5.5 seconds of drain end the fever, and the bloom
		// falls from 1 to 0.5.
		Engine.run(5.5f);
		Assert.False(fever.isFever);
		Assert.Equal(0, manager.feverMultiplier);
		Assert.Equal(0.5f, fever.bloomScript.intensity);
	}

	[Fact]
	public void challenge_progress_counts_its_own_type_only_earned_not_spent_coins_and_pops_up_once() {
		// This is a type 2 challenge with a max of 3. Only giftCoins moves it: the type 0 progress
		// and the unrewarded video leave it at 1.
		saveChallenge(2, 3);
		launch();
		var challenges = manager.challengeManagerScript;
		manager.giftCoins(1);
		challenges.saveProgress(0, 5);
		manager.showVideoNoReward();
		Assert.Equal(1, ES2.Load<int>("challenge?tag=progress"));
		Assert.False(challenges.notificationPopup.activeSelf);
		manager.giftCoins(2);
		// Gifting 1 coin and then 2 more brings the progress to 3, the max, so the popup appears.
		Assert.True(challenges.notificationPopup.activeSelf);
		challenges.notificationPopup.SetActive(false);
		// Once the popup has been shown and hidden, more coins do not bring it back.
		manager.giftCoins(1);
		Assert.False(challenges.notificationPopup.activeSelf);
	}

	[Fact]
	public void a_completed_challenge_gives_10_coins_and_the_next_number_when_loaded() {
		// A saved progress of 2 already equals the max of 2, so the challenge counts as completed
		// when it loads.
		saveChallenge(0, 2, 2);
		launch();
		Engine.run(1.4f);
		Assert.Equal(10, ES2.Load<int>("coin"));
		Assert.Equal("Challenge 2", manager.challengeManagerScript.numberText.text);
		Assert.False(ES2.Exists("challenge?tag=progress"));
	}

	[Fact]
	public void a_one_run_challenge_restarts_on_load_and_from_the_fifth_try_is_skipped_by_video() {
		// This is a type 5 challenge with a max of 10, a progress of 3 and 4 tries. Loading resets
		// the progress to 0, and the skip button appears.
		saveChallenge(5, 10, 3, 4);
		launch();
		Engine.run(1.4f);
		var challenges = manager.challengeManagerScript;
		Assert.Equal(0, ES2.Load<int>("challenge?tag=progress"));
		Assert.True(challenges.skip.activeSelf);
		challenges.showRewardedAdForSkip();
		Assert.False(challenges.skip.activeSelf);
		Assert.True(challenges.challengeSkippedPopup.activeSelf);
		Assert.Equal("Challenge 2", challenges.numberText.text);
		Assert.False(ES2.Exists("challenge?tag=tries"));
	}

	[Fact]
	public void settings_toggles_store_and_delete_their_keys_and_pressed_buttons_shrink() {
		launch();
		ui.showSettings();
		Assert.True(shown("settings"));
		// Each toggle is pressed twice. The first press creates its key and shows child 0, and the
		// second deletes the key and shows child 1.
		foreach (var (press, key, button) in new (Action, string, GameObject)[] { (ui.sound, "sound", ui.soundBtn), (ui.music, "music", ui.musicBtn), (ui.haptic, "haptic", ui.hapticBtn) }) {
			press();
			Assert.True(ES2.Exists(key));
			Assert.True(button.transform.GetChild(0).gameObject.activeSelf);
			press();
			Assert.False(ES2.Exists(key));
			Assert.True(button.transform.GetChild(1).gameObject.activeSelf);
		}
		// After both presses of every toggle, the listener volume is 0 and the music's second
		// AudioSource is disabled.
		Assert.Equal(0, AudioListener.volume);
		Assert.False(bgmusic.instance.GetComponents<AudioSource>()[1].enabled);
		ui.buttonScaleDown(ui.soundBtn);
		Assert.Equal(0.85f, ui.soundBtn.transform.localScale.x);
		ui.buttonScaleUp(ui.soundBtn);
		Assert.Equal(1, ui.soundBtn.transform.localScale.x);
		// A second showSettings closes the panel it opened.
		ui.showSettings();
		Assert.False(shown("settings"));
	}

	[Fact]
	public void the_coins_video_opens_the_gift_whose_button_adds_coins() {
		launch();
		// The gift is the second child of the game-over panel.
		var gift = manager.gameoverPanel.transform.GetChild(1).gameObject;
		manager.showRewardedAdForCoins(gift);
		Assert.True(gift.activeSelf);
		manager.giftCoins(50);
		Assert.Equal(30, ES2.Load<int>("coin"));
	}
}
