using UnityEngine;
using System.Collections.Generic;

public class AtomicRallyLevelController : MonoBehaviour
{
	private static AtomicRallyLevelController inst;
	
	[SerializeField]
	private List<GameObject> carPrefabs;
	
	[SerializeField]
	private Transform startPoint;
	
	int playerZorder = 100;
	
	// AI car i (from 0) draws at aiZorderStep * (i + 1), behind the player and each other.
	int aiZorderStep = -10;
	
	// The cars in the order they crossed the line.
	List<BaseCar> crossedLineCars = new List<BaseCar>();
	
	List<BaseCar> rankedCars = new List<BaseCar>();
	
	
	//--------
	public static AtomicRallyLevelController Inst()
	{
		return inst;
	}
	//--------
	void Awake()
	{
		
		inst = this;
		
	}
	//--------
	void Start()
	{
		
		GameObject prefab = carPrefabs[ GameVars.playerCarIndex ];
		
		GameObject go = Instantiate( prefab, startPoint.position, startPoint.rotation );
		
		// The name is the car's id in recorded runs.
		go.name = prefab.name;
		
		go.GetComponent<PlayerCar>().InitFromGenerator( playerZorder );
		
		SpawnAICars();
		
	}
	//--------
	void SpawnAICars()
	{
		
		string levelName = FindObjectOfType<LevelDescriptor>().levelName;
		
		List<RunAsset> runs = RunAssetManager.GetAsset().GetRunsByLevel( levelName );
		
		LevelListAssetItem levelItem = null;
		
		foreach( LevelListAssetItem item in LevelListAsset.GetAsset().GetLevels() ) {
			
			if( item.levelName == levelName ) {
				levelItem = item;
			}
			
		}
		
		int aiIndex = 0;
		
		foreach( RunAsset run in runs ) {
			
			// Once SetLevelDifficulty has set the level's target times, only runs within them race.
			if( levelItem != null && levelItem.maxLevelTime > 0.0f ) {
				
				float totalTime = run.GetTotalTime();
				
				if( totalTime < levelItem.minLevelTime || totalTime > levelItem.maxLevelTime ) {
					continue;
				}
				
			}
			
			GameObject prefab = GetCarPrefab( run.carName );
			
			if( prefab == null ) {
				continue;
			}
			
			GameObject go = Instantiate( prefab, startPoint.position, startPoint.rotation );
			
			go.name = prefab.name;
			
			go.GetComponent<AICar>().InitFromGenerator( run, aiZorderStep * (aiIndex + 1) );
			
			aiIndex++;
			
		}
		
	}
	//--------
	GameObject GetCarPrefab( string carName )
	{
		
		foreach( GameObject prefab in carPrefabs ) {
			
			if( prefab.name == carName ) {
				return prefab;
			}
			
		}
		
		return null;
		
	}
	//--------
	public void StartAllAI()
	{
		
		foreach( AICar aiCar in GenericCollection<AICar>.GetList() ) {
			
			aiCar.StartRace();
			
		}
		
	}
	//--------
	public void CarCrossedLine( BaseCar car )
	{
		
		crossedLineCars.Add( car );
		
	}
	//--------
	void Update()
	{
		
		UpdatePlaces();
		
	}
	//--------
	void UpdatePlaces()
	{
		
		rankedCars.Clear();
		
		rankedCars.AddRange( GenericCollection<BaseCar>.GetList() );
		
		rankedCars.Sort( CompareCarPlaces );
		
		for( int i = 0; i < rankedCars.Count; i++ ) {
			
			BaseCar car = rankedCars[ i ];
			
			// A lone car has no place to show. Hidden markers are still found.
			PositionMarker marker = car.GetComponentInChildren<PositionMarker>( true );
			
			if( rankedCars.Count == 1 ) {
				marker.SetPlace( -1 );
			}
			else {
				marker.SetPlace( i );
			}
			
			PlayerCar playerCar = car as PlayerCar;
			
			if( playerCar != null ) {
				playerCar.currentPlace = i;
			}
			
		}
		
	}
	//--------
	int CompareCarPlaces( BaseCar a, BaseCar b )
	{
		
		int crossedA = crossedLineCars.IndexOf( a );
		int crossedB = crossedLineCars.IndexOf( b );
		
		// Cars over the line come first, in crossing order; the rest follow, furthest x first.
		if( crossedA != -1 && crossedB != -1 ) {
			return crossedA.CompareTo( crossedB );
		}
		
		if( crossedA != -1 ) {
			return -1;
		}
		
		if( crossedB != -1 ) {
			return 1;
		}
		
		return b.transform.position.x.CompareTo( a.transform.position.x );
		
	}
	//--------
	
}
