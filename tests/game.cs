using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ControlFreak2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine, an empty save folder and the example's scene, and presses its
/// buttons by calling the components' public methods.
/// </summary>
public abstract class game : IDisposable {
	readonly string saves = Path.Combine(Path.GetTempPath(), "carvspolice-" + Guid.NewGuid());
	protected gameManager manager;
	protected menu ui;
	protected playerMovement car;

	protected game() {
		Engine.reset();
		bgmusic.instance = null;
		CF2Input.pressed = false;
		Application.persistentDataPath = saves;
	}

	public void Dispose() {
		if (Directory.Exists(saves)) {
			Directory.Delete(saves, true);
		}
	}

	protected void launch() {
		scene.start();
		Engine.frame();
		find();
	}

	protected void find() {
		manager = GameObject.FindWithTag("manager").GetComponent<gameManager>();
		ui = manager.revivePanel.transform.parent.GetComponent<menu>();
		car = manager.player.GetComponent<playerMovement>();
	}

	/// <summary>Presses Play with the spawner emptied, so only the test's own cops and coins are in play.</summary>
	protected void playQuietly() {
		var spawner = manager.GetComponent<spawner>();
		spawner.maxCops = spawner.maxCoins = spawner.coinsPooled = 0;
		ui.showGame();
	}

	/// <summary>Three hits, then gameOver's second of waiting.</summary>
	protected void wreck() {
		for (int i = 0; i < 3; i++) {
			car.giveDamage();
		}
		Engine.run(1.1f);
	}

	protected static void saveChallenge(int type, int max, int progress = 0, int tries = 0) {
		ES2.Save(type, "challenge?tag=type");
		ES2.Save(max, "challenge?tag=max");
		ES2.Save("test challenge", "challenge?tag=desc");
		ES2.Save(progress, "challenge?tag=progress");
		ES2.Save(tries, "challenge?tag=tries");
	}

	protected Transform spawn(string prefab, Vector3 at) {
		var spawner = manager.GetComponent<spawner>();
		return PoolBoss.SpawnInPool(prefab == "cop" ? spawner.copPrefab : spawner.coinPrefab, at, Quaternion.identity);
	}

	protected static List<Transform> inPlay(string prefab) => PoolBoss.PoolItemInfoByName(prefab).SpawnedClones;
	protected static bool shown(string panel) => scene.panels.First(p => p.name == panel).activeInHierarchy;
	protected float heading => Mathf.Atan2(car.transform.forward.x, car.transform.forward.z) * Mathf.Rad2Deg;
}
