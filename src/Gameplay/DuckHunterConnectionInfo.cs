using UnityEngine;

namespace Gameplay {
    public static class DuckHunterConnectionInfo {
	    public static string GAME_NAME = "shooting.clay";

	    /// <summary>
	    /// Debug builds talk to the development server, all other builds to the production one.
	    /// </summary>
	    public static string GetHomeURL() {
		    // A server named by GAME_SERVER_URL (for example one on this machine) comes before both.
		    string envURL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		    if (!string.IsNullOrEmpty(envURL)) {
			    return envURL;
		    }
		    string URL = "http://dev.game-server.example/";
		    string URLprod = "http://prod.game-server.example/";
		    
		    if (UnityEngine.Debug.isDebugBuild) {
			    return URL;
		    }
		    return URLprod;
	    }
    }
}
