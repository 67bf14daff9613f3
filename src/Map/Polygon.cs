/*
 * Builds and colours one map region. The build RPC takes corner objects, recentres the region
 * among them and fills a mesh with a fan of triangles over the corners, sorted by angle around the
 * first one. Start hands the mesh corners in world space and the magnitude to a PolygonCapture,
 * which holds who controls the region. Each Update advances that capture and tints the material
 * toward the controller's colour, more weakly for larger magnitudes. A static sum of squared
 * magnitudes is reset in each Awake and added to in each Start, so debug mode can label each
 * region's share.
 */
using UnityEngine;
using Game;

namespace Map {
	public class Polygon : MonoBehaviour {

		private const float MIN_BRIGHTNESS = 0.7f;
		private const float MAX_BRIGHTNESS = 0.9f;
		private const float Z_POSITION = -0.9f;
		private const float MAX_DIST_FROM_CENTER = 2f;


		public int id;

		private PolygonCapture capture;

		public float magnitude; //Between 0 and 1
		private Color color;

		private static float debugTotalMagnitude; //Not used in game, but to print statistics at start of game




		public Player getControllingPlayer() {
			//Return null if capture is not initialised
			if(capture == null) {
				return null;
			}
			return capture.getController();
		}
		
		public MobileUnit getDefendingUnit() {
			//Return null if capture is not initialised
			if(capture == null) {
				return null;
			}
			return capture.getDefendingUnit();
		}


		void Awake() {
			//Hide islands
			transform.GetChild(0).GetComponent<Renderer>().enabled = false;

			debugTotalMagnitude = 0;
			capture = new PolygonCapture();
		}


		void Start() {
			if(id == 0) {
				Debug.Log ("Polygon 0 Start. Controller ="+capture.getController());
			}
			// The corners come from the mesh, so the capture gets the built corners only if build
			// ran before this.
			capture.init(magnitude, cornerPositions());

			debugTotalMagnitude += magnitude*magnitude;

            if (!MapInspector.isMapPassable(transform.position)) {
				Debug.LogWarning("Polygon "+id+" is too close to a wall");
			}
		}


		void OnGUI() {
			if(CheatMode.isDebugging()) {
				float polygonOccupancy = magnitude * magnitude;
				// Only regions with at least 1% of the total get a label; for example, a squared
				// magnitude of 0.25 out of a total of 5 shows 5%.
				if(polygonOccupancy >= debugTotalMagnitude / 100) {
					int percentOccupancy = (int)( 100 * (polygonOccupancy) / (debugTotalMagnitude));
					Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
					Rect rect = new Rect(screenPos.x-10, Screen.height-screenPos.y-10, 20, 20);
					string label = ""+percentOccupancy+"%";
					GUI.Label(rect, label);
				}
			}
		}


		[RPC]
		internal void build(int polygonId) {
			if(id == 0) {
				Debug.Log ("Build polygon 0");
			}

			PolygonCorner[] corners = PolygonBuilder.getPolygonCorners (polygonId);
			setPosition (corners);

			Mesh mesh = new Mesh ();
			MeshFilter meshFilter = GetComponent<MeshFilter> ();
			meshFilter.mesh = mesh;
			
			mesh.vertices = createVertices (corners);		

			// Every vertex gets the same UV (0,0), so the mesh shows a single point of any
			// texture.
			Vector2[] uvs = new Vector2[mesh.vertices.Length];
			for (int i=0; i<uvs.Length; ++i) {
				uvs [i] = new Vector2 (0, 0);
			}
			mesh.uv = uvs;

			mesh.triangles = createTriangles (corners.Length);		
			mesh.RecalculateNormals ();


			// Clamped to 0..1 because Update maps magnitude linearly onto a brightness between 0.7
			// and 0.9.
			if (magnitude < 0) {
				magnitude = 0;
			}
			if (magnitude > 1) {
				magnitude = 1;
			}
			color = new Color(MIN_BRIGHTNESS, MIN_BRIGHTNESS, MIN_BRIGHTNESS, 1);
			GetComponent<Renderer> ().material.color = color;
		}


		internal void setControllingPlayer(Player player) {
			capture.setController(player);
			if(id == 0) {
				Debug.Log ("Polygon 0 setControllingPlayer " + capture.getController().name);
			}
		}


