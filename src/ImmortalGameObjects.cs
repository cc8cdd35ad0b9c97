using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// this singleton contains list of all immortal game objects, which are not destroyed during level load.
/// </summary>
public class ImmortalGameObjects {
    /// <summary>
    /// Created lazily on first access through Get and kept for the life of the process.
    /// </summary>
    private static ImmortalGameObjects m_singleton;
    private List<GameObject> m_immortals;
	
    private ImmortalGameObjects() {
        m_immortals = new List<GameObject>();
    }
	
    public static ImmortalGameObjects Get {
        get {
            if (m_singleton == null) {
                m_singleton = new ImmortalGameObjects();
			}
            return m_singleton;
        }
    }
	
	// adds immortal
	public void add(GameObject gameObject)
	{
		// Duplicates are allowed; remove only drops the first occurrence.
		m_immortals.Add(gameObject);
	}

	// removes immortal
	public void remove(GameObject gameObject)
	{
		m_immortals.Remove(gameObject);
	}
	
	// returns true if gameObject is immortal, false otherwise
	public bool check(GameObject gameObject)
	{
		return m_immortals.Contains(gameObject);
	}
	
}
