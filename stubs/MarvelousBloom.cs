// Stands in for the Marvelous Bloom image effect (a renderer effect): nothing renders; fever tweens
// its intensity.
namespace Kirnu {
	public class MarvelousBloom : UnityEngine.MonoBehaviour {
		public float intensity;
	}
}