		private void setPosition(PolygonCorner[] corners) {
			// Only z is forced here; x and y move to the corners' average only when it is more
			// than 2 units away, for example when the region sits 3 units off its corners' centre.
			transform.position = new Vector3(transform.position.x, transform.position.y, Z_POSITION);

			Vector3 average = Vector3.zero;
			for(int i=0; i<corners.Length; ++i) {
				average += corners[i].transform.position/corners.Length;
			}
			average.z = Z_POSITION;

			if((average - transform.position).magnitude > MAX_DIST_FROM_CENTER) {
				transform.position = average;
				Debug.LogWarning("Polygon "+id+" is not placed within its corners");
			}
		}
		
		private Vector3[] createVertices(PolygonCorner[] corners) {
			Vector3[] vertices = new Vector3[corners.Length];
			for (int i=0; i<corners.Length; ++i) {
				// Vertices are relative to the object's position; cornerPositions adds that
				// position back to give world coordinates.
				vertices [i] = new Vector3 (corners [i].transform.position.x - transform.position.x,
				                            corners [i].transform.position.y - transform.position.y, 
				                            0);
			}
			
			//Clockwise sort. reference = first value
			Vector3 awayFromPolygon = vertices [0];

			// Keeps the first corner first and orders the rest by clockwise angle from it, so the
			// fan triangles go in one order. The sort moves the array's elements, so the first
			// corner is compared by its value, not by its slot.
			System.Array.Sort (vertices, delegate(Vector3 x, Vector3 y) {
				if (x == y) {
					return 0;
				}
				if (x == awayFromPolygon) {
					return -1;
				}
				if (y == awayFromPolygon) {
					return 1;
				}
				
				float xAngle = clockwiseAngle(awayFromPolygon, x);
				float yAngle = clockwiseAngle(awayFromPolygon, y);
				if (xAngle < yAngle) {
					return -1;
				}
				else if (xAngle > yAngle) {
					return 1;
				}
				return 0;
			});
			
			return vertices;
		}
		
		private float clockwiseAngle(Vector3 a, Vector3 b) {
			// Vector3.Angle never exceeds 180, so the z sign of the cross product picks the side:
			// for a=(1,0), b=(0,1) the cross points along +z, giving 270, and b=(0,-1) gives 90.
			float angle = Vector3.Angle (a, b);
			Vector3 cross = Vector3.Cross (a, b);
			if (Vector3.Dot (cross, Vector3.forward) > 0) {
				angle = 360 - angle;
			}
			return angle;
		}
		
		private int[] createTriangles(int polygonCorners) {
			int[] triangles = new int[(polygonCorners - 2) * 3];
			
			//For simplicity, create triangle fan. Every triangle has (0,0,0) as a corner
			for (int i=0; i<polygonCorners-2; ++i) {
				// For 5 corners this yields (0,2,1), (0,3,2) and (0,4,3), three triangles that all
				// share vertex index 0, the first sorted corner.
				triangles [i * 3 + 0] = 0;
				triangles [i * 3 + 1] = i + 2;
				triangles [i * 3 + 2] = i + 1;
			}
			
			return triangles;
		}
		
		private Vector3[] cornerPositions() {
			Mesh mesh = GetComponent<MeshFilter>().mesh;
			Vector3[] vertices = new Vector3[mesh.vertices.Length];
			for(int i=0; i<mesh.vertices.Length; ++i) {
				vertices[i] = new Vector3(mesh.vertices[i].x + transform.position.x,
				                          mesh.vertices[i].y + transform.position.y,
				                          0);
			}
			return vertices;
		}



		void Update () {
			capture.Update ();

			// Magnitude 0 gives brightness 0.7 and tint strength 0.9, and magnitude 1 gives 0.9
			// and 0.3.
			float brightness = MIN_BRIGHTNESS + (MAX_BRIGHTNESS-MIN_BRIGHTNESS)*magnitude;

			//Linear interpolation between normal and the colour of whoever is controlling it
			float tintStrength = 3 - 3 * brightness;
			Color controlColor = capture.getControllerColor();

			// The tint is the complement of the controller colour, scaled to sum to 1 and then to
			// the tint strength; for pure red (1,0,0) the shares are (0,0.5,0.5), and at strength
			// 0.9 the colour becomes (1,0.55,0.55).
			float tintRed = (1-controlColor.r);
			float tintGreen = (1-controlColor.g);
			float tintBlue = (1-controlColor.b);
			float total = tintRed + tintGreen + tintBlue;
			tintRed = tintRed / total;
			tintGreen = tintGreen/total;
			tintBlue = tintBlue/total;
			tintRed *= tintStrength;
			tintGreen *= tintStrength;
			tintBlue *= tintStrength;

			color.r = 1-tintRed;
			color.g = 1-tintGreen;
			color.b = 1-tintBlue;

			GetComponent<Renderer> ().material.color = color;
		}
	}
}
