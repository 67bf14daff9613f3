using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Selecting own units with the left button (shift adds, alt removes, a double click takes that
/// type nearby, a triple click all of it) and ordering them with the right button.
/// </summary>
public class SelectionTests
{
	static MobileUnit[] strong;

	static void place()
	{
		Battle.start("Level1");
		strong = Enumerable.Range(0, 4).Select(i => Battle.unit<AttackerStrong>(Battle.me, i)).ToArray();
		strong[0].transform.position = new Vector3(-3, 0, 0);
		strong[1].transform.position = new Vector3(-1, 0, 0);
		strong[2].transform.position = new Vector3(3, 4, 0);
		strong[3].transform.position = new Vector3(-4, 4, 0);
		TestGame.command("run 0.5");
	}

	static string click(MobileUnit unit, string how = "")
	{
		return TestGame.command("click " + Battle.screen(unit.transform.position) + " " + how);
	}

	static MobileUnit[] selected()
	{
		return Engine.sceneObjects().Select(go => go.GetComponent<UnitSelection>())
			.Where(s => s != null && s.selected != null).Select(s => s.selected).ToArray();
	}

	[Fact]
	public void aClickSelectsShiftAddsAndAltRemoves()
	{
		place();
		click(strong[0]);
		Assert.Equal(new[] { strong[0] }, selected());
		TestGame.command("run 1");
		click(strong[2], "shift");
		Assert.Equal(2, selected().Length);
		TestGame.command("run 1");
		click(strong[0], "alt");
		Assert.Equal(new[] { strong[2] }, selected());
		TestGame.command("run 1");
		TestGame.command("click 480 100");
		Assert.Empty(selected());
	}

	[Fact]
	public void aDoubleClickTakesItsTypeNearbyAndATripleClickAllOfIt()
	{
		place();
		click(strong[0]);
		click(strong[0]);
		Assert.Equal(2, selected().Length);
		Assert.Contains(strong[1], selected());
		TestGame.command("run 1");
		click(strong[0]);
		click(strong[0]);
		click(strong[0]);
		Assert.Equal(4, selected().Length);
		Assert.DoesNotContain(selected(), u => !(u is AttackerStrong));

		// Alt and a double click drop that type near the unit only.
		TestGame.command("run 1");
		click(strong[0], "alt");
		click(strong[0], "alt");
		Assert.Equal(new[] { strong[3], strong[2] }, selected().OrderBy(u => u.transform.position.x));
	}

	[Fact]
	public void theRightButtonOrdersMovesEvenStraightAboveAUnitAndKeepsAGroupsSpacing()
	{
		place();
		click(strong[0]);
		TestGame.command("click " + Battle.screen(new Vector3(-3, 2, 0)) + " right");
		TestGame.command("run 6");
		Assert.InRange((strong[0].transform.position - new Vector3(-3, 2, 0)).magnitude, 0, 0.2f);

		// Dragged, the trail ends where the button was last held (one step before release).
		TestGame.command("drag " + Battle.screen(new Vector3(-3, 2, 0)) + " " + Battle.screen(new Vector3(-1, 2, 0)) + " right");
		TestGame.command("run 8");
		Assert.InRange(strong[0].transform.position.x, -1.4f, -0.8f);

		// Each of a group goes to the point plus its offset from the group's middle.
		strong[0].transform.position = new Vector3(-3, 2, 0);
		TestGame.command("run 0.5");
		click(strong[1], "shift");
		TestGame.command("click " + Battle.screen(new Vector3(0, 4, 0)) + " right");
		TestGame.command("run 10");
		Assert.InRange((strong[0].transform.position - new Vector3(-1, 5, 0)).magnitude, 0, 0.2f);
		Assert.InRange((strong[1].transform.position - new Vector3(1, 3, 0)).magnitude, 0, 0.2f);

		// A group member that died no longer counts toward the group's middle.
		click(strong[2], "shift");
		strong[2].damage(1000);
		TestGame.command("run 0.5");
		UnitSelector.SetDestination(new Vector3(0, 0, 0));
		TestGame.command("run 10");
		Assert.InRange((strong[0].transform.position - new Vector3(-1, 1, 0)).magnitude, 0, 0.2f);
	}
}
