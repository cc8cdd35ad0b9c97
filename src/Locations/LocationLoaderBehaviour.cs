using UnityEngine;
using System.Collections.Generic;

namespace Locations
{
	// singleton behaviour
	public class LocationLoaderBehaviour : MonoBehaviourSingleton<LocationLoaderBehaviour>
	{
		const float locationInstantiateCheckDuration = 0.2f; // time (in seconds ) to call a second time InstantiateLocation if currentLocationBehaviour is null
		private LocationBehaviour currentLocationBehaviour;

		// names as located in Resources/Locations/[name]/
		// List is that way so we can add or remove maps without touching the code
		// Dictionary allows for storing just a part of the location in RAM (by storing the path instead)
		public List<string> locationsNames = new List<string>(){
			"North_America",
			"Horn_of_Africa",
			"Harzu",
			"Lake",
			"Tatra"
		};
		/// <summary>
		/// Cache keyed by location name; a prefab that fails to load is never added, so it is
		/// retried on every later request.
		/// </summary>
		private Dictionary<string, GameObject> locationPrefabs = new Dictionary<string, GameObject>();
		/// <summary>
		/// Stays -1 until a random pick or a load by name sets it; DebugLoadLocation leaves it
		/// unchanged.
		/// </summary>
		private int lastLoadedLocationIndex = -1; // = -1 when there were no locations loaded

		// load location (and destroy previous if needed) and initialize
		public void LoadRandomLocationAndInitialize()
		{
			DestroyLocation();
			if(locationsNames.Count>0) // load a location (picked at random: cannot be the same as current location, if possible)
			{
				int locationIndex;
				if (locationsNames.Count>1) {
					// determine location index (random), cannot be the same as last loaded location index
					do {
						// Range's upper bound is exclusive for ints, so this yields 0..Count-1;
						// the loop only ends because Count > 1 guarantees another index exists.
						locationIndex = UnityEngine.Random.Range(0, locationsNames.Count);
					} while(locationIndex == lastLoadedLocationIndex);
					lastLoadedLocationIndex = locationIndex;
				}
				else
				{
					// With a single location the only choice is repeated, and
					// lastLoadedLocationIndex is not updated here.
					locationIndex = 0;
				}

				// instantiate location (prefab)
				InstantiateLocation(locationIndex);
				
				// initialize location
				if(currentLocationBehaviour!=null) 
				{
					currentLocationBehaviour.Initialize();
				}
			}
		}

		// name comparison: name is capitalized and words are separated by underscore("_")
		public void LoadLocationAndInitialize(string name)
		{
			DestroyLocation();
			if(locationsNames.Count>0) // load a location (picked by name)
			{
				// An unknown name silently falls back to the first location rather than failing.
				int locationIndex = 0; // 0 is the default (in case name has not found)
				
				// determine location index
				if(locationsNames.Contains(name)) {
					locationIndex = locationsNames.IndexOf(name);
				}
				
				// instantiate location (prefab)
				InstantiateLocation(locationIndex);
				lastLoadedLocationIndex = locationIndex; // for debug
				
				// initialize location
				if(currentLocationBehaviour!=null) 
				{
					currentLocationBehaviour.Initialize();
				}
			}
		}

		/// <summary>
		/// Does not destroy the current location first, so calling this while one is loaded leaves
		/// the previous instance in the scene. An index outside locationsNames throws.
		/// </summary>
		public void DebugLoadLocation(int locationIndex)
		{
			InstantiateLocation(locationIndex);

			// initialize location
			if(currentLocationBehaviour!=null) 
			{
				currentLocationBehaviour.Initialize();
			}
		}

		// location must be destroyed from previous level instance of this manager before using this
		private void DestroyLocation()
		{
			if(currentLocationBehaviour!=null) 
			{
				// Destroy is deferred to the end of the frame, so the old location still exists
				// while the new one is instantiated in the same call.
				Destroy(currentLocationBehaviour.gameObject);
				currentLocationBehaviour = null;
			}
		}

		// loads each location prefab only once, then instantiates it
		private void InstantiateLocation(int locationIndex)
		{
			// retrieving prefab: if not FIND (as a whole), load it (as seperate prefab)
			GameObject prefab;
			string locationName = locationsNames[locationIndex];
			if(!locationPrefabs.TryGetValue(locationName, out prefab)) // when not yet loaded->add and load
			{
				string resourceLocationPath = "Locations/" + locationsNames[locationIndex] + "/prefab";
				prefab = Resources.Load<GameObject>(resourceLocationPath);
				if(prefab == null)
				{
					Debug.LogWarning("Could not location prefab " + resourceLocationPath);
					// On a missing prefab currentLocationBehaviour stays null, so callers skip
					// Initialize.
					return;
				}
				locationPrefabs.Add(locationName, prefab);
			}
			// here we have the prefab no matter if the location was found in dictionary or has it's prefab loaded
			
			// instantiate prefab
			GameObject locationGameObject = Instantiate(prefab);
			
			// assign location behaviour
			currentLocationBehaviour = locationGameObject.GetComponent<LocationBehaviour>();
		}
	}
}
