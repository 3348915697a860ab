// Stand-in for UnityEngine.AI.NavMeshAgent: the agent's speed. There is no navigation mesh here.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
    }
}
