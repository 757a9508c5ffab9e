// Stand-in for Unity's NavMeshAgent (not the real engine): walks its object in a straight line to the destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool hasPath { get; private set; }
        Vector3 target;

        public Vector3 destination
        {
            get => hasPath ? target : transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        void OnDisable() => ResetPath();

        /// <summary>
        /// Moves at full speed at once and never turns the object; Unity's agent accelerates and by
        /// default rotates along its path.
        /// </summary>
        void Update()
        {
            if (!hasPath) return;
            Vector3 pos = transform.position;
            Vector3 to = target - pos;
            float dist = to.magnitude;
            float left = dist - stoppingDistance;
            if (left > 1e-4f)
            {
                float step = System.Math.Min(speed * Time.deltaTime, left);
                transform.position = pos + to * (step / dist);
                left -= step;
            }
            if (left <= 1e-4f) hasPath = false;
        }
    }
}
