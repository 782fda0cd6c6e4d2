// The UI part of the stand-in for the Unity engine (see UnityEngine.cs): only what src/ calls.
using System;

namespace UnityEngine.UI;

public class Image : Behaviour
{
    public Sprite sprite;
    public Color color = new Color(1, 1, 1, 1);
}

public class Text : Behaviour
{
    public string text = "";
}

public class Toggle : Behaviour
{
    bool on;
    public ToggleEvent onValueChanged = new ToggleEvent();

    // Listeners hear only a change of value.
    public bool isOn
    {
        get => on;
        set
        {
            if (on == value) return;
            on = value;
            onValueChanged.Invoke(value);
        }
    }

    public class ToggleEvent
    {
        Action<bool> listeners;
        public void AddListener(Action<bool> call) => listeners += call;
        public void Invoke(bool value) => listeners?.Invoke(value);
    }
}
