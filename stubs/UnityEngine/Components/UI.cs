/*
 * Stand-ins for Unity's UI components (UnityEngine.UI): Graphic, Text, Image, Selectable,
 * Button, InputField and Slider. Nothing is drawn or laid out; they keep what the scripts and the
 * host set. A Button's onClick is what the host invokes for a press; a Slider keeps its value
 * within its bounds.
 */
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        private Color _color = Color.white;

        internal Graphic()
        {
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Text : Graphic
    {
        private string _text = "";

        internal Text()
        {
        }

        // Null reads back as the empty string.
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        private Sprite _sprite;

        internal Image()
        {
        }

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }

    public class Selectable : Behaviour
    {
        private bool _interactable = true;
        private Image _image;

        internal Selectable()
        {
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        // Unity's target graphic when it is an Image; the host sets it.
        public Image image
        {
            get { return _image; }
            set { _image = value; }
        }
    }

    public class Button : Selectable
    {
        // Listeners added at run time are not copied by Instantiate, as in Unity.
        [NonSerialized]
        private UnityEvent _onClick = new UnityEvent();

        internal Button()
        {
        }

        public UnityEvent onClick
        {
            get { return _onClick; }
        }
    }

    public class InputField : Selectable
    {
        private string _text = "";

        internal InputField()
        {
        }

        // Null reads back as the empty string.
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Slider : Selectable
    {
        private float _value;
        private float _minValue;
        private float _maxValue = 1f;

        internal Slider()
        {
        }

        // Kept within [minValue, maxValue]: when set, and when either bound changes.
        public float value
        {
            get { return _value; }
            set { _value = ClampValue(value); }
        }

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                _value = ClampValue(_value);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                _value = ClampValue(_value);
            }
        }

        private float ClampValue(float input)
        {
            return Mathf.Clamp(input, _minValue, _maxValue);
        }
    }
}
