// Stand-in for Unity's UI components: they hold what the scripts set (text, colour, sprite) and draw
// nothing; the start prints them.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Button : MonoBehaviour
	{
		public SpriteState spriteState;
	}
}
