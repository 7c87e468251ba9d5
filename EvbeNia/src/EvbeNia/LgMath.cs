namespace EvbeNia{
      
      
      using UnityEngine;
      
      
      public class LgMath
      {
   public const float FTOL = (float)1e-7;
   
   public LgMath() {}

   //! Interpolate between two floats on a custom type
   /*!
     \param type The type you would like to use to interpolate with
     \param start The starting float value (effectively the y intercept)
     \param end	 The end float value
     \param t	 The time you would like to interpolate between the start and end with
     \returns		A single float which is start and end interpolated on "type" at the "t" position
   */
   public static float InterpOnType( InterpType type, float start, float end, float t ) {
      // t is clamped to 0..1, so the result never leaves the range between start and end.
      t = Mathf.Clamp(t, 0, 1);
      float y = 0;
      
      // Each curve is evaluated on 0..1 and then scaled; an unlisted type leaves y at 0 and
      // returns start.
      switch( type ) {
       case InterpType.Coserp:
         y = Mathfx.Coserp( 0, 1, t );
         break;
       case InterpType.Hermitite:
         y = Mathfx.Hermite( 0, 1, t );
         break;
       case InterpType.Lerp:
         y = Mathfx.Lerp( 0, 1, t );
         break;
       case InterpType.Sinerp:
         y = Mathfx.Sinerp( 0, 1, t );
         break;
      }
      
    return start + (end - start) * y;
   }
   
   /// <summary>
   /// This function takes two floats, and a tolerance and tell you if they
   /// are equal, given the tollerance
   /// </summary>
   /// <param name="a">First floating point number to compare</param>
   /// <param name="b">Second floating point number to compare</param>
   /// <param name="tol">Tolerance</param>
   /// <returns>bool</returns>
   public static bool FloatsEqual(float a, float b, float tol)
   {
    bool result = false;
    
    // Strict less-than: a difference exactly equal to tol counts as unequal, and tol 0 never
    // matches.
    if (Mathf.Abs(a-b) < tol)
    {
     result = true;
    }
    
    return result;
   }
   
   /// <summary>
   /// Picks ammount distinct elements without repeats; asking for more than the set holds returns
   /// an empty list.
   /// </summary>
   public static System.Collections.ArrayList RandomElementsFromSet(System.Collections.ArrayList sourceSet, int ammount )
   {
      System.Collections.ArrayList set = new System.Collections.ArrayList();
      // This is a copy of the caller's list, so chosen elements are removed only from the copy.
      System.Collections.ArrayList theObjectStack = new System.Collections.ArrayList(sourceSet);
      
      if( ammount > theObjectStack.Count )
         return set;
         
      for(int i = 0; i < ammount; i++) 
      {
         // Assumes RandomInt is inclusive at both ends, so Count - 1 is the last valid index.
         int aRandomNumber = LgBaseClass.RandomInt(0, theObjectStack.Count - 1);
         set.Add(theObjectStack[aRandomNumber]);
         theObjectStack.RemoveAt(aRandomNumber);
      }
      
      return set;
   }
}
}
