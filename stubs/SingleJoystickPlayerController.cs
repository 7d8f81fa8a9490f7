// Stands in for the joystick asset's SingleJoystickPlayerController: while enabled, it turns its
// rotation object toward the stick's direction, which the example, as the on-screen stick, sets.
using UnityEngine;

public class SingleJoystickPlayerController : MonoBehaviour {
	public Transform rotationObject;
	public Vector2 input;
	public float turnSpeed = 5;

	void Update() {
		if (input != Vector2.zero) {
			rotationObject.rotation = Quaternion.Slerp(rotationObject.rotation, Quaternion.LookRotation(new Vector3(input.x, 0, input.y)), turnSpeed * Time.deltaTime);
		}
	}
}
