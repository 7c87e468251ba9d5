using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvbeNia
{
	/// <summary>
	/// keeps track of the loaded materials and textures so they can be
	/// looked up by name
	/// </summary>
	public class LgAssetManager : LgManager
	{
		public static LgAssetManager onlyInstance = null;
		
		private static Dictionary<string, Material> Materials = null;
		/// <summary>
		/// Names that more than one loaded material carries; looking one of them up asserts.
		/// </summary>
		private static Dictionary<string, bool> AmbiguousMaterials = null; // if true user has requested this ambiguous name and we error out once
		
		private static Dictionary<string, Texture> Textures = null; 
		private static Dictionary<string, bool> AmbiguousTextures = null; // if we ask for a texture with this name, we try to overwrite an existing one
		
		public LgAssetManager() : base("LgAssetManager")
		{
			LgBaseClass.DebugAssert(onlyInstance == null,
				"Multiple LgAssetManager instances not supported!");
			
			onlyInstance = this;
			Materials = new Dictionary<string, Material>();
			AmbiguousMaterials = new Dictionary<string, bool>();
			Textures = new Dictionary<string, Texture>();
			AmbiguousTextures = new Dictionary<string, bool>();
			// Scans whatever assets are loaded when the manager is built.
			RefreshAll();	
		}
		
		public static Texture TryFindTexture(string name)
		{
			Texture tempTex = null;
			if (Textures != null)
			{
			    // An ambiguous name still returns whatever entry is stored for it, after the
			    // assert.
			    if (AmbiguousTextures.ContainsKey(name))
			    {
		            LgBaseClass.DebugAssert(false, "There are multiple textures with the name: " + name);
			    }
				
				if (Textures.ContainsKey(name))
			    {
			        tempTex = Textures[name];
			    }
			}
			return tempTex;
		}
		
		public static Material TryFindMaterial(string name)
		{
			Material tempMat = null;
			if (Materials != null)
			{
				if (AmbiguousMaterials.ContainsKey(name))
			    {
		            LgBaseClass.DebugAssert(false, "There are multiple Materials with the name: " + name);
			    }
				if (Materials.ContainsKey(name))
				{
					tempMat = Materials[name];
				}
			}
			return tempMat;
		}
			
		
		void RefreshTexturesAndMaterials()
		{
			
			Materials.Clear();
			AmbiguousMaterials.Clear();
			Textures.Clear();
			AmbiguousTextures.Clear();
			
			// first the easy ones
			Material[]  materials = (UnityEngine.Object.FindObjectsOfTypeIncludingAssets(typeof(Material)) as Material[]);
			
			for (int i = 0; i < materials.Length; i++)
			{
				AddMaterial(materials[i]);
				// add the texture if it had one
			    if (materials[i].HasProperty("_MainTex") && materials[i].mainTexture != null)
				{
					AddTexture(materials[i].mainTexture);
				}
			}
			
			// then the slow ones. only the slow ones make sure our materials are unique
			foreach (MeshRenderer mr in UnityEngine.Object.FindObjectsOfType(typeof(MeshRenderer)) as MeshRenderer[])
			{
				for (int i = 0; i < mr.materials.Length; i++)
				{
					AddMaterial(mr.materials[i]);
					// for exact duplicates, all we need to do is see if the texture names are unique
					if (mr.materials[i].mainTexture != null)
					{
						AddTexture(mr.materials[i].mainTexture);
					}
				}
			}
			
		    // Debug trace of one texture lookup after each refresh.
		    LgBaseClass.DebugLog("refreshed materials and coins is: " + TryFindTexture("coins_loyalty_01"));
		}
		
		public void AddMaterial(Material mat)
		{
			LgBaseClass.DebugAssert(mat!=null,"dont pass null materials!");
		
			if (mat == null)
			{
				return;
			}
			string name = mat.name;
			// A name that is already present keeps its first entry.
			if (Materials.ContainsKey(name) == true)
			{
                if (Materials[name] == mat) 
				{
				// do nothing, we've already added that exact material
				}
				else 
				{					
					// user wants to add an ambiguous. if its not already there, add it.
					if (AmbiguousMaterials.ContainsKey(name) == false)
					{
						AmbiguousMaterials.Add(name, false);
					}
				}
			}
			else
			{
				Materials.Add(name, mat);// add new material 
			}
			
		}
	
		public void AddTexture(Texture tex)
		{
			LgBaseClass.DebugAssert(tex != null, "dont pass null textures!");
			if (tex == null)
			{
				return;
			}
			string name = tex.name;
			if (Textures.ContainsKey(name) == true)
			{
				if (Textures[name] == tex)
				{
					// do nothing, we've already added that exact texture
				}
				else
				{// user wants to add an ambiguous.
					if (AmbiguousTextures.ContainsKey(name) == false)
					{
						AmbiguousTextures.Add(name, false);
					}
				}
			}
			else
			{
				Textures.Add(name, tex);
			}
		}
		
		// this is called by DoOnApplicationLoadScene
		void RefreshAll()
		{
			RefreshTexturesAndMaterials();
		}
		
		public override void DoOnApplicationLoadAdditiveScene()
		{
			RefreshAll();
		}
		
		public override void DoOnApplicationLoadScene ()
		{
			RefreshAll();
		}

		public override void DoOnApplicationUnloadScene()
		{
			// Leaves the caches empty between scenes; lookups return null until the next load
			// refreshes them.
			Materials.Clear();
			AmbiguousMaterials.Clear();
			AmbiguousTextures.Clear();
			Textures.Clear();
		}
	}
}
