/*
 * Runs the wave loop as a state machine advanced in FixedUpdate. IDLE waits for the "Gameplay" UI
 * state, and StartWave then picks a WaveInfo and moves to WAVE_START. Each series then passes
 * through BEFORE_THROW, THROWING, AFTER_THROW and RELOADING until the wave's seriesInWave count is
 * reached, and WAVE_END advances the wave and switches the UI to "Wave Change". A series is thrown
 * by writing curve values for the current throwNumber into SpawnersControllerBehaviour and
 * starting it there. Waves after the intro ones cycle through the remaining entries, and each pass
 * through that cycle adds the offset fields to force, mass, delay and time scale.
 */
using UnityEngine;
using Common.Utils;
using Gameplay.Player;
using GameUI.States;

namespace Gameplay.Clays {
	public class WaveControllerBehaviour : MonoBehaviourSingleton<WaveControllerBehaviour> {
		public WaveInfo[] waveInfo;

		public float forceOffset;
		public float massOffset;
		public float delayOffset;
		public float timeScaleOffset;
		
		public int introWavesNumber;
		
		[HideInInspector] public int seriesSize;
		
		[HideInInspector] public WaveState state;
		
		public enum WaveState {
			WAVE_START, BEFORE_THROW, THROWING, AFTER_THROW, RELOADING, WAVE_END, IDLE
		}

		private bool isSpawning;
		private bool isReloading;
		
		private int wave;
		private int throwNumber;
		private int maxThrowNumber;

		private float timer;
		private float throwTimer;
		
		private int loopSize;
		private int waveSource;
		
		private int offsetNumber;

		private void Awake() {
			FullRestart();

			// Turns off collisions between objects on the "Animal" layer and each other.
			int clayLayer = LayerMask.NameToLayer("Animal");
			Physics.IgnoreLayerCollision(clayLayer, clayLayer);

			state = WaveState.IDLE;
			timer = GlobalConfigurationBehaviour.get.waveDelay;
			
			// The number of non-intro WaveInfo entries that later waves cycle through.
			loopSize = waveInfo.Length - introWavesNumber;
			
		}

		private void FixedUpdate() {
			switch (state) {
				case WaveState.IDLE: 
					if (StateMachine.get.currentState.stateName == "Gameplay") {
						StartWave();
					}
					break;
				case WaveState.WAVE_START:
					if (timer <= 0) {
						isSpawning = false;
						timer = GlobalConfigurationBehaviour.get.beforeThrowSeriesDelay;
						state = WaveState.BEFORE_THROW;
					} else {
						// Dividing by timeScale keeps these delays in unscaled seconds as
						// Time.timeScale changes.
						timer -= Time.deltaTime/Time.timeScale;
					}
					break;
				case WaveState.BEFORE_THROW:
					if (timer <= 0) {
						FullRestart();
						state = WaveState.THROWING;
					} else {
						timer -= Time.deltaTime/Time.timeScale;
					}
					break;	
				case WaveState.THROWING:
					// The local isSpawning marks a series this controller started. The spawner's
					// own flag shows when its throws are done, and the series ends only once all
					// of its clays are also down.
					if (!isSpawning && !SpawnersControllerBehaviour.get.isSpawning) {
						isSpawning = true;
						SpawnThrowSeries();
						// throwNumber is incremented after SpawnThrowSeries, so the first series
						// evaluates the curves at 0, the second at 1, and so on.
						throwNumber ++;
					} else if (isSpawning && !SpawnersControllerBehaviour.get.isSpawning && SpawnersControllerBehaviour.get.AllClaysDown()) {
						isSpawning = false;							
						timer = GlobalConfigurationBehaviour.get.afterThrowSeriesDelay;
						state = WaveState.AFTER_THROW;
					} 
					break;
				case WaveState.AFTER_THROW:
					if (timer <= 0) {
						// E.g. with seriesInWave 3, the wave reloads after the first and second
						// series and ends after the third.
						if (throwNumber < waveInfo[waveSource].seriesInWave) {
							state = WaveState.RELOADING;
							isReloading = true;
						} else {
							state = WaveState.WAVE_END;
						}
					} else {
						timer -= Time.deltaTime/Time.timeScale;
					}
					break;
				case WaveState.RELOADING:
					// The wave leaves RELOADING only after isReloading has been cleared on an
					// earlier frame (by Reload() or FullAmmo() returning true) and Reload() then
					// returns false. Reload() can be called twice in one frame.
					if (!isReloading && !PlayerBehaviour.get.Reload()) {
						timer = GlobalConfigurationBehaviour.get.beforeThrowSeriesDelay;
						state = WaveState.BEFORE_THROW;
					} else if (PlayerBehaviour.get.Reload() || PlayerBehaviour.get.FullAmmo()) {
						isReloading = false;
					}
					break;
				case WaveState.WAVE_END:
					SessionInfo.wave++;
					wave++;
					state = WaveState.IDLE;
					StateMachine.get.ChangeStateTo("Wave Change");
					break;
			}
		}

