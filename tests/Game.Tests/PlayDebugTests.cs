using Xunit;
using UnityEngine;
using System.Linq;
public class PlayDebugTests
{
	[Fact]
	public void debugPath()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("run 30");
		var o = new System.IO.StringWriter();
		foreach (var u in Object.FindObjectsOfType<MobileUnit>()) {
			if (u.getPlayer() != Player.findLocalPlayer()) continue;
			var from = u.transform.position;
			var to = new Vector3(8.6f, 6.2f, 0);
			o.WriteLine(u.name + " " + from + " wide " + Map.MapInspector.hasWideDirectLine(from, to));
			foreach (var p in new[]{new Vector3(-6.75f,0,0), new Vector3(-2.25f,0,0), new Vector3(-2.45f,5,0)}) {
				RaycastHit h; bool hit = Physics.Raycast(from, p-from, out h, (p-from).magnitude);
				o.WriteLine("  to " + p + " wide " + Map.MapInspector.hasWideDirectLine(from, p) + " hit " + (hit ? h.collider.name + " " + h.point : "none"));
			}
			var path = Map.Pathfinder.getInstance().getPath(from, to);
			o.WriteLine("  path " + string.Join(" ", path.Select(g => g.transform.position.ToString())));
		}
		System.IO.File.WriteAllText("/tmp/playdbg/out.txt", o.ToString());
	}
}
