/*
 * Runs the player during play: it tracks hit points, places the player at one of a location's
 * positions, and turns input into aiming and shooting. LocationBehaviour.Initialize supplies the
 * positions, and InitializePosition moves the player and re-equips the weapon through
 * WeaponLoaderBehaviour. Each frame while alive, UpdateInput turns the camera and weapon toward a
 * FakeWall hit point. On a fresh press it spends ammo and casts an Animal-layer ray through
 * ShootingController.Shoot. Score, hit point and ammo changes go to the gameplay UI state and to
 * the static SessionInfo counters.
 */
using UnityEngine;
using Gameplay;
using Gameplay.Clays;
using Gameplay.Player;
using GameUI.States;

namespace Gameplay.Player
{
    public class PlayerBehaviour : MonoBehaviourSingleton<PlayerBehaviour> {

        /// <summary>
        /// SetFullHp restores this many hit points. With 5, the fifth GetHit call brings hp to zero
        /// and calls Die.
        /// </summary>
        private const uint hpCapacity = 5;

        public CameraModifiersBehaviour cameraModifiers;
        public WeaponLoaderBehaviour weaponController;
        
        private Transform[] playerPositions;
        /// <summary>
        /// Index into playerPositions. A value of -1 means no position has been taken since the
        /// last InitializeWithPositionAndRotationFrom.
        /// </summary>
        private int currentPosition;
        private uint hp;
        private bool alive = true;

        public bool isAlive { get { return alive; }}

        void Awake() {
            GameRestart();
        }

        public void GameRestart() {
            SetFullHp();
            WaveControllerBehaviour.get.GameRestart();
        }

        public void InitializeWithPositionAndRotationFrom(Transform[] transforms) {
            playerPositions = transforms;
            // Resetting to -1 lets InitializePosition(0) below pass its pos != currentPosition
            // check, and it also triggers the one-time spawner setup.
            currentPosition = -1;

            StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetClayCount(SessionInfo.totalScore);
            updateHpUI();
            alive = true;
            InitializePosition(0);
        }

        public void InitializePosition(int pos) {
            // On the first placement the spawners are set up from the transform at index 2,
            // whichever position the player starts at.
            if(currentPosition == -1)
                SpawnersControllerBehaviour.get.InitializePosition(playerPositions[2]);

            // A request for the current position or for an index outside the array is ignored, so
            // the weapon is not reset for it.
            if(playerPositions != null && pos != currentPosition && pos >= 0 && pos < playerPositions.Length) {
                currentPosition = pos;

                transform.position = playerPositions[currentPosition].position;
                transform.rotation = playerPositions[currentPosition].rotation;

                cameraModifiers.SetBaseRotation(transform.rotation);
                // SetWeaponWithName also refills ammo and replays the show animation, so this
                // happens on every position change.
                weaponController.SetWeaponWithName("Shotgun");
            }
        }

        public void Die() {
            StateMachine.get.ChangeStateTo("Game Over", null);
            alive = false;
        }

        public void GetHit() {
            hp--;
            updateHpUI();

            if(hp == 0) {
                Die();
            }
        }

        public void SetFullHp() {
            hp = hpCapacity;
            updateHpUI();
        }

        /// <summary>
        /// The UI is only updated while the gameplay state is current. The call from Awake may find
        /// another state, and InitializeWithPositionAndRotationFrom calls this again once placement
        /// starts.
        /// </summary>
        private void updateHpUI() {
            if (StateMachine.get.CurrentStateIs<GameplayStateBehaviour>()) {
                StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetHp(hp);
            }
        }

        public bool Reload() {
            return weaponController.Reload();
        }

        public bool FullAmmo() {
            return weaponController.FullAmmo();
        }

        public void InstantReload() {
            if(weaponController.currentWeaponBehaviour != null) weaponController.currentWeaponBehaviour.FullInstantReload();
        }

        public void SetCurrentPosition(int pos) {
            // This only records the index, and an out-of-range value becomes 0; the transform is
            // not moved. For example, pos 7 with 3 positions gives 0.
            currentPosition = pos < 0 || pos >= playerPositions.Length ? 0 : pos;
        }

        public int GetCurrentPosition() {
            return currentPosition;
        }

        void Update() {
            if(isAlive) {
                UpdateInput();
            }
        }

        private void UpdateInput() {
            GameInput.get.Update();

            if (GameInput.get.started || GameInput.get.holding) {

                // Don't let the weapon shoot over ui buttons
                if(!StateMachine.get.CurrentStateIs<GameplayStateBehaviour>() || 
                    !StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().CheckIfCanShootOver(GameInput.get.position))
                    return;

                // Aiming ray against the FakeWall layer. A null result means it missed, and neither the
                // camera nor the weapon is turned.
                var weaponTest = ShootingController.WeaponRotationTest(transform.position, GameInput.get.position);
                if(weaponTest != null) {
                    cameraModifiers.RotateTowardsHitPoint(weaponTest.fakeHitPoint);
                }

                // Aiming follows a held press, but a shot is only tried on the frame the press
                // starts. TryToShoot refuses it while reloading or when out of ammo.
                if(GameInput.get.started && weaponController.currentWeaponBehaviour.TryToShoot()) {
                    cameraModifiers.ShotShake();
                    weaponController.weaponAnimator.ShootEffect();
                    if(weaponTest != null) {
                        weaponController.weaponAnimator.RotateTowards(weaponTest.fakeHitPoint);
                    }
                    // Score only rises when Shoot reports a fatal hit. shotsFired counts every
                    // shot that was allowed, misses included.
                    if(ShootingController.Shoot(transform.position, GameInput.get.position)) {
                        SessionInfo.claysKilled++;
                        SessionInfo.totalScore++;
                        StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetClayCount(SessionInfo.totalScore);
                        StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().BumpPointsText();
                    }
                    SessionInfo.shotsFired++;
                }

            }                
        }
    }

    public static class ShootingController {

        const float MAX_DISTANCE = 9999;

        public static bool Shoot(Vector3 playerPosition, Vector2 cameraPoint) {

            int layerMask = LayerMask.GetMask("Animal");

            Ray ray = Camera.main.ScreenPointToRay(cameraPoint);
            // Moving the origin back 100 units along the ray lets it hit Animal colliders lying up
            // to that far behind the camera's near-plane point.
            ray.origin = ray.origin - ray.direction * 100;
            
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, MAX_DISTANCE, layerMask)) {
                var clayRoot = hitInfo.collider.GetComponentInParent<ClayBehaviour>();
                if (clayRoot != null) {
                    // Damage is always 1, and a hit only counts when GotShot returns true. A
                    // collider with no ClayBehaviour above it counts as a miss.
                    bool fatal = clayRoot.GotShot(hitInfo, 1f);
                    if (fatal) {                        
                        return true;
                    }
                }
            }

            return false;
        }

        public class WeaponTestResult {
            public Vector3 fakeHitPoint;
        }
        public static WeaponTestResult WeaponRotationTest(Vector3 playerPosition, Vector2 cameraPoint) {

            int layerMask = LayerMask.GetMask("FakeWall");

            Ray ray = Camera.main.ScreenPointToRay(cameraPoint);

            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, MAX_DISTANCE, layerMask)) {
                var weaponTestResult = new WeaponTestResult();
                weaponTestResult.fakeHitPoint = hitInfo.point;
                return weaponTestResult;
            }

            return null;
        }
    }
}