		public void StartWave() {
			if (state == WaveState.IDLE) {
				FullRestart();
				throwNumber = 0;
				PlayerBehaviour.get.InstantReload();
				InitializePosition();
				
				StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetWaveCount(SessionInfo.wave+1);
				StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().BumpWavesText();
				
				// Worked example with 10 entries and 3 intro waves: wave 5 uses entry 5 with
				// offsetNumber 2/7 = 0. Wave 12 uses entry 3 + (9 % 7) = 5 with offsetNumber 9/7 =
				// 1.
				waveSource = wave < waveInfo.Length ? wave : introWavesNumber + ((wave - introWavesNumber)%(waveInfo.Length - introWavesNumber));
				offsetNumber = (wave-introWavesNumber)/loopSize;
				
				state = WaveState.WAVE_START;
				timer = GlobalConfigurationBehaviour.get.waveDelay;
				
				RefreshTimeScale();
			}
		}

		public void RefreshTimeScale() {
			TimeScaleHelper.value = waveInfo[waveSource].timeScale + timeScaleOffset*offsetNumber;
		}
		public void InitializePosition() {
			PlayerBehaviour.get.InitializePosition(waveInfo[waveSource].playerPosition);
		}
		
		public void FullRestart() {
			SpawnersControllerBehaviour.get.FullRestart();
		}
		
		/// <summary>
		/// Resets only the local wave index and the state; SessionInfo.wave is left unchanged.
		/// </summary>
		public void GameRestart() {
			wave = 0;
			state = WaveState.IDLE;
		}

		private void SetSpawningInfo() {
			seriesSize = (int) waveInfo[waveSource].seriesSizeCurve.Evaluate(throwNumber);
			
			SpawnersControllerBehaviour.get.throwerType = waveInfo[waveSource].throwerTypeCurve.Evaluate(throwNumber);
			// Percent offsets scale the curve value: forceOffset 10 with offsetNumber 2 gives a
			// factor of 1 + 10/100·2 = 1.2. The delay offsets below add seconds instead.
			SpawnersControllerBehaviour.get.forceMin = waveInfo[waveSource].forceMinCurve.Evaluate(throwNumber) * (1 + forceOffset/100 * offsetNumber);
			SpawnersControllerBehaviour.get.forceMax = waveInfo[waveSource].forceMaxCurve.Evaluate(throwNumber) * (1 + forceOffset/100 * offsetNumber);
			SpawnersControllerBehaviour.get.massMin = waveInfo[waveSource].massMinCurve.Evaluate(throwNumber) * (1 + massOffset/100 * offsetNumber);
			SpawnersControllerBehaviour.get.massMax = waveInfo[waveSource].massMaxCurve.Evaluate(throwNumber) * (1 + massOffset/100 * offsetNumber);
			SpawnersControllerBehaviour.get.delayMin = waveInfo[waveSource].delayMinCurve.Evaluate(throwNumber) + delayOffset * offsetNumber;
			SpawnersControllerBehaviour.get.delayMax = waveInfo[waveSource].delayMaxCurve.Evaluate(throwNumber) + delayOffset * offsetNumber;
			SpawnersControllerBehaviour.get.maxYRotationAngle = waveInfo[waveSource].maxYRotationAngle;
			SpawnersControllerBehaviour.get.sidesMaxYRotationAngle = waveInfo[waveSource].sideMaxYRotationAngle;
			SpawnersControllerBehaviour.get.xRotationAngle = waveInfo[waveSource].xRotationAngle;
		}

		private void SpawnThrowSeries() {
			SetSpawningInfo();
			isSpawning = true;

			SpawnersControllerBehaviour.get.StartSpawning();
		}
	}
}
