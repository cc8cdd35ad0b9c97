/*
 * Sends usage events for this game to the home server. Init builds a Stats client and runs its
 * init coroutine, and each public method starts the matching tracking coroutine on this behaviour.
 */
using Common;
using Common.Connection;
using UnityEngine;

namespace Gameplay {
    public class DuckHunterStats : MonoBehaviourSingleton<DuckHunterStats> {
		private Stats stats;
	    
	    public override void Init() {
		    base.Init();
		    
		    stats = new Stats(DuckHunterConnectionInfo.GAME_NAME, DuckHunterConnectionInfo.GetHomeURL());
		    StartCoroutine(stats.OnInit(this));
	    }
	    
	    public void SeeOtherGamesClicked() {
		    StartCoroutine(stats.TrackSeeOtherGamesClicked());
	    }
	    
	    public void AdShown() {
		    StartCoroutine(stats.TrackAdShown());
	    }

	    public void AdClicked() {
		    StartCoroutine(stats.TrackAdClicked());
	    }

	    
    }
}
