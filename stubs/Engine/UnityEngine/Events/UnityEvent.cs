// Stand-in for UnityEngine.Events' UnityEvent and UnityAction.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void RemoveAllListeners()
        {
            listeners = null;
        }

        // Each listener's exception is logged and the next one still runs.
        public void Invoke()
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction call in listeners.GetInvocationList())
            {
                try
                {
                    call();
                }
                catch (System.Exception e)
                {
                    Loop.LogException(e);
                }
            }
        }
    }
}
