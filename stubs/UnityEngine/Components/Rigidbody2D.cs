// Stand-in for UnityEngine.Rigidbody2D, WheelJoint2D, JointMotor2D and their enums (Unity engine): no solver, so
// bodies do not move by themselves; they hold their values, forces change the velocity (impulse: F/m, force:
// F/m per fixed step) within the constraints, and MovePosition/MoveRotation move the transform at once. The
// constraints act on the velocity read, as the solver's next step would, so a velocity set while frozen holds once
// they are lifted in the same frame.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public partial class Rigidbody2D : Component
    {
        Vector2 velocityValue;
        float angularVelocityValue;
        RigidbodyType2D bodyTypeValue;
        RigidbodyConstraints2D constraintsValue;

        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        public RigidbodyType2D bodyType
        {
            get => bodyTypeValue;
            set { bodyTypeValue = value; if (value == RigidbodyType2D.Static) { velocityValue = Vector2.zero; angularVelocityValue = 0f; } }
        }

        public bool isKinematic
        {
            get => bodyTypeValue == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public RigidbodyConstraints2D constraints
        {
            get => constraintsValue;
            set { constraintsValue = value; velocityValue = velocity; angularVelocity = angularVelocityValue; }
        }

        public Vector2 velocity
        {
            get
            {
                var value = velocityValue;
                if ((constraintsValue & RigidbodyConstraints2D.FreezePositionX) != 0) value.x = 0f;
                if ((constraintsValue & RigidbodyConstraints2D.FreezePositionY) != 0) value.y = 0f;
                return value;
            }
            set
            {
                if (bodyTypeValue == RigidbodyType2D.Static) return;
                velocityValue = value;
            }
        }

        public float angularVelocity
        {
            get => angularVelocityValue;
            set
            {
                if (bodyTypeValue == RigidbodyType2D.Static) return;
                angularVelocityValue = (constraintsValue & RigidbodyConstraints2D.FreezeRotation) != 0 ? 0f : value;
            }
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyTypeValue != RigidbodyType2D.Dynamic || mass <= 0f) return;
            velocity = velocityValue + force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        // The body's rotational inertia is taken as its mass.
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyTypeValue != RigidbodyType2D.Dynamic || mass <= 0f) return;
            angularVelocity = angularVelocityValue + torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        public void MovePosition(Vector2 position) => this.position = position;
        public void MoveRotation(float angle) => rotation = angle;
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public partial class Joint2D : Behaviour
    {
    }

    public partial class WheelJoint2D : Joint2D
    {
        public bool useMotor { get; set; }
        public JointMotor2D motor { get; set; }
    }
}
