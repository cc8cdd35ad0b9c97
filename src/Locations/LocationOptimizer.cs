using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Locations
{

	public class LocationOptimizer
	{
		private const int ZONES_COUNT = 4;
		private const int ZONES_GRID = 2;
		private const int VERTEX_COUNT_TO_COMBINE = 10000; // anything above will not be combined
		
		private class CombineInfo 
		{
			public int vertexCount = 0;
			public List<CombineInstance> instances = new List<CombineInstance>();
			public List<GameObject> gameObjects = new List<GameObject>();
			public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
			public string tag;
		}

		private Dictionary<
			KeyValuePair<Material, int>,    // Material * zoneNumber
			CombineInfo                     // all the combine instances and game objects for this material are here
		> m_combine = new Dictionary<KeyValuePair<Material, int>, CombineInfo>();
		private int m_combineCapacity;
		private GameObject m_combineParent;
		
		private MinMax m_xRange, m_zRange;
		
		private string m_meshesPath;
		private int meshIndex;
		
		private bool m_editMode;

		private int m_layerHideInGame = LayerMask.NameToLayer("Hide In Game");

		public LocationOptimizer(LocationBehaviour behaviour, Vector3 observerPosition, MinMax xRange, MinMax zRange, bool editMode, string meshesPath)
		{
			MeshFilter[] filters = behaviour.gameObject.GetComponentsInChildren<MeshFilter>();
			m_meshesPath = meshesPath;
			m_combineCapacity = filters.Length;
			m_xRange = xRange;
			m_zRange = zRange;
			m_combineParent = behaviour.gameObject;

			uint ignored = 0;
			m_editMode = editMode;
			for (int i = 0; i < filters.Length; i++)
			{
				MeshFilter filter = filters[i];
				var filterGameObject = filter.gameObject;

				if (filterGameObject.layer == m_layerHideInGame)
				{
					destroyObject(filterGameObject);
					ignored++;
				}
				else if (filter.sharedMesh != null &&
					filter.sharedMesh.isReadable &&
					filterGameObject.isStatic &&
					filterGameObject.GetComponent<Renderer>() != null &&
					filterGameObject.GetComponent<Renderer>().sharedMaterial != null &&
					filter.sharedMesh.vertexCount < VERTEX_COUNT_TO_COMBINE)
				{
					combineAdd(new CombineInstance
					{
						mesh = filter.sharedMesh,
						transform = filter.transform.localToWorldMatrix
					}, filterGameObject);
				}
			}
			foreach (var item in m_combine)
			{
				combineEnd(item.Key, false);
			}
			
			foreach (var go in toRemove)
			{
				if (go.GetComponent<Collider>() == null && 
				    go.transform.childCount == 0)
				    destroyObject(go);
				else
				{
					destroyObject(go.GetComponent<Renderer>());
					destroyObject(go.GetComponent<MeshFilter>());
				}
			}

			optimizeLights(behaviour);
		}
		
		private int zone(Vector3 position) 
		{
			return m_xRange.segment(ZONES_GRID, position.x) + m_zRange.segment(ZONES_GRID, position.z) * ZONES_GRID;
		}
		
		private void combineAdd(CombineInstance combineInstance, GameObject gameObject)
		{
			Material material = gameObject.GetComponent<Renderer>().sharedMaterial;
			var position = gameObject.transform.position;
			var zoneNo = zone(position);
			// store combine instance per quad instead of per renderer
			var combineKey = new KeyValuePair<Material, int>(material, zoneNo);
			var shadowCastingMode = gameObject.GetComponent<Renderer>().shadowCastingMode;
			var tag = gameObject.tag;

			CombineInfo combineInfo;
			
			if (m_combine.TryGetValue(combineKey, out combineInfo) &&
			    combineInfo.vertexCount + combineInstance.mesh.vertexCount > 65535)
			{
				combineEnd(combineKey);
			}
			if (!m_combine.TryGetValue(combineKey, out combineInfo))
			{
				combineInfo = new CombineInfo
				{
					instances = new List<CombineInstance>(),
					shadowCastingMode = shadowCastingMode,
					tag = tag
				};
				combineInfo.instances.Capacity = m_combineCapacity;
				m_combine[combineKey] = combineInfo;
			}
			combineInfo.instances.Add(combineInstance);
			
			if (combineInfo.tag != tag)
			{
				Debug.LogWarning("Different tags when trying to combine objects " + gameObject.name + ": '" + combineInfo.tag + "' != '" + tag + "'. This is not supported, all objects with the same material should have equal tags.");
			}
			
			if (combineInfo.shadowCastingMode != shadowCastingMode)
			{
				Debug.LogWarning("Different shadowCastingModes when trying to combine objects " + gameObject.name + ": '" + combineInfo.shadowCastingMode + "' != '" + shadowCastingMode + "'. This is not supported, all objects with the same material should have equal shadowCastingModes.");
			}
			
			combineInfo.gameObjects.Add(gameObject);
			combineInfo.vertexCount += combineInstance.mesh.vertexCount;
		}
		
		private void combineEnd(KeyValuePair<Material, int> key, bool removeAfter = true)
		{
			var combineInfo = m_combine[key];
			
			if (combineInfo.gameObjects.Count > 1)
			{
				var combineGameObject = new GameObject("Combined Objects");
				MeshFilter meshFilter = combineGameObject.AddComponent<MeshFilter>();
				var combineMesh = new Mesh();
				combineMesh.CombineMeshes(combineInfo.instances.ToArray());
				meshFilter.sharedMesh = combineMesh;
				
				#if UNITY_EDITOR
				if (m_editMode)
				{
					if (!Application.isPlaying) 
					{
						AssetDatabase.CreateAsset(combineMesh, m_meshesPath + "/mesh_" + meshIndex + ".mesh");
					}
					meshIndex++;
				}
				#endif
				
				MeshRenderer meshRenderer = combineGameObject.AddComponent<MeshRenderer>();
				meshRenderer.sharedMaterial = key.Key;
				meshRenderer.shadowCastingMode = combineInfo.shadowCastingMode;
				combineGameObject.tag = combineInfo.tag;
				combineGameObject.isStatic = true;
				combineGameObject.SetActive(true);
				if (m_combineParent != null)
				{
					combineGameObject.transform.parent = m_combineParent.transform;
				}
				
				foreach (var go in combineInfo.gameObjects)
				{
					toRemove.Add(go);
				}
				
				Debug.Log("Combined " + combineInfo.instances.Count + " meshes from zone " + key.Value + " into 1 mesh with material " + key.Key + " and " + combineInfo.vertexCount + " vertexes");
			}
			
			if (removeAfter)
				m_combine.Remove(key);
		}
		
		private List<GameObject> toRemove = new List<GameObject>();
		
		private void destroyObject(Object o)
		{
			if (m_editMode)
			{
				UnityEngine.Object.DestroyImmediate(o);
			}
			else
			{
				UnityEngine.Object.Destroy(o);
			}
		}

		void optimizeLights(LocationBehaviour behaviour)
		{
			// we are disabling lens flares of lights, in exchange for a small performance boost
			Light[] lights = behaviour.gameObject.GetComponentsInChildren<Light>();
			foreach (Light light in lights) 
			{
				light.flare = null;
			}

			Debug.Log("Disabled halo and flare on " + lights.Length + " lights.");
		}

	}
	
}
