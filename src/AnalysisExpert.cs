/*
 * Keeps map areas ordered roughly from least to most recently visited and publishes that list
 * under UnexploredAreas. Each run checks one area, cycling through Areas. When a live mobile unit
 * of the AI is within 2 of that area, the area moves to the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;

class AnalysisExpert : AbstractExpert
{
	List<Area> areasSortedByExploration;
	int nextAreaToCheck;
	
	internal AnalysisExpert(Blackboard blackboard) : base(blackboard)
	{
	}
	
	public override void run () {
		List<Area> areas = blackboard.read(Blackboard.Field.Areas) as List<Area>;
		// Areas must be on the blackboard by the first run, as the copy is made from it.
		if (areasSortedByExploration == null)
		{
			// initialize
			areasSortedByExploration = new List<Area>(areas);
		}
		
		Player me = blackboard.read(Blackboard.Field.Me) as Player;
		if (me.production != null && areas != null)
		{
			IUnit[] units = me.production.units;
			Area nextArea = areas[nextAreaToCheck];
			if (isCloseToUnit(nextArea, units))
			{
				areasSortedByExploration.Remove(nextArea);
				areasSortedByExploration.Add(nextArea);
			}
			
			// Wraps to 0 after the last area, so n runs check all n areas once.
			nextAreaToCheck = (nextAreaToCheck + 1) % areas.Count;
			
			blackboard.write(Blackboard.Field.UnexploredAreas, areasSortedByExploration);
		}
		
		
	}
	
	private bool isCloseToUnit(Area area, IUnit[] units)
	{
		for (int i = 0; i < units.Length; i++)
		{
			if (units[i] is MobileUnit && units[i].isAlive())
			{
				float distanceToUnit = ((units[i] as MobileUnit).transform.position - area.Position).magnitude;
				if (distanceToUnit < 2)
					return true;
			}
		}
		
		return false;
	}
}
