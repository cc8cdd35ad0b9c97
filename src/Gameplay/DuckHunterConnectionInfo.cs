using UnityEngine;

namespace Gameplay {
    public static class DuckHunterConnectionInfo {
	    public static string GAME_NAME = "shooting.clay";

	    /// <summary>
	    /// Debug builds talk to the development server, all other builds to the production one.
	    /// </summary>
	    public static string GetHomeURL() {
		    string URL = "http://dev.game-server.example/";
		    string URLprod = "http://prod.game-server.example/";
		    
		    if (UnityEngine.Debug.isDebugBuild) {
			    return URL;
		    }
		    return URLprod;
	    }
    }
}
