// Stand-in for UnityEngine's NavMesh, NavMeshAgent, NavMeshPath and NavMeshHit. The walkable ground
// is the flat plane y = 0 with nothing in the way; an agent moves over it in x and z.
namespace UnityEngine
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance,
        LowQualityObstacleAvoidance,
        MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance,
        HighQualityObstacleAvoidance
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return System.Math.Abs(sourcePosition.y) <= maxDistance;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // This stub ignores both positions and areaMask and always reports a complete path,
            // whereas Unity's NavMesh can give a partial or invalid path.
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    // Each frame an enabled agent, standing on the ground, follows its destination at its speed,
    // turning toward it at its angular speed, unless stopped; otherwise it moves by the velocity it
    // was given, which dies away at its acceleration.
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        [System.NonSerialized] Vector3 destination;
        [System.NonSerialized] bool hasPath;
        [System.NonSerialized] bool stopped;
        [System.NonSerialized] Vector3 currentVelocity;

        public Vector3 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = new Vector3(value.x, 0, value.z); }
        }

        bool Placed(string call)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Placed("SetDestination"))
            {
                return false;
            }
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            if (Placed("ResetPath"))
            {
                hasPath = false;
            }
        }

        public void Stop()
        {
            if (Placed("Stop"))
            {
                stopped = true;
            }
        }

        public void Resume()
        {
            if (Placed("Resume"))
            {
                stopped = false;
            }
        }

        // Open ground: nothing stops a straight line.
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit { position = targetPosition };
            return false;
        }

        internal override void Tick()
        {
            float dt = Time.deltaTime;
            Vector3 pos = transform.position;
            pos.y = 0;
            if (hasPath && !stopped)
            {
                Vector3 to = destination - pos;
                to.y = 0;
                float dist = to.magnitude;
                if (dist <= speed * dt)
                {
                    transform.position = new Vector3(destination.x, pos.y, destination.z);
                    currentVelocity = Vector3.zero;
                    hasPath = false;
                    return;
                }
                // The agent moves at full speed from its first frame here, and acceleration only
                // slows a velocity that was set by hand, whereas Unity's agent also uses
                // acceleration to speed up toward its speed.
                currentVelocity = to / dist * speed;
                Quaternion look = Quaternion.LookRotation(to, Vector3.up);
                transform.rotation = RotateTowards(transform.rotation, look, angularSpeed * dt);
            }
            else
            {
                Vector3 v = Vector3.MoveTowards(currentVelocity, Vector3.zero, acceleration * dt);
                pos += (currentVelocity + v) / 2 * dt;
                currentVelocity = v;
                transform.position = pos;
                return;
            }
            transform.position = pos + currentVelocity * dt;
        }

        static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegrees)
        {
            float dot = System.Math.Min(1f, System.Math.Abs(from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w));
            float angle = (float)(System.Math.Acos(dot) * 2 * 180 / System.Math.PI);
            if (angle <= maxDegrees || angle < 1e-3f)
            {
                return to;
            }
            float t = maxDegrees / angle;
            if (from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w < 0)
            {
                to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
            }
            Quaternion q = new Quaternion(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t, from.w + (to.w - from.w) * t);
            float m = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
