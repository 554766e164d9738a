// Stand-in for the Unity engine: the operation a coroutine yields on until its web request's answer is in.
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task) { this.task = task; }

        public override bool isDone => task.IsCompleted;

        protected internal override bool BlocksFrame => !task.IsCompleted;
    }
}
