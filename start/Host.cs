// The host's part of a player: the world set up, the frame loop run, and a user's typed commands turned into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Clays;
using GameUI.States;
using Locations;

public static class Host {
    public const string Help = "commands: click NAME | click ad | tap X Y | back | wait SECONDS | look | quit";

    // location: the name of a location scene to open alone (it loads mainScene itself), or null for a launch.
    public static void Setup(bool developer, string location, string prefsFile) {
        Engine.Reset();
        Engine.SetScreen(1280, 720);
        MainScene.SetLayers();
        if (prefsFile != null) Engine.OpenPrefs(prefsFile);
        // Registered in both modes: a launch loads it directly, and a location run reaches it
        // through the location scene.
        Engine.RegisterScene("mainScene", () => MainScene.Build(developer, location == null ? "Loading Screen" : "Gameplay"));
        if (location == null) {
            Engine.LoadScene("mainScene");
            return;
        }
        // Registered under the location's own name, so the LoadScene call below opens it and
        // builds only that location.
        Engine.RegisterScene(location, () => {
            MainScene.Location(location);
            new GameObject("Local Scene Start").AddComponent<LocalSceneStartBehaviour>();
        });
        Engine.LoadScene(location);
    }

    // Runs one command and returns what it prints (the engine's own log goes straight to standard output).
    public static string Execute(string line) {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps
        // left by repeated spaces, so " tap  10   20 " gives tap, 10 and 20.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        float x, y, seconds;
        switch (words[0]) {
            case "look":
                return Look();
            // When a guard fails, as with "wait -1" or "wait x", no case matches and the
            // unknown-command message is returned.
            case "wait" when words.Length == 2 && Number(words[1], out seconds) && seconds >= 0:
                Engine.Run(seconds);
                return null;
            case "back" when words.Length == 1:
                Engine.KeyUp(KeyCode.Escape);
                Engine.Frame();
                return null;
            case "tap" when words.Length == 3 && Number(words[1], out x) && Number(words[2], out y):
                Engine.mousePosition = new Vector3(x, y, 0);
                // The mouse is held for exactly one frame and then released, so the press and the
                // release arrive on separate frames.
                Engine.mouseHeld = true;
                Engine.Frame();
                Engine.mouseHeld = false;
                Engine.Run(0.1f); // lifted, and the camera's turn toward the tap settled
                return null;
            // Stays above the general click case, because cases are tried in order and both accept
            // two words; with the two swapped, "click ad" would search for a button named ad.
            case "click" when words.Length == 2 && words[1] == "ad":
                if (!Heyzap.HeyzapAds.SimulateClick()) return "no ad on screen";
                Engine.Frame();
                return null;
            case "click" when words.Length == 2:
                Button button = ActiveButton(words[1]);
                if (button == null) return "no button " + words[1] + " on screen";
                // Calls the listeners directly rather than through a pointer event, so the
                // button's interactable flag is not checked.
                button.onClick.Invoke();
                Engine.Frame(); // the state machine applies the change on its Update
                return null;
        }
        return "unknown command: " + line.Trim() + " (" + Help + ")";
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse under any system locale, while "0,5" fails.
    /// </summary>
    static bool Number(string s, out float value) {
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static bool Shown(Behaviour b) {
        return b.enabled && b.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Several states have a button with the same name, such as Menu; Shown picks the one that is
    /// currently visible.
    /// </summary>
    static Button ActiveButton(string name) {
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
            if (b.name == name && Shown(b)) return b;
        return null;
    }

    // What a user would see: the screen, its texts and buttons, the lit icons, and each clay in flight with its point.
    public static string Look() {
        var sb = new StringBuilder();
        StateMachine machine = UnityEngine.Object.FindObjectOfType<StateMachine>();
        sb.Append("state: ").Append(machine != null && machine.currentState != null ? machine.currentState.stateName : "none").AppendLine();
        LocationBehaviour location = UnityEngine.Object.FindObjectOfType<LocationBehaviour>();
        if (location != null) sb.Append("location: ").AppendLine(location.locationName);
        // Empty texts are skipped, and newlines become " | " so each text stays on one output
        // line.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (Shown(t) && t.text != "") sb.Append(t.name).Append(": ").AppendLine(t.text.Replace("\n", " | "));
        var names = new List<string>();
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>()) {
            if (!Shown(b)) continue;
            Image image = b.GetComponent<Image>();
            // The sprite name distinguishes buttons whose state shows only in their image, such as
            // Sound On and Sound Off.
            names.Add(image != null && image.sprite != null ? b.name + " (" + image.sprite.name + ")" : b.name);
        }
        sb.Append("buttons: ").AppendLine(string.Join(", ", names));
        foreach (string group in new[] { "Ammo", "HP" }) {
            // GameObject.Find returns only active objects, so a group is skipped while its screen
            // is hidden.
            GameObject go = GameObject.Find(group);
            if (go == null) continue;
            int lit = 0;
            // Counts enabled, not fully transparent Images in active children, plus an Image on
            // the group object itself if it has one.
            foreach (Image i in go.GetComponentsInChildren<Image>())
                if (i.enabled && i.color.a > 0) lit++;
            sb.Append(group).Append(": ").Append(lit).AppendLine();
        }
        GameplayStateBehaviour gameplay = UnityEngine.Object.FindObjectOfType<GameplayStateBehaviour>();
        // Reported only while the gameplay screen is shown and the popup animator's base layer is
        // in its Shown state.
        if (gameplay != null && Shown(gameplay) && gameplay.popupAnimator.GetCurrentAnimatorStateInfo(0).IsName("Shown"))
            sb.Append("popup: ").AppendLine(gameplay.popupImage.sprite != null ? gameplay.popupImage.sprite.name : "");
        Camera cam = Camera.main;
        foreach (ClayBehaviour clay in UnityEngine.Object.FindObjectsOfType<ClayBehaviour>()) {
            if (cam == null || !Shown(clay)) continue;
            Vector3 p = cam.WorldToScreenPoint(clay.transform.position);
            // A point behind the camera would still get a screen position; p.z > 0 keeps only
            // clays in front of it.
            if (p.z > 0) sb.Append("clay at ").Append(Mathf.RoundToInt(p.x)).Append(' ').Append(Mathf.RoundToInt(p.y)).AppendLine();
        }
        return sb.ToString().TrimEnd();
    }
}
