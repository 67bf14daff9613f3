using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene's CheatMode: its player's units run fast and take no damage, and its debugging switch
/// turns the AI overlay and the polygons' share labels on; the armour rule of ranged fire.
/// </summary>
public class CheatModeTests
{
	static Player player(string name)
	{
		return GameObject.Find(name).GetComponent<Player>();
	}

	/// <summary>Places a unit for a player as a scene-placed unit is (ControlledUnit).</summary>
	static MobileUnit place(string type, Player owner, Vector3 position)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(type), position, Quaternion.identity);
		return control(go, owner);
	}

	static MobileUnit control(GameObject go, Player owner)
	{
		go.SetActive(false);
		go.AddComponent<ControlledUnit>().player = owner;
		go.SetActive(true);
		return go.GetComponent<MobileUnit>();
	}

	static float moved(MobileUnit unit, float seconds)
	{
		Vector3 start = unit.transform.position;
		unit.setDestination(start + new Vector3(0, 3, 0));
		Engine.run(seconds);
		float distance = (unit.transform.position - start).magnitude;
		unit.setDestination(unit.transform.position);
		Engine.run(0.1f);
		return distance;
	}

	[Fact]
	public void aCheatingPlayersUnitsRunFastAndTakeNoDamage()
	{
		TestGame.level("Level1");
		TestGame.play();
		CheatMode cheat = TestGame.find<CheatMode>();
		MobileUnit unit = place("AttackerStrong", player("Player"), new Vector3(-3, 0, 0));

		cheat.cheatingPlayer = player("AI");
		float honest = moved(unit, 0.5f);
		double health = unit.getHealth();
		unit.damage(0.25);
		Assert.True(unit.getHealth() < health);

		cheat.cheatingPlayer = player("Player");
		float cheating = moved(unit, 0.5f);
		health = unit.getHealth();
		unit.damage(0.25);
		Assert.Equal(health, unit.getHealth());
		Assert.InRange(cheating / honest, 2.7f, 3.3f);
	}

	[Fact]
	public void armourTakesHalfOfARangedUnitsDamage()
	{
		TestGame.level("Level1");
		TestGame.play();
		Player local = player("Player"), ai = player("AI");
		place("AttackerRanged", local, new Vector3(-3, 0, 0));
		// Armour is no UnitType and has no prefab: it is put together as the unit prefabs are.
		GameObject armourObject = new GameObject("Armour");
		armourObject.SetActive(false);
		armourObject.transform.position = new Vector3(-3, 1.7f, 0);
		armourObject.AddComponent<Renderer>().material = new Material(Shader.Find("Diffuse"));
		armourObject.AddComponent<SphereCollider>().radius = 0.5f;
		armourObject.AddComponent<Rigidbody>();
		armourObject.AddComponent<Armour>();
		MobileUnit armour = control(armourObject, ai);
		place("AttackerRanged", local, new Vector3(3, 4, 0));
		MobileUnit heavy = place("AttackerStrong", ai, new Vector3(3, 5.7f, 0));

		Engine.run(0.5f);

		// Both fired on from the first frame; both heal 0.01 a second meanwhile.
		double healed = 0.01 * 0.5;
		double armourDamage = 1 - armour.getHealth() + healed, heavyDamage = 1 - heavy.getHealth() + healed;
		Assert.True(heavyDamage > 0.02);
		Assert.Equal(heavyDamage / 2, armourDamage, 4);
	}

	[Fact]
	public void theAIOverlayDrawsOnlyWhileTheSceneSaysDebugging()
	{
		TestGame.level("Level1");
		TestGame.play();
		Engine.run(1);
		Assert.DoesNotContain(Engine.drawn, d => d.text.StartsWith("AI plan: ") || d.text.EndsWith("%"));

		TestGame.find<CheatMode>().debugging = true;
		Engine.run(0.1f);
		Assert.Contains(Engine.drawn, d => d.text.StartsWith("AI plan: "));
		// Each polygon's share of the map is labelled.
		Assert.Equal(8, Engine.drawn.Count(d => d.kind == "label" && d.text.EndsWith("%")));
	}
}
