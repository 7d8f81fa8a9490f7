// Stands in for Unity's UI, TextMesh Pro and scene management (UnityEngine.UI, TMPro,
// UnityEngine.SceneManagement): plain components that hold what a screen would show.

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		float fill = 1;

		/// <summary>Clamped to 0..1, as Unity does.</summary>
		public float fillAmount { get => fill; set => fill = System.Math.Clamp(value, 0, 1); }
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}

namespace TMPro {
	public class TextMeshProUGUI : UnityEngine.UI.Graphic {
		public string text;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		/// <summary>Destroys all that DontDestroyOnLoad did not keep and runs the builder registered
		/// for the index in Engine.scenes; an index with none logs an error and loads nothing.</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.load(sceneBuildIndex);

		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };
	}
}
