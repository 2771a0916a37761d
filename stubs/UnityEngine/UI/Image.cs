// A plain stand-in for Unity's UI Image: it only holds the sprite it shows.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
