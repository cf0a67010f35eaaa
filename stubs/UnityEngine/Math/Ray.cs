/*
 * Stand-in for Unity's Ray: a half-line from an origin along a unit
 * direction, read by the stand-in's physics code.
 */
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        internal Vector3 origin
        {
            get { return m_Origin; }
        }

        internal Vector3 direction
        {
            get { return m_Direction; }
        }
    }
}
