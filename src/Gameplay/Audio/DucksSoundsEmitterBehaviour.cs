/*
 * Plays duck sounds at a rate scaled to the number of clays on the current wave, and only while
 * the Gameplay state is current.
 */
using GameUI.States;
using UnityEngine;

namespace Gameplay.Audio
{
    public class DucksSoundsEmitterBehaviour : RandomDelayPlaySoundBehaviour
    {
        public AnimationCurve playsPerSecondPerDuck = AnimationCurve.Linear(0, 0, 30, 2);
        public float randomnessMultiplier = 1.35f;
        uint lastAnimalsOnScreen;

        protected override void FixedUpdate()
        {
            if (MonoBehaviourSingleton<StateMachine>.get.CurrentStateIs<GameplayStateBehaviour>())
            {
                base.FixedUpdate();
                // The delays are rebuilt only when the count changes. With the default curve, 15
                // clays give 1 play per second, so the delay range becomes 1 to 1.35 seconds.
                if (lastAnimalsOnScreen != SessionInfo.claysOnWave)
                {
                    lastAnimalsOnScreen = SessionInfo.claysOnWave;
                    float playsPerSecond = playsPerSecondPerDuck.Evaluate(lastAnimalsOnScreen);
                    if (playsPerSecond > 0)
                    {
                        delayFrom = 1.0f/playsPerSecond;
                        delayTo = delayFrom*randomnessMultiplier;
                    }
                    else
                    {
                        // When the curve gives zero or less, both bounds are set to the largest
                        // float, so no further sound comes due.
                        delayFrom = delayTo = System.Single.MaxValue;
                    }
                    // Applies the new range at once, still measured from the last play.
                    RecalculateCurrentDelay();
                }
            }
        }
    }
}
