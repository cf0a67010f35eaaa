/*
 * Stand-in for Unity's Rigidbody2D and ForceMode2D: a plain body of mass 1 with no gravity and no
 * collisions. A force changes its velocity, a torque its spin; Physics2D's fixed step moves the
 * transform by the velocity and turns it about z by the spin.
 */
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force
    }

    public class Rigidbody2D : Component
    {
        internal const float mass = 1f;

        internal Vector2 velocity;

        // Degrees per second, about the world z axis.
        internal float angularVelocity;

        // The force acts over one fixed step.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force * (Engine.fixedDeltaTime / mass);
        }

        public void AddTorque(float torque)
        {
            angularVelocity += torque * Engine.fixedDeltaTime / mass;
        }

        internal void Move(float deltaTime)
        {
            if (velocity.x != 0 || velocity.y != 0)
            {
                transform.position = transform.position + (Vector3)(velocity * deltaTime);
            }
            if (angularVelocity != 0)
            {
                Quaternion spin = Quaternion.AngleAxis(angularVelocity * deltaTime, Vector3.forward);
                transform.rotation = Quaternion.Multiply(spin, transform.rotation);
            }
        }
    }
}
