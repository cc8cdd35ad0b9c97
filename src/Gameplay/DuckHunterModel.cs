/*
 * Holds ad settings downloaded from the game server. Init registers two keys, each defaulting to
 * zero, for every allowed UI state id: a probability and a minimum session count. It also
 * registers four global banner keys, then builds a SafeModel over those keys and starts its
 * download. Callers read the per-state values by state id, and HasToShowGlobalBanner rolls a
 * random chance against the downloaded banner settings.
 */
using System;
using UnityEngine;
using Common.Connection;
using Common.Model;
using Common;
using Common.Utils;

namespace Gameplay {
	public class DuckHunterModel : MonoBehaviourSingleton<DuckHunterModel> {
		/// <summary>
		/// Passed to ModelDescription along with the registered keys.
		/// </summary>
		private const int version = 1;
		private SafeModel safeModel;
	    private ModelDescription modelDescription;

		/// <summary>
		/// Only these ids get keys; the getters below refuse any other id.
		/// </summary>
		private string[] allowedStateIds = {"title.screen", "pause", "game.over", "gameplay", "wave.change"};
		
		public override void Init() {
			base.Init();
			
		    modelDescription = new ModelDescription(version);

		    foreach (string stateId in allowedStateIds) {
			    modelDescription.AddDescription(CreateKeyProbabilityForState(stateId),0.0f);
			    modelDescription.AddDescription(CreateKeyMinSessionsForState(stateId),0);
		    }
		    
		    modelDescription.AddDescription(keyGlobalBannerRequirementMinSessionsId(), 0);
		    modelDescription.AddDescription(keyGlobalBannerRequirementMinLevelsID(), 0);
		    modelDescription.AddDescription(keyGlobalBannerRequirementLevelsDividerID(), 0);
		    modelDescription.AddDescription(keyGlobalBannerRequirementProbabilityID(), 0.0f);
		    
		    safeModel = new SafeModel(DuckHunterConnectionInfo.GAME_NAME, DuckHunterConnectionInfo.GetHomeURL(), modelDescription,SafeModel.Mode.GET_CONTENT);
		    safeModel.StartDownloadFromServer(this);
	    }

		public float AdProbabilityForState(string stateId) {
			if (!StateIdExists(stateId)) {
				Debug.LogWarning("No stateId: "+stateId);
				// An unknown id logs a warning and yields 0 instead of reading a key that was
				// never registered.
				return 0;
			}
			return safeModel.settings.GetFloat(CreateKeyProbabilityForState(stateId));
		}

		public int AdMinSessionsForState(string stateId) {
			if (!StateIdExists(stateId)) {
				Debug.LogWarning("No stateId: "+stateId);
				return 0;
			}
			return safeModel.settings.GetInt(CreateKeyMinSessionsForState(stateId));
		}
		
		private bool StateIdExists(string stateId) {
			foreach(string allowedId in allowedStateIds) {
				if (stateId == allowedId) {
					return true;
				}
			}
			return false;
		}

		private string CreateKeyProbabilityForState(string stateId) {
			// E.g. "pause" gives the key "ad.pause.probability".
			return "ad."+stateId+".probability";
		}		

		private string CreateKeyMinSessionsForState(string stateId) {
			return "ad."+stateId+".minsessions";
		}

		public bool HasToShowGlobalBanner() {
			int minSessions = safeModel.settings.GetInt(keyGlobalBannerRequirementMinSessionsId());
	        int minLevels = safeModel.settings.GetInt(keyGlobalBannerRequirementMinLevelsID());
	        int levelsDivider = safeModel.settings.GetInt(keyGlobalBannerRequirementLevelsDividerID());
	        float probability = safeModel.settings.GetFloat(keyGlobalBannerRequirementProbabilityID());
			
			// Each call rolls a new random number, so repeated calls can return different results.
			bool fulfilled = RequirementsFulfilled(minSessions, minLevels, levelsDivider, probability);
			
			return fulfilled;
	    }

	    private bool RequirementsFulfilled(int minSessions, int minLevels, int levelsDivider, float probability) {
	        int currentSessionsNo = PlayerSession.GetSessionNo();
	        // The session count must be strictly greater: with minSessions 2, session 3 is the
	        // first that can pass.
	        if (currentSessionsNo <= minSessions) {
	            return false;
	        }
	        // Random.value lies in [0, 1], so a probability of 0.25 passes about one call in four,
	        // 0 almost never, and 1 always.
	        if (UnityEngine.Random.value > probability) {
	            return false;
	        }
			return true;
	    }

		private string keyGlobalBannerRequirementMinSessionsId() { return "global.banner.minsessions"; }
		private string keyGlobalBannerRequirementMinLevelsID() { return "global.banner.minlevels"; }
		private string keyGlobalBannerRequirementLevelsDividerID() { return "global.banner.levelsdivider"; }
		private string keyGlobalBannerRequirementProbabilityID() { return "global.banner.probability"; }
    }
}
