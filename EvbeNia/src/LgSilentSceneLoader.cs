/*
 * Acts as a staging scene: on start it forces a garbage collection and unloads unused assets, and
 * after about one second it does so again and loads the scene named in SceneToLoad, or the one at
 * SceneToLoadByIndex if no name is set. When Crash is set it instead destroys the other scene
 * objects, draws a crash notice, and never loads anything.
 */
using UnityEngine;
using EvbeNia;

public class LgSilentSceneLoader : MonoBehaviour {
	
	/// <summary>
	/// These statics are read when the component starts and runs, so they are set before that.
	/// </summary>
	public static bool Crash = false;
	
	public static string SceneToLoad = string.Empty;
	public static int SceneToLoadByIndex = -1;
	
	float deltaTime = 0;
	
	void Start ()	{		
		
		System.GC.Collect();		
		Resources.UnloadUnusedAssets();
				
		//Destroy All Objects On Screen
		if (Crash)
        {
            GameObject[] gos = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
            for (int i = 0; i < gos.Length; i++)
            {
                // Skips its own object so this component survives to draw the crash notice.
                if (gos[i] != null && gos[i] != gameObject)
                {
                    Destroy(gos[i]);
                    
                }
            }
        }
		
		// Warns when no target is set; Update still goes on to the index branch after the wait.
		if (!Crash && SceneToLoad.Length == 0 && SceneToLoadByIndex == -1)
		{
			Debug.LogError("You need to set a scene to load!");	
		}
		
		
		
		deltaTime = 0;
	}
	
	void OnGUI()
	{
		if (Crash)
		{
		    GUILayout.BeginArea(new Rect(50, 50, Screen.width-100, Screen.height-100), "OOPS!", "box");
			{
				GUILayout.BeginVertical();
				{
					GUILayout.Space( 100 );
					GUILayout.Label( "The application has crashed. Details have been reported to our server." );
					GUILayout.Space( 20 );
					GUILayout.Label( "Please quit and start again, and we will attempt to restore your last saved game." );
					GUILayout.Space( 100 );
					GUILayout.BeginHorizontal();
			    	GUILayout.EndHorizontal();
				}
				GUILayout.EndVertical();
		    }
		    GUILayout.EndArea();
		}
	}
	
	void Update(){
		
		deltaTime += Time.deltaTime;
		
		if (deltaTime > 1.0 && !Crash) {
		
			//Silent GC again ! 
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		

			LgBaseClass.DebugLog("Loaded textures : " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
			LgBaseClass.DebugLog("Loaded meshes : " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
			LgBaseClass.DebugLog("Loaded sounds : " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
			LgBaseClass.DebugLog("Loaded animation : " + Resources.FindObjectsOfTypeAll(typeof(Animation)).Length);
			
		
			LgBaseClass.DebugLog("Silent loading level: " + SceneToLoad);
			
			
			// A non-empty name wins over the index.
			if (SceneToLoad.Length > 0)
			{
				string LoadThis = SceneToLoad;
				// The static is cleared before loading so a later loader does not reload this
				// scene.
				SceneToLoad = string.Empty;
				
				Application.LoadLevel(LoadThis);
			}
			else
			{
				int LoadThis = SceneToLoadByIndex;
				SceneToLoadByIndex = -1;
				
				Application.LoadLevel(LoadThis);
			}
			
		}
	}
}
