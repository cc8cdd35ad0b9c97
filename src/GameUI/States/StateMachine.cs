/*
 * Runs the UI states as a queue-driven machine. Awake registers each listed state by name,
 * deactivates all of them, starts analytics and ads, limits rotation to landscape and enters the
 * starting state at once. ChangeStateTo only queues a change. Update applies queued changes in
 * order and then updates the current state. Each change finishes and hides the old state, shows
 * and starts the new one, runs the optional callback and logs the screen to analytics.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameUI.States
{
    public class StateMachine : MonoBehaviourSingleton<StateMachine>
    {
        public GoogleAnalyticsV3 googleAnalitycs;

        public string startingStateName;
        public List<StateBehaviour> states = new List<StateBehaviour>();
        Dictionary<string, StateBehaviour> stateNamesToStates = new Dictionary<string, StateBehaviour>();
        Queue<StateChangeInfo> stateChangesInfos = new Queue<StateChangeInfo>();

        public StateBehaviour currentState { get; private set; }
        public delegate void OnStateChanged();

        void Awake()
        {
            foreach (StateBehaviour state in states)
            {
                // Dictionary.Add throws on a duplicate key, so each stateName must be unique.
                stateNamesToStates.Add(state.stateName, state);
                state.active = false;
            }

            googleAnalitycs.StartSession();
            HeyzapHelper.Initialize();
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.orientation = ScreenOrientation.AutoRotation;

            // startingStateName must name a listed state. Otherwise nothing is queued and the
            // Dequeue below throws on the empty queue.
            ChangeStateTo(startingStateName);
            ProcessNextState(stateChangesInfos.Dequeue()); // Invoking ProcessNextState in this Awake(), instead of actually waiting to the first Update()
        }

        public T GetCurrentStateAs<T>() where T : StateBehaviour
        {
            // Returns null when there is no current state or when it is not a T.
            return currentState as T;
        }

        public bool CurrentStateIs<T>() where T : StateBehaviour
        {
            return currentState is T;
        }

        public void ChangeStateTo(string stateName, OnStateChanged onStateChanged = null)
        {
            StateBehaviour newState;
            bool foundState = stateNamesToStates.TryGetValue(stateName, out newState);
            if (!foundState)
            {
                Debug.LogWarning("State " + stateName + " isn't defined!");
                // Unknown names are dropped, so their callback never runs.
                return;
            }

            stateChangesInfos.Enqueue(new StateChangeInfo {nextState = newState, onNextStateProcessed = onStateChanged});
        }

        class StateChangeInfo
        {
            public StateBehaviour nextState;
            public OnStateChanged onNextStateProcessed;
        }

        void Update()
        {
            // A loop rather than a single dequeue, so a change queued by a callback is applied in
            // the same frame. For example, starting a game queues Gameplay, and its callback may
            // queue Tutorial; both are processed here before any UpdateState.
            while (stateChangesInfos.Count > 0)
            {
                ProcessNextState(stateChangesInfos.Dequeue());
            }

            if (currentState != null)
            {
                currentState.UpdateState();
            }

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // The Escape key, which Unity also reports for the Android Back button, is
                // forwarded to the ad SDK every frame regardless of state.
                Heyzap.HeyzapAds.OnBackPressed();
            }
        }

        void ProcessNextState(StateChangeInfo info)
        {
            if (currentState != null)
            {
                currentState.FinishState();
                currentState.active = false;
            }

            currentState = info.nextState;
            info.nextState = null; // nextState gets processed, so it becomes null

            currentState.active = true;
            // The object is activated before StartState so the state's components are enabled
            // while it sets itself up.
            currentState.StartState();

            if (info.onNextStateProcessed != null)
            {
                // Runs after StartState, so a callback can adjust what the new state has just set
                // up.
                info.onNextStateProcessed();
                info.onNextStateProcessed = null;
            }

            googleAnalitycs.LogScreen(currentState.stateName);
            googleAnalitycs.DispatchHits();
        }
    }
}
