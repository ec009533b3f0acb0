/*
 * Record of one press, changed in place by the manager and passed by reference to every handler
 * call for that finger.
 */
using UnityEngine;
using System.Collections.Generic;

namespace InputHandling
{
	[System.Serializable]
	public class Touch
	{
		// Public ----

		//Constructor
		public Touch(int finger, Vector3 initialPosition, float timestamp)
		{
			this.finger = finger;
			// previousPosition stays zero until the first move update copies currentPosition into
			// it.
			this.initialPosition = currentPosition = initialPosition;
			this.timestamp = timestamp;
		}

		public int finger;
		public Vector3 initialPosition = Vector3.zero;
		public Vector3 previousPosition = Vector3.zero;
		public Vector3 currentPosition = Vector3.zero;
		public float timestamp;

		public List<Transform> touching = new List<Transform>();

		// ---- Public
	}
}
