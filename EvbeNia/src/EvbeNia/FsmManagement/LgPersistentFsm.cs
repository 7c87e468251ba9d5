using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.DataManagement;


namespace EvbeNia.FsmManagement
{
	public abstract class LgPersistentFsm : LgFsm
	{
		public LgPersistentFsm(string name) : base(name)
		{
            // Persistent machines keep ticking across scene loads and get DoOnApplicationLoadScene
            // from the manager.
            MakePersistent();
		}

		/// <summary>
		/// Subclasses must override this without calling the base, since the base always asserts.
		/// </summary>
		public virtual void UpdateVarsCallback(string fromVersion, string toVersion)
		{
			LgBaseClass.DebugAssert(false, "This needs to be overwritten by the subclass." +
				" And do NOT call the base");
		}	

		public virtual void DoOnApplicationLoadScene()
		{ }

		public virtual bool IsInitialized()
		{
			// return false if the implementing class hasnt been initialized yet. this is a sanity thing for unlocycle fsms
			LgBaseClass.DebugAssert(false, "You need to override this..");
			return false;
		}
	}
}
