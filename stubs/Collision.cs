// Stand-in for Unity's 3D collision data (UnityEngine); the game has no 3D physics, so none is ever made.
namespace UnityEngine
{
    public class Collision
    {
        public GameObject gameObject { get; }
    }
}
