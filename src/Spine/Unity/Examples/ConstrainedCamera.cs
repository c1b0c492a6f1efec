/*
 * DraggableTransform tracks how far the mouse moves in world space each frame and moves the object
 * by that amount while it is dragged. ConstrainedCamera follows a target plus an offset, clamps
 * the goal to a box from min to max on each axis, and eases toward it.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class DraggableTransform : MonoBehaviour {
		Vector2 mousePreviousWorld;
		Vector2 mouseDeltaWorld;
		Camera mainCamera;

		void Start () {
			mainCamera = Camera.main;
			
		}
		
		void Update () {
			Vector2 mousePosition = Input.mousePosition;
			// Uses the camera's negated z as the depth, so the mouse maps onto the z = 0 plane for
			// a camera placed at negative z.
			Vector2 mouseWorld = mainCamera.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, -mainCamera.transform.position.z));

			// mousePreviousWorld starts at zero, so the first frame's delta is measured from the
			// world origin.
			mouseDeltaWorld = mouseWorld - mousePreviousWorld;
			mousePreviousWorld = mouseWorld;
		}

		void OnMouseDrag () {
			transform.Translate(mouseDeltaWorld);
		}
	}

	public class ConstrainedCamera : MonoBehaviour {

		public Transform target;
		public Vector3 offset;

		public Vector3 min, max;
		public float smoothing = 5f;

		void LateUpdate () {
			Vector3 position = target.position + offset;
			position.x = Mathf.Clamp(position.x, min.x, max.x);
			position.y = Mathf.Clamp(position.y, min.y, max.y);
			position.z = Mathf.Clamp(position.z, min.z, max.z);
			// smoothing × deltaTime is the share of the remaining gap closed each frame. At 5 and
			// 60 fps that is about 0.083. A factor of 1 or more snaps straight to the goal.
			transform.position = Vector3.Lerp(transform.position, position, smoothing * Time.deltaTime);
		}

	}


}
