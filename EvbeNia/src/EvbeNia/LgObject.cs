namespace EvbeNia{
      
      
      
      
      
      
      /// <summary>
      /// Lg3d objects are being ported to Unity Monobehaviors - and thus will go unused for the
      /// foreseeable future.
      /// 
      /// Many classes inherited from this.
      /// </summary>
      public class LgObject : LgBaseClass, ILgObject
      {
       
   static public bool bDebugOutput = false;
       static System.Collections.ArrayList allObjectsList;
       
       // Name set at creation time.
       // set in the constructor
       string name;
       
       // If the object is destroyed, this is set to true
       internal bool wasDestroyed;
       
       protected bool indestructable = false;

       public LgObject(string thisName)
   {
   name = thisName;
    
   if (allObjectsList == null)	{
         allObjectsList = new System.Collections.ArrayList(100);
   }
    
   allObjectsList.Add(this);
   
   wasDestroyed = false;
   indestructable = false;
   }
   
   void DebugLog(string output)
   {
   #if !LGCOMSERVER
   if(bDebugOutput)
    DebugLog(output, "LgObject");
   #endif
   }
   
   // method to call, must be destroyed before the free store gets freed!
   public virtual void Destroy()
   {
   // remove from the list immediately to avoid double deletion
   // if we are referenced via two paths
   allObjectsList.Remove(this);
   
   wasDestroyed = true;
   name = null;
   
   }
   
   public void MakePersistent()
   {
    indestructable = true;
   }
   
   public bool IsPersistent()
   {
    return indestructable;
   }
   
   public string GetName()
   {
    return name;
   }
   
   protected internal void SetName(string name) {
       this.name = name;
   }
   
   // destroys all objects in list, use with care, primarily called from main while shutting
   // down
   public static void DestroyAllObjects()
   {
   if( allObjectsList != null ) {
   DebugLogWarning("Obj count before destroy: " + allObjectsList.Count);
   int aObjectNum = allObjectsList.Count;
   
   // remove from the end of the array on each iteration
   for (int aIter = aObjectNum; aIter > 0 ; aIter--)
   {
   LgObject lgObject = (LgObject)allObjectsList[aIter-1];
   
   // indestructable objects stay around the whole time
   if( lgObject.indestructable == false ) {
          allObjectsList.RemoveAt(aIter-1);
          
          // REMEMBER THE NAME OF THE OBJECT IN CASE THE DESTRUCTION OF OBJ COMES UP CORRUPT
          string name = lgObject.name;
          
          lgObject.Destroy();
          
          if( lgObject.wasDestroyed == false )
          {
           DebugAssert(false, "Destroy chain broken for: " + name +".\n Check all Destroy() overrides call base class!");
          }
       }else {
      lgObject.DebugLog("Keeping persistent object: " + lgObject.GetName());
    }
   }

   if( allObjectsList.Count == 0 ) {
    allObjectsList = null;
    }else {
    // make a new arrayList and record 
    System.Collections.ArrayList al = new System.Collections.ArrayList(allObjectsList.Count);
    foreach( LgObject lgo in allObjectsList ) {
     // copy in the ones we are keeping it around
     if( (lgo != null) && (lgo.wasDestroyed != true) ) {
      al.Add(lgo);
     }
    }
    // store new list
    allObjectsList = al;
   }
   DebugLogWarning("Obj count after destroy: " + (allObjectsList != null ? allObjectsList.Count : 0));
      }
   }
    }
}
