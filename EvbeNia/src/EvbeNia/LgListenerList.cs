namespace EvbeNia{
      
      
      
      
      
      /// <summary>
      /// Ordered listener list; element snapshots are cached so callers can iterate while listeners
      /// are added or removed.
      /// </summary>
      public class LgListenerList : LgObject
      {
      
   /// <summary>
   /// An list used by LgManagers for holding event listeners.  Events sent to events
   /// listeners are in the order of the events in the list.  return TRUE in the event handler
   /// tells the LgManager to stop calling event handlers.  On static managers, this means if
   /// you want to write your event listener and you don't want the static manager to automatically
   /// delete it, you MUST call LgListenerList.AddListenerToFront.
   /// </summary>
   protected System.Collections.ArrayList ListenersArray = null;
   
   private object[] iteratorArray;
   
   
      public LgListenerList(string name, int maxSize)
      : base(name)
      {
   DebugAssert(ListenersArray == null, "InternalArray is not null in Create()!");
   ListenersArray = new System.Collections.ArrayList(maxSize);
   }
   
   /// <summary>
   /// Cleanup the listenerList
   /// </summary>
   public override void Destroy()
   {
   if(ListenersArray != null)
    ListenersArray.Clear();
   
   // Dropping the snapshot makes a later GetElementArray rebuild from the cleared list instead of
   // returning stale listeners.
   iteratorArray = null;
   
   base.Destroy();
   }
   
   /// <summary>
   /// Add a new listener
   /// </summary>
   /// <param name="listener">A new listener to add.  This listener will receive event handlers.</param>
   public void AddListener(object listener)
   {
   DebugAssert(!ListenersArray.Contains(listener), "Attempting to double-insert a listener");
   // Inserting at Count appends, so listeners added later are called after earlier ones.
   ListenersArray.Insert(ListenersArray.Count, listener);
   // Every mutation clears the cached snapshot; arrays already handed out keep the old contents,
   // so iteration over them is unaffected.
   iteratorArray = null;
   }
   
   /// <summary>
   /// Add a new listener to the beginning of the list.  A listener that consumes events will
   /// prevent other listeners from getting the same events.  So if the manager is static and you
   /// want to ensure that your listener gets events, you must insert it toward the front while
   /// consumeEvent is a static method of the manager.
   /// </summary>
   /// <param name="listener">A new listener to add.  This listener will receive event handlers.</param>
   public void AddListenerToFront(object listener)
   {
   DebugAssert(!ListenersArray.Contains(listener), "Attempting to double-insert a listener");
   ListenersArray.Insert(0, listener);
   iteratorArray = null;
   }
   
   /// <summary>
   /// Remove a listener from the listener list.  Destroyed listeners must call
   /// RemoveListener in their Destroy methods.
   /// </summary>
   /// <param name="listener">The listener to remove.</param>
   public void RemoveListener(object listener)
   {
   // The membership check is an extra linear scan, so it only runs in debug builds; Remove itself
   // does nothing for an absent listener.
   if (LgCore.IsDebug() && !ListenersArray.Contains(listener))
   	DebugLogError("LgListenerList.RemoveListener trying to delete non-existent listener");
   
   ListenersArray.Remove(listener);
   iteratorArray = null;
   }
   
   /// <summary>
   /// Get the array of elements in the iterator.
   /// </summary>
   /// <returns>An array of items currently in the list.</returns>
   public object[] GetElementArray()
   {
   // The snapshot is rebuilt lazily, so repeated calls without changes return the same array
   // instance.
   if (iteratorArray == null)
   {
     iteratorArray = ListenersArray.ToArray();
   }
   return iteratorArray;
   }
   
   /// <summary>
   /// Find out if an object current is in this list.
   /// </summary>
   /// <param name="o">A possibly empty object to check for membership.</param>
   /// <returns>TRUE if the insertedl listener is present in this list.</returns>
   public bool Contains(object o)
   {
   return (ListenersArray.Contains(o));
   }
   
   /// <summary>
   /// Return the number of items in the list
   /// </summary>
   /// <returns>The number of items currently in the list.</returns>
   public int Length()
   {
   // Length counts the cached snapshot, which can build it as a side effect; it always matches the
   // list because every change clears the cache.
   return GetElementArray().Length;
   }
      }
}
