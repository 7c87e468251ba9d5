namespace EvbeNia{
      
      
      
      
      /// <summary>
      /// Base for managers: holds the event listener list and no-op per-frame and application
      /// lifecycle hooks for subclasses to override.
      /// </summary>
      public abstract class LgManager : LgBaseClass
      {
       protected LgListenerList eventListeners = null;
         bool bWasDestroyed = false;
         
         string name;
         
         
      
      public LgManager(string name)
      {
      this.name = name;
      
      eventListeners = new LgListenerList(name + "EventListeners", 30);
      // Persistent so LgObject.DestroyAllObjects skips the listener list and it lives as long as
      // the manager.
      eventListeners.MakePersistent();
      }

      /// <summary>
      /// Name of manager.
      /// </summary>
      public string GetName()
      {
        return name;
      }
      
      public bool WasDestroyed()
      {
      return bWasDestroyed;
      }
      
      public virtual void DoUpdate() {
      }
      
      public virtual void DoPausedUpdate() {
      }
      
      public virtual void DoFixedUpdate() {
      }
      
      public virtual void DoOnGUI() {
      }
      
      public virtual void DoLateUpdate() {
      }
      
      public virtual void DoOnApplicationLoadScene() {
      }
      
      public virtual void DoOnApplicationLoadAdditiveScene() {
      }
      
      public virtual void DoOnApplicationUnloadScene() {
      }
      
      public virtual void DoOnApplicationPause() {
      }
      
      public virtual void DoOnApplicationResume() {
      }
      
      public virtual void DoOnApplicationQuit() {
      }
      
      
      /// <summary>
      /// Overrides should call this base; after it, eventListeners is null and the listener methods
      /// here would throw.
      /// </summary>
      public virtual void DoDestroy() {
       eventListeners = null;
       bWasDestroyed = true;
      }
      
      
      /// <summary>
      /// Add a new listener
      /// </summary>
      /// <param name="listener">A new listener to add.  This listener will receive event handlers.</param>
      public void AddListener(LgObject listener)
      {
      eventListeners.AddListener(listener);
   }
   
   /// <summary>
   /// Add a new listener to the beginning of the list.  A listener that consumes events will
   /// prevent other listeners from getting the same events.  So if the manager is static and you
   /// want to ensure that your listener gets events, you must insert it toward the front while
   /// consumeEvent is a static method of the manager.
   /// </summary>
   /// <param name="listener">A new listener to add.  This listener will receive event handlers.</param>
   public void AddListenerToFront(LgObject listener)
   {
   eventListeners.AddListenerToFront(listener);
   }
   
   /// <summary>
   /// Remove a listener from the listener list.  Destroyed listeners must call
   /// RemoveListener in their Destroy methods.
   /// </summary>
   /// <param name="listener">The listener to remove.</param>
   public void RemoveListener(LgObject listener)
   {
   eventListeners.RemoveListener(listener);
   }
   
   /// <summary>
   /// Find out if an object current is listening to this manager.
   /// </summary>
   /// <param name="listener">A possibly empty object to check for membership.</param>
   /// <returns>TRUE if the inserted listener is a listener of this manager.</returns>
   public bool IsListener(LgObject listener)
   {
   return eventListeners.Contains(listener);
   }
   
   /// <summary>
   /// Sometimes packages get destroyed without their EventListeners being removed
   /// from the eventListener stack.  This method removes those objects.
   /// </summary>
   public void RemovedDestroyedListeners()
   {
   // remove all listeners that have been destroyed
   foreach (LgObject iter in eventListeners.GetElementArray())
   {
     // wasDestroyed is set by LgObject.Destroy, so this only catches listeners whose Destroy chain
     // reached the base class.
     if ((iter != null) && (iter.wasDestroyed))
       {
    RemoveListener(iter);
       }
   }
   }
      }
}
