/*
 * Serializable data saying whether mesh hiding is on, which object it affects, the distance, and
 * whether child meshes count.
 */
using System;
using ParkingGame.Gameplay;
using ParkingGame.VehicleSettings;
using UnityEngine;

namespace ParkingGame.Cameras 
{ 
	[System.Serializable]
	public class MeshHiding
	{
		public bool enableMeshHiding = false;
		public GameObject meshObject = null;
		public float MeshHideDistance = 0.5f;
		public bool hideAllChildMesh = true;
	}
}
