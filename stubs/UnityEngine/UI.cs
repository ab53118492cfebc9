// Engine stand-in for UnityEngine.UI: the widgets keep their values so tests can read them.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic { }

    public class Slider : Behaviour
    {
        public float value;
        public float maxValue = 1f;
    }

}
