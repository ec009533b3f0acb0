/*
 * Turns Unity touch input into per-object callbacks each frame: start, move, long, double and end.
 * Objects register a handler for their Transform in one of seven dictionaries. When a finger
 * begins, raycasts pick the registered transform with the largest z, and that transform is stored
 * on the Touch so every later event for that finger goes to the same object. Update runs the
 * detectors in a fixed order, double before start and end last, so a touch that ends this frame
 * can only pair as a double touch on a later frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace InputHandling
{
	public class InputManagerEvolution : MonoBehaviour
	{
		// Public ----

		public float longTouchDuration = 1.0f;
		/// <summary>
		/// Seconds allowed between the start of an ended touch and a new start of the same finger
		/// for the pair to count as a double touch; longTouchDuration above is also in seconds,
		/// measured from the touch start.
		/// </summary>
		public float doubleTouchCatchTime = 0.25f;

		// Methods
		public void RegisterForAllTouches(Transform inputTransform, ITouchAll inputHandler) { allTouchHandlers.Add(inputTransform, inputHandler); }
		/// <summary>
		/// Each Register call uses Dictionary.Add, so registering the same Transform twice in one
		/// dictionary throws ArgumentException. A Transform may sit in several dictionaries, and
		/// the Notify methods then decide which one handles each event.
		/// </summary>
		public void RegisterForTouch(Transform inputTransform, ITouch inputHandler) { touchHandlers.Add(inputTransform, inputHandler); }
		public void RegisterForTouchStart(Transform inputTransform, ITouchStart inputHandler) { touchStartHandlers.Add(inputTransform, inputHandler); }
		public void RegisterForTouchMove(Transform inputTransform, ITouchMove inputHandler) { touchMoveHandlers.Add(inputTransform, inputHandler); }
		public void RegisterForTouchEnd(Transform inputTransform, ITouchEnd inputHandler) { touchEndHandlers.Add(inputTransform, inputHandler); }
		public void RegisterForLongTouch(Transform inputTransform, ITouchLong inputHandler) { longTouchHandlers.Add(inputTransform, inputHandler); }
		public void RegisterForDoubleTouch(Transform inputTransform, ITouchDouble inputHandler) { doubleTouchHandlers.Add(inputTransform, inputHandler); }

		/// <summary>
		/// Unregistering a Transform that is not in that dictionary makes Remove return false, with
		/// no error.
		/// </summary>
		public void UnregisterForAllTouches(Transform inputTransform) { allTouchHandlers.Remove(inputTransform); }
		public void UnregisterForTouch(Transform inputTransform) { touchHandlers.Remove(inputTransform); }
		public void UnregisterForTouchStart(Transform inputTransform) { touchStartHandlers.Remove(inputTransform); }
		public void UnregisterForTouchMove(Transform inputTransform) { touchMoveHandlers.Remove(inputTransform); }
		public void UnregisterForTouchEnd(Transform inputTransform) { touchEndHandlers.Remove(inputTransform); }
		public void UnregisterForLongTouch(Transform inputTransform) { longTouchHandlers.Remove(inputTransform); }
		public void UnregisterForDoubleTouch(Transform inputTransform) { doubleTouchHandlers.Remove(inputTransform); }

		// ---- Public

		// Private ----

		private List<string> objectIsBeingTouched = new List<string>();

		/// <summary>
		/// Maps each registered Transform to its handler; a transform found in any of the seven
		/// dictionaries can become a touch target at start.
		/// </summary>
		private Dictionary<Transform, ITouch> touchHandlers = new Dictionary<Transform, ITouch>();
		private Dictionary<Transform, ITouchAll> allTouchHandlers = new Dictionary<Transform, ITouchAll>();
		private Dictionary<Transform, ITouchStart> touchStartHandlers = new Dictionary<Transform, ITouchStart>();
		private Dictionary<Transform, ITouchMove> touchMoveHandlers = new Dictionary<Transform, ITouchMove>();
		private Dictionary<Transform, ITouchEnd> touchEndHandlers = new Dictionary<Transform, ITouchEnd>();
		private Dictionary<Transform, ITouchDouble> doubleTouchHandlers = new Dictionary<Transform, ITouchDouble>();
		private Dictionary<Transform, ITouchLong> longTouchHandlers = new Dictionary<Transform, ITouchLong>();

		/// <summary>
		/// Touches in progress, one per finger id or mouse button. The move, long and end steps
		/// look a finger up here with First, so a Touch for that finger must have been added by the
		/// start step before they run.
		/// </summary>
		private List<Touch> activeTouches = new List<Touch>();
		/// <summary>
		/// Touches that already got a LongTouch call, so the callback fires once per press; entries
		/// leave when the touch ends.
		/// </summary>
		private List<Touch> longTouchesNotified = new List<Touch>();
		/// <summary>
		/// Ended touches kept as double-touch candidates; an entry is removed when a new start on
		/// the same finger matches it within the catch time.
		/// </summary>
		private List<Touch> doubleTouchesHistory = new List<Touch>();

		private float lastClickTime;
		private float initialInputTime;
		private Vector3 initialPosition;

		private bool resetCoroutineCreated;
		// ---- Private

		void Update()
		{
			DetectTouchInput();
		}

		/// <summary>
		/// Mouse counterpart of DetectTouchInput: buttons 0 to 2 act as finger ids and use the same
		/// lists, and every button maps to the single cursor world position.
		/// </summary>
		void DetectMouseInput()
		{
			Vector3 inputWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			// DETECT DOUBLE TOUCH
			DetectMouseDoubleClick(inputWorldPosition);

			// DETECT TOUCH START
			DetectMouseClickStart(inputWorldPosition);

			// DETECT TOUCH MOVE
			DetectMouseClickMove(inputWorldPosition);

			// DETECT LONG TOUCH
			DetectMouseClickLong(inputWorldPosition);

			// DETECT TOUCH END
			DetectMouseClickEnd(inputWorldPosition);
		}

		void DetectMouseDoubleClick(Vector3 inputWorldPosition)
		{
			List<Touch> doubleTouches = new List<Touch>();

			// Loop through the three possible mouse buttons
			for (int buttonIndex = 0; buttonIndex < 3; buttonIndex++)
			{
				// The window is measured from the earlier touch's start timestamp, not its
				// release. With doubleTouchCatchTime 0.25, a press at 10.00 released at 10.10 and
				// pressed again at 10.20 gives 0.20, a double touch; pressing again at 10.30 gives
				// 0.30 and is ignored.
				if (Input.GetMouseButtonDown(buttonIndex))
				{
					// Cross reference existing touches with the new finger
					Touch doubleTouch = doubleTouchesHistory.FirstOrDefault(t =>
						Time.time - t.timestamp <= doubleTouchCatchTime &&
						t.finger == buttonIndex);
					if (doubleTouch != null)
						doubleTouches.Add(doubleTouch);
					
					// When nothing matched, doubleTouch is null and Remove returns false, leaving
					// the history unchanged.
					doubleTouchesHistory.Remove(doubleTouch);
				}
			}

			FindFrontmostAndNotifyDoubleTouches(doubleTouches);
		}

		/// <summary>
		/// Each callback receives the earlier, ended Touch, and its target is the transform
		/// recorded when that touch started, not whatever lies under the new press.
		/// </summary>
		void FindFrontmostAndNotifyDoubleTouches(List<Touch> touches)
		{
			foreach (Touch touch in touches)
			{
				Transform frontMostTransform = FrontmostTransform(touch.touching);
				NotifyDoubleTouch(touch, frontMostTransform);
				doubleTouchesHistory.Remove(touch);
			}
		}

		/// <summary>
		/// Double touches go to doubleTouchHandlers first, otherwise to allTouchHandlers; ITouch
		/// handlers are never asked, since ITouch has no DoubleTouch.
		/// </summary>
		void NotifyDoubleTouch(Touch touch, Transform frontMostTransform)
		{
			if (frontMostTransform != null)
			{
				ITouchDouble touchHandler = null;
				// double touch hierarchy : double first, then all
				if(doubleTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = doubleTouchHandlers[frontMostTransform];
				else if(allTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = allTouchHandlers[frontMostTransform];

				// Notify
				if(touchHandler != null)
					touchHandler.DoubleTouch(touch);
			}
		}

		void DetectMouseClickStart(Vector3 inputWorldPosition)
		{
			List<Touch> newTouches = new List<Touch>();

			// Loop through the three possible mouse buttons
			for (int buttonIndex = 0; buttonIndex < 3; buttonIndex++)
			{
				if (Input.GetMouseButtonDown(buttonIndex))
				{
					// Time.time at the press is the reference for both the long-touch duration and
					// the double-touch window.
					Touch newTouch = new Touch(buttonIndex, inputWorldPosition, Time.time);
					newTouches.Add(newTouch);
					// Added to activeTouches even if it hits nothing, so the later steps still
					// find it; its touching list then stays empty and those steps notify nobody.
					activeTouches.Add(newTouch);
				}
			}

			CheckIfTouchesOverlapAndNotifyTouchStart(newTouches);
		}

		void CheckIfTouchesOverlapAndNotifyTouchStart(List<Touch> touches)
		{
			foreach (Touch touch in touches)
			{
				// A quick raycast check first, so the full hit list is only built when some
				// collider is under the touch.
				if (IsTouchOverlapping(touch.currentPosition))
				{
					// Looping through the list of transforms at position to find out
					// which transforms are actual registered input objects.
					// GameObjects that are simply overlapping the input object
					// are ignored
					List<Transform> allTransforms = TransformsAtPosition(touch.currentPosition);
					List<Transform> registeredTransforms = allTransforms.FindAll(t =>
						touchHandlers.ContainsKey(t) ||
						allTouchHandlers.ContainsKey(t) ||
						touchStartHandlers.ContainsKey(t) ||
						touchMoveHandlers.ContainsKey(t) ||
						touchEndHandlers.ContainsKey(t) ||
						longTouchHandlers.ContainsKey(t) ||
						doubleTouchHandlers.ContainsKey(t));

					// Picks the registered hit with the largest z, e.g. registered hits at z 0 and
					// 2 give the z 2 transform. Storing it in touching fixes the target for the
					// whole press, so move and end still reach this object after the finger slides
					// off it.
					Transform frontMostTransform = FrontmostTransform(registeredTransforms);
					if (frontMostTransform != null) touch.touching.Add(frontMostTransform);
					NotifyTouchStart(touch, frontMostTransform);
				}
			}
		}

		/// <summary>
		/// Receives null when no registered transform was hit, and then does nothing.
		/// </summary>
		void NotifyTouchStart(Touch touch, Transform frontMostTransform)
		{
			if (frontMostTransform != null)
			{
				ITouchStart touchHandler = null;
				// touch start hierarchy : touchStart first, then allTouches, then touch
				if(touchStartHandlers.ContainsKey(frontMostTransform))
					touchHandler = touchStartHandlers[frontMostTransform];
				else if(allTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = allTouchHandlers[frontMostTransform];
				else if(touchHandlers.ContainsKey(frontMostTransform))
					touchHandler = touchHandlers[frontMostTransform];

				// Notify
				if(touchHandler != null)
					touchHandler.TouchStart(touch);
			}
		}

		void DetectMouseClickMove(Vector3 inputWorldPosition)
		{
			// Loop through the three possible mouse buttons
			List<Touch> movedTouches = new List<Touch>();
			for (int buttonIndex = 0; buttonIndex < 3; buttonIndex++)
			{
				if (Input.GetMouseButton(buttonIndex))
				{
					// GetMouseButton is also true on the press frame, so this lookup relies on
					// DetectMouseClickStart having run earlier in the same pass.
					Touch movedTouch = activeTouches.First(at => at.finger == buttonIndex);
					{
						// On the press frame previous and current both become the press point, so
						// no move is reported until the cursor actually moves.
						movedTouch.previousPosition = movedTouch.currentPosition;
						movedTouch.currentPosition = inputWorldPosition;
						movedTouches.Add(movedTouch);
					}
				}
			}

			CheckIfTouchesMovedAndNotify(movedTouches);
		}

		void CheckIfTouchesMovedAndNotify(List<Touch> touches)
		{
			foreach (Touch touch in touches)
			{
				// Skips touches whose position did not change since the last update; for a held
				// mouse button this drops the frames where the cursor stood still.
				if (touch.previousPosition != touch.currentPosition)
					NotifyTouchMove(touch, FrontmostTransform(touch.touching));
			}
		}

		/// <summary>
		/// The target is touch.touching, chosen at start, so a dragged object keeps getting moves
		/// wherever the finger goes.
		/// </summary>
		void NotifyTouchMove(Touch touch, Transform frontMostTransform)
		{
			if (frontMostTransform != null)
			{
				ITouchMove touchHandler = null;
				// touch move hierarchy : touchMove first, then allTouches, then touch
				if(touchMoveHandlers.ContainsKey(frontMostTransform))
					touchHandler = touchMoveHandlers[frontMostTransform];
				else if(allTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = allTouchHandlers[frontMostTransform];
				else if(touchHandlers.ContainsKey(frontMostTransform))
					touchHandler = touchHandlers[frontMostTransform];

				// Notify
				if(touchHandler != null)
					touchHandler.TouchMove(touch);
			}
		}

		void DetectMouseClickLong(Vector3 inputWorldPosition)
		{
			// Loop through the three possible mouse buttons
			List<Touch> longTouches = new List<Touch>();
			for (int buttonIndex = 0; buttonIndex < 3; buttonIndex++)
			{
				if (Input.GetMouseButton(buttonIndex))
				{
					// Every held button is a candidate here; time, distance and the
					// already-notified check filter them below.
					Touch longTouch = activeTouches.First(at => at.finger == buttonIndex);
					longTouches.Add(longTouch);
				}
			}

			CheckIfIsLongTouchesAndNotify(longTouches);
		}

		void CheckIfIsLongTouchesAndNotify(List<Touch> touches)
		{
			foreach (Touch touch in touches)
			{
				Transform frontMostTransform = FrontmostTransform(touch.touching);
				if (IsLongTouchConditionsRespected(touch, frontMostTransform))
					NotifyLongTouch(touch, frontMostTransform);
			}
		}

		/// <summary>
		/// All four must hold: a target exists, at least longTouchDuration seconds since start, the
		/// touch is within 0.3 world units of its start point, and it has not yet fired for this
		/// press.
		/// </summary>
		bool IsLongTouchConditionsRespected(Touch touch, Transform frontMostTransform)
		{
			return frontMostTransform != null &&
				   IsLongTouchDurationElapsed(touch) &&
				   IsTouchStillInPlace(touch) &&
				   !longTouchesNotified.Contains(touch);
		}
		/// <summary>
		/// With longTouchDuration 1.0 and a start at 5.0, a check at 5.9 gives 0.9 and fails, while
		/// one at 6.0 gives 1.0 and passes.
		/// </summary>
		bool IsLongTouchDurationElapsed(Touch touch)
		{
			float elapsedTime = Time.time - touch.timestamp;
			return elapsedTime >= longTouchDuration;
		}
		bool IsTouchStillInPlace(Touch touch)
		{
			// Measured from initialPosition rather than the previous frame, so small moves add up:
			// 0.2 and then 0.2 more in the same direction puts the touch 0.4 away and blocks the
			// long touch.
			return Vector3.Distance(touch.initialPosition, touch.currentPosition) <= 0.3f;
		}

		void NotifyLongTouch(Touch touch, Transform frontMostTransform)
		{
			if (frontMostTransform != null)
			{
				ITouchLong touchHandler = null;
				// long touch hierarchy : longTouch first, then all
				if(longTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = longTouchHandlers[frontMostTransform];
				else if(allTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = allTouchHandlers[frontMostTransform];

				// Notify
				if(touchHandler != null)
				{
					// Recorded before the callback and only when a handler exists, so a target
					// with no long-touch handler is checked again every frame but never called.
					longTouchesNotified.Add(touch);
					touchHandler.LongTouch(touch);
				}
			}
		}

		void DetectMouseClickEnd(Vector3 inputWorldPosition)
		{
			List<Touch> endingTouches = new List<Touch>();
			for (int buttonIndex = 0; buttonIndex < 3; buttonIndex++)
			{
				if (Input.GetMouseButtonUp(buttonIndex))
				{
					// The released touch leaves activeTouches and joins doubleTouchesHistory, so a
					// press of the same button on a later frame within the catch time pairs with
					// it.
					Touch endingTouch = activeTouches.First(at => at.finger == buttonIndex);
					// Only currentPosition is updated, so the release point is reported to
					// TouchEnd but not as a move.
					endingTouch.currentPosition = inputWorldPosition;
					endingTouches.Add(endingTouch);
					activeTouches.Remove(endingTouch);

					// Keep track of this touch to detect a double click afterwards

					doubleTouchesHistory.Add(endingTouch);
					longTouchesNotified.Remove(endingTouch);
				}
			}

			FindFrontmostAndNotifyTouchEnd(endingTouches);
		}

		void FindFrontmostAndNotifyTouchEnd(List<Touch> touches)
		{
			foreach (Touch touch in touches)
			{
				// End goes to the transform chosen at start even if the release happens over
				// another object.
				NotifyTouchEnd(touch, FrontmostTransform(touch.touching));
			}
		}

		void NotifyTouchEnd(Touch touch, Transform frontMostTransform)
		{
			if (frontMostTransform != null)
			{
				ITouchEnd touchHandler = null;
				// touch end hierarchy : touchEnd first, then allTouches, then touch
				if(touchEndHandlers.ContainsKey(frontMostTransform))
					touchHandler = touchEndHandlers[frontMostTransform];
				else if(allTouchHandlers.ContainsKey(frontMostTransform))
					touchHandler = allTouchHandlers[frontMostTransform];
				else if(touchHandlers.ContainsKey(frontMostTransform))
					touchHandler = touchHandlers[frontMostTransform];

				// Notify
				if(touchHandler != null)
					touchHandler.TouchEnd(touch);
			}
		}

		/// <summary>
		/// Builds a screen ray from the world point by converting it back with WorldToScreenPoint.
		/// Any 2D or 3D collider on that ray counts, registered or not; with no hits the result is
		/// false.
		/// </summary>
		bool IsTouchOverlapping(Vector3 worldPosition)
		{
			bool isTouchingUI = false;

			// 2D RayCastAll (SHOULD PROBABLY NOT BE USED BECAUSE IT'S TOO VARIABLE IN SETTINGS)
			Ray ray2DClick = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
			RaycastHit2D[] hitAll2DClick = Physics2D.GetRayIntersectionAll(ray2DClick, float.PositiveInfinity);

			// 3D RayCastAll
			Ray ray3DClick = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
			// 3D rays reach 100000 units, while the 2D query above is unbounded.
			RaycastHit[] hitAll3DClick = Physics.RaycastAll(ray3DClick, 100000.0f);

			int allCollisions = hitAll2DClick.Length + hitAll3DClick.Length;
			if (allCollisions > 0)
			{
				return true;
			}

			return isTouchingUI;
		}

		/// <summary>
		/// 2D hits come before 3D hits, which matters only for equal z, because OrderByDescending
		/// in FrontmostTransform is stable and keeps the earlier entry.
		/// </summary>
		List<Transform> TransformsAtPosition(Vector3 worldPosition)
		{
			List<Transform> atPosition = new List<Transform>();

			// 2D
			atPosition.AddRange(TransformsWith2DPhysicsAtPosition(worldPosition));
			// 3D
			atPosition.AddRange(TransformsWith3DPhysicsAtPosition(worldPosition));

			return atPosition;
		}
		List<Transform> TransformsWith2DPhysicsAtPosition(Vector3 worldPosition)
		{
			List<Transform> atPosition = new List<Transform>();

			Ray ray2DClick = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
			RaycastHit2D[] hitAll2DClick = Physics2D.GetRayIntersectionAll(ray2DClick, float.PositiveInfinity);

			foreach (RaycastHit2D hit in hitAll2DClick)
			{
				// Hits without a collider are skipped.
				if (hit.collider != null)
				{
					atPosition.Add(hit.collider.transform);
				}
			}

			return atPosition;
		}
		List<Transform> TransformsWith3DPhysicsAtPosition(Vector3 worldPosition)
		{
			List<Transform> atPosition = new List<Transform>();

			Ray ray3DClick = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
			RaycastHit[] hitAll3DClick = Physics.RaycastAll(ray3DClick, 100000.0f);

			foreach (RaycastHit hit in hitAll3DClick)
			{
				if (hit.collider != null)
				{
					atPosition.Add(hit.collider.transform);
				}
			}

			return atPosition;
		}

		/// <summary>
		/// Returns the transform with the largest world z, e.g. 2 out of 0, 2 and -1; an empty list
		/// gives null, which every Notify method treats as no target.
		/// </summary>
		Transform FrontmostTransform(List<Transform> transforms)
		{
			return transforms.OrderByDescending(t => t.position.z).FirstOrDefault();
		}

		/// <summary>
		/// Keeps only transforms in touchHandlers; the start step filters over all seven
		/// dictionaries on its own instead.
		/// </summary>
		List<Transform> InputRegisteredTransforms(List<Transform> transforms)
		{
			return transforms.FindAll(t => touchHandlers.ContainsKey(t));
		}

		/// <summary>
		/// Detects the touch input.
		/// </summary>
		void DetectTouchInput ()
		{
			// DETECT DOUBLE TOUCH
			DetectDoubleTouch();

			// DETECT TOUCH START
			DetectTouchStart();

			// DETECT TOUCH MOVE
			DetectTouchMove();

			// DETECT LONG TOUCH
			DetectLongTouch();

			// DETECT TOUCH END
			DetectTouchEnd();
		}

		void DetectDoubleTouch()
		{
			List<Touch> doubleTouches = new List<Touch>();
			// The loop index is a position in this frame's touch array; fingerId, not the index,
			// identifies a finger across frames.
			for (int finger = 0; finger < Input.touchCount; finger++)
			{
				// Pairing relies on the new press reporting the same fingerId as the ended touch
				// in history.
				if (Input.GetTouch(finger).phase == TouchPhase.Began)
				{
					// Cross reference existing touches with the new finger
					Touch doubleTouch = doubleTouchesHistory.FirstOrDefault(t =>
						Time.time - t.timestamp <= doubleTouchCatchTime &&
						t.finger == Input.GetTouch(finger).fingerId);
					if (doubleTouch != null)
						doubleTouches.Add(doubleTouch);
					doubleTouchesHistory.Remove(doubleTouch);
				}
			}

			FindFrontmostAndNotifyDoubleTouches(doubleTouches);
		}

		void DetectTouchStart()
		{
			List<Touch> newTouches = new List<Touch>();

			// Loop through the character's number of fingers
			for (int finger = 0; finger < Input.touchCount; finger++)
			{
				Vector3 inputWorldPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(finger).position);

				if (Input.GetTouch(finger).phase == TouchPhase.Began)
				{
					// Stored under fingerId so the move, long and end phases of this finger find
					// it in activeTouches.
					Touch newTouch = new Touch(Input.GetTouch(finger).fingerId, inputWorldPosition, Time.time);
					newTouches.Add(newTouch);
					activeTouches.Add(newTouch);
				}
			}

			CheckIfTouchesOverlapAndNotifyTouchStart(newTouches);
		}

		void DetectTouchMove()
		{
			List<Touch> movedTouches = new List<Touch>();
			for (int finger = 0; finger < Input.touchCount; finger++)
			{
				Vector3 inputWorldPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(finger).position);

				if (Input.GetTouch(finger).phase == TouchPhase.Moved)
				{
					// Needs the Touch added when this finger began; First finds nothing otherwise
					// and throws InvalidOperationException.
					Touch movedTouch = activeTouches.First(at => at.finger == Input.GetTouch(finger).fingerId);
					{
						movedTouch.previousPosition = movedTouch.currentPosition;
						movedTouch.currentPosition = inputWorldPosition;
						movedTouches.Add(movedTouch);
					}
				}
			}

			CheckIfTouchesMovedAndNotify(movedTouches);
		}

		void DetectLongTouch()
		{
			// Loop through the character's number of fingers
			List<Touch> longTouches = new List<Touch>();
			for (int finger = 0; finger < Input.touchCount; finger++)
			{
				// Only Stationary frames are checked, so a frame reported as Moved is skipped even
				// when the finger is still within 0.3 units.
				if (Input.GetTouch(finger).phase == TouchPhase.Stationary)
				{
					Touch longTouch = activeTouches.First(at => at.finger == Input.GetTouch(finger).fingerId);
					longTouches.Add(longTouch);
				}
			}
			CheckIfIsLongTouchesAndNotify(longTouches);
		}

		void DetectTouchEnd()
		{
			// Loop through the character's number of fingers
			List<Touch> endingTouches = new List<Touch>();
			for (int finger = 0; finger < Input.touchCount; finger++)
			{
				// Canceled is handled like Ended, so an interrupted touch still sends TouchEnd and
				// becomes a double-touch candidate.
				if (Input.GetTouch(finger).phase == TouchPhase.Ended || Input.GetTouch(finger).phase == TouchPhase.Canceled)
				{
					Vector3 inputWorldPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(finger).position);
					Touch endingTouch = activeTouches.First(at => at.finger == Input.GetTouch(finger).fingerId);

					endingTouch.currentPosition = inputWorldPosition;
					endingTouches.Add(endingTouch);
					activeTouches.Remove(endingTouch);

					// Keep track of this touch to detect a double click afterwards
					doubleTouchesHistory.Add(endingTouch);
					longTouchesNotified.Remove(endingTouch);
				}
			}

			FindFrontmostAndNotifyTouchEnd(endingTouches);
		}
	}
}
