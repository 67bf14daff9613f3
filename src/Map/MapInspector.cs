/*
 * Answers map queries with static methods. Rays in the z=0 plane test whether a straight line
 * between two points is free of colliders. Segment distances test whether a path passes within 5
 * units of any dangerous area. Short rays fired from z=1 toward the map test whether a spot is
 * open ground.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Map {
	public abstract class MapInspector {

		private static int layerMaskIgnoreUnits = 0;
		private const float AREA_RADIUS = 5.0f;


		public static bool hasDirectLine(Vector3 from, Vector3 to) {
			return hasDirectLine (from, to, false);
		}
		
		
		
		//===========================================
		// RAY CASTING
		//===========================================
		
		public static bool hasDirectLine(Vector3 from, Vector3 to, bool ignoreEnemies) {
			// Both points are flattened to z=0, so the ray runs in the map plane and its length is
			// the 2D distance; no hit within that length means the line is clear.
			from = new Vector3 (from.x, from.y, 0);
			to = new Vector3 (to.x, to.y, 0);
			Vector3 direction = (to - from);
			
			bool hits;
			if (ignoreEnemies) {
				hits = Physics.Raycast(from, direction, direction.magnitude, ignoreUnits ());
			} else {
				hits = Physics.Raycast(from, direction, direction.magnitude);
			}
			return !hits;
		}
		
		
		private static int ignoreUnits() {
			if (layerMaskIgnoreUnits == 0) {
				// GetMask sets one bit per named layer, so adding the two masks and inverting hits
				// every layer but those two; zero means the mask has not been built yet.
				layerMaskIgnoreUnits = ~(LayerMask.GetMask ("Units") + LayerMask.GetMask("Ignore Raycast"));
			}
			return layerMaskIgnoreUnits;
		}
		
		
		public static bool hasDirectLine(Vector3 from, Vector3 to, List<Area> dangerousAreas) {
			
			foreach(Area area in dangerousAreas) {
				// An area lies in the way when it is within its radius of the segment between the points.
				if(DistanceToLine(to, from, area.Position) <= AREA_RADIUS) {
					return false;
				}
			}
			
			return true;
		}

		
		public static bool hasWideDirectLine(Vector3 from, Vector3 to) {
			Vector3 forward = to - from;
			Vector3 left = Quaternion.Euler (0, 0, 90) * forward;
			// The direction is turned 90 degrees about z and scaled to 0.3, so two parallel rays
			// 0.6 apart must both be clear.
			left = left.normalized*0.3f;

			bool clear = hasDirectLine (from+left, to+left) && 
						hasDirectLine (from-left, to-left);
			return clear;
		}
		
		
		public static bool hasPath(Vector3 from, Vector3 to, List<Area> dangerousAreas) {
			foreach(Area area in dangerousAreas) {
				if(DistanceToLine(to, from, area.Position) <= AREA_RADIUS) {
					return false;
				}
			}
			
			return true;
		}
		
		public static float DistanceToLine(Vector3 lineTo, Vector3 lineFrom, Vector3 point) {
			// The nearest point of the segment: the point's projection on it, kept between its ends.
			Vector3 direction = (lineTo-lineFrom).normalized;
			float along = System.Math.Clamp(Vector3.Dot(point - lineFrom, direction), 0, (lineTo-lineFrom).magnitude);
			return (point - (lineFrom + direction*along)).magnitude;
		}





		//============================================
		// RAY CASTING VIA CAMERA/TOP VIEW
		//============================================

		//Cast 5 rays from above the map location, to ensure that the location is traversable and frendly for units
		public static bool isMapPassable(Vector3 position) {
			if(isBlocked(position, 0, 0)) 	 { return false; }
			if(isBlocked(position, 0.5f, 0.5f)) { return false; }
			if(isBlocked(position, -0.5f, 0.5f)) { return false; }
			if(isBlocked(position, 0.5f, -0.5f)) { return false; }
			if(isBlocked(position, -0.5f, -0.5f)) { return false; }

			return true;
		}


		private static bool isBlocked(Vector3 pos, float offsetX, float offsetY) {
			//Convert to correct relative position
			Vector3 position = new Vector3(pos.x + offsetX, pos.y + offsetY, 0);
			position.z = 1;
			
			Vector3 direction = new Vector3(0, 0, -1);

			RaycastHit hit = new RaycastHit();
			bool hits = Physics.Raycast(position, direction, out hit, 1);

			// A ray that hits nothing within one unit, or that hits a collider tagged Unit, counts
			// as open, and any other collider blocks; isMapPassable needs the centre and four
			// points half a unit off on each axis to be open.
			if (hit.collider == null || hit.collider.CompareTag("Unit")) {
				return false;
			}

			return true;
		}
	}
}
