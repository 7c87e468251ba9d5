// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    EnabledChanged();
                }
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }
}
