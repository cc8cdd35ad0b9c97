namespace Common {
    public class DeveloperModeBehaviour : MonoBehaviourSingleton<DeveloperModeBehaviour> {
        // Set in the scene; shows developer-only UI such as the ad debug button.
        public bool isDeveloper;
    }
}
