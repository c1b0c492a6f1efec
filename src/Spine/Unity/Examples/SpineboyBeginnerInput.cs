/*
 * Reads Unity input axes and buttons each frame and turns them into move, shoot and jump requests
 * on a SpineboyBeginnerModel.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class SpineboyBeginnerInput : MonoBehaviour {
		public SpineboyBeginnerModel model;

		public string horizontalAxis = "Horizontal";
		public string attackButton = "Fire1";
		public string jumpButton = "Jump";

		/// <summary>
		/// Runs in the editor and fills in model from the same object when it is empty.
		/// </summary>
		void OnValidate () {
			if (model == null) model = GetComponent<SpineboyBeginnerModel>();
		}

		void Update () {
			if (model == null) return;

			float x = Input.GetAxisRaw(horizontalAxis);

			model.TryMove(x);

			// Holding attack requests a shot every frame, while jump is requested only on the
			// frame the button goes down.
			if (Input.GetButton(attackButton)) model.TryShoot();
			if (Input.GetButtonDown(jumpButton)) model.TryJump();
		}
	}
}
