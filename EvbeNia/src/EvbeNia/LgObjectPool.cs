namespace EvbeNia{
      
      
      
      
      
      using System;
      using System.Collections;
      
      /// <summary>
      /// Fixed-size pool: objects are added up front with AddObject and moved between the available
      /// and in-use lists; it never allocates.
      /// </summary>
      public class LgObjectPool<generic> : LgObject where generic : LgObject
      {
   /// <summary>
   /// Array of base LgObjects
   /// </summary>
   protected ArrayList AvailableArray;
   
   /// <summary>
   /// Array of base LgObjects
   /// </summary>
   protected ArrayList InUseArray;
   
      public LgObjectPool(string name)
      : base(name)
      {
   AvailableArray = new ArrayList();
   
   InUseArray = new ArrayList();
   }
   
   /// <summary>
   /// Add preallocated objects to the pool.  Call only once since free list is initialized
   /// with all objects.
   /// </summary>
   /// <param name="newObj">Preallocated object</param>
   public void AddObject(generic newObj)
   {
   AvailableArray.Add(newObj);
   }
   
   /// <summary>
   /// Mark new and return an object from the available object array.
   /// </summary>
   /// <returns>Generic type specified by the LgObjectPool.  Will return null if the pool is exhausted.</returns>
   public generic UseObject()
   {
    generic NewObject = null;
   // if we have an object available, mark it as used and return it
   if (AvailableArray.Count > 0)
   {
     // Takes from the front while FreeObject appends to the back, so freed objects are reused
     // last.
     NewObject = (generic)AvailableArray[0];

            AvailableArray.RemoveAt(0);
            InUseArray.Add (NewObject);
   }
   
   return NewObject;
   }
   
   /// <summary>
   /// Find out how many available, unused objects are left
   /// </summary>
   /// <returns>Int denoting number of available, unused objects left.</returns>
   public int GetFreeCount()
   {
   return AvailableArray.Count;
   }
   
   /// <summary>
   /// Free a used object.
   /// </summary>
   /// <param name="obj">Generic type specified by the LgObjectPool.</param>
   public void FreeObject(generic obj)
   {
   // remove the object from the used array
   InUseArray.Remove(obj);
   // Nothing checks that obj came from this pool or was in use, so freeing it twice puts it in the
   // available list twice.
   AvailableArray.Add(obj);
   }
   
   /// <summary>
   /// Retrieve the number of used objects.
   /// </summary>
   /// <returns>Int representing the number of used objects.</returns>
   public int GetUsedCount()
   {
     return InUseArray.Count;
   }
   
   /// <summary>
   /// Retrieve a used object for management.
   /// </summary>
   /// <param name="index">The index of the used object</param>
   /// <returns>The object</returns>
   public generic GetUsedObject(int index) {
    // Only a debug assert guards the index; in other builds the ArrayList indexer throws on a bad
    // index.
    DebugAssert((index >= 0) && (index < InUseArray.Count),
      "Out of range");
    return (generic)InUseArray[index];
   }
      }
}
