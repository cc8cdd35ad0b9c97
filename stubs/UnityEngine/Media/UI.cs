// Stand-in for the Unity engine: UI components (canvas, images, texts, buttons) that keep what is set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object {
    }

    public class Canvas : Behaviour {
        public float scaleFactor = 1;
    }
}

namespace UnityEngine.UI {
    public abstract class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Button : Behaviour {
        // Listeners are added at run time and not serialized, so a clone starts with none.
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke() {
                foreach (var call in listeners.ToArray()) call();
            }
        }
    }
}
