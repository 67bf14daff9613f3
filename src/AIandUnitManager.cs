using UnityEngine;

/// <summary>
/// Singleton which holds many useful variables that can pass information between several AI objects.
/// </summary>
public class AIandUnitManager : MonoBehaviour 
{
	/// <summary>
	/// Holds instance of singleton
	/// </summary>
	private static AIandUnitManager instance;



	/// <summary>
	/// Attribute sits above the doc comment but still applies to the field.
	/// </summary>
	[SerializeField]
	/// <summary>
	/// The area radius of an EnemyUnit signting or an AOE attack.
	/// </summary>
	private float levelAreaRadius = 5f;
	

	[SerializeField]
	/// <summary>
	/// Holds the time that it takes for an AI to forget an enemy unit 
	/// </summary>
	private float timeToRememberEnemyUnit = 5f;
	
	
	

	public static float LevelAreaRadius
	{
		// Static accessors use instance directly and need Awake or the aIandUnitManager getter to
		// have run first.
		get{ return instance.levelAreaRadius; }
	}

	public static float TimeToRememberEnemyUnit
	{
		get{ return instance.timeToRememberEnemyUnit; }
	}

	/// <summary>
	/// Gets the AIandUnitManager script which should be attached to a single instance of an object that survives Awake()
	/// </summary>
	public static AIandUnitManager aIandUnitManager 
	{
		get 
		{
			if (instance == null) 
			{
				// Lazy lookup for callers that run before this object's Awake.
				instance = FindObjectOfType<AIandUnitManager>();
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
		
	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(instance);
		}
		else if( this != instance )
		{
			// Destroys only this component, leaving its GameObject in place, so just one manager
			// survives scene loads.
			Destroy(this);
		}
	}
	

	
	
}
