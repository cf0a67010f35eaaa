using UnityEngine;

/*
A data object that holds the original 2D position of the moved triangle, the new position of the of the triangle, and the triangle gameObject that was moved.
*/
namespace Assets.Scripts.Gameplay.TriangleScripts
{
    public class PreviousMove
    {
        public PreviousMove(Vector2 from, Vector2 to, GameObject triangle)
        {
            this.from = from;
            this.to = to;
            this.triangle = triangle;
        }

        public Vector2 from { get; set; }
        public Vector2 to { get; set; }
        public GameObject triangle { get; set; }
    }
}
