/*
 * Runs in the editor to keep level sections set up and to carry out one-shot tile edits that are
 * switched on from inspector checkboxes. Each edit-mode Update first rebuilds the list of Platform
 * objects in the scene. Then, for each raised flag, it orders those platforms by distance from
 * this object, walks their block lists, edits the tk2dSprite tiles and clears the flag so the edit
 * runs once. Every Update ends by finding tagged level sections and placing each one's checkpoint
 * and end marker from the last platform in its sorted list. In play mode the object destroys
 * itself, so none of this runs in a game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In edit mode Unity calls Update only when something in the scene changes, so a ticked flag takes
/// effect on the next such update rather than at once.
/// </summary>
[ExecuteInEditMode ()]
public class LevelSectionEdit : MonoBehaviour 
{
	public int m_iTimes;
	public int m_iTimesRenderObject;
	public double m_fSaveInterval;
	public double m_fSaveTime = 1.0f;
	public bool m_bToggleUpdate;
	public bool m_bUpdating;
	/// <summary>
	/// Number of tagged level sections seen at the last rescan; FindLevelSections compares the
	/// current count against it to decide whether to look for new sections.
	/// </summary>
	public int m_iPreviousCount;
	/// <summary>
	/// Level sections this editor manages; FindLevelSections keeps out duplicates, and
	/// CollectPlatformsInEachLevelSection drops one destroyed entry per Update.
	/// </summary>
	public List<GameObject> m_LevelSectionsInTheSceneList = new List<GameObject>();
	
	/// <summary>
	/// Platforms in the scene, found again at the start of every edit-mode Update, so each flag
	/// action works on the current scene.
	/// </summary>
	public Platform[] m_PlatformList;
	
	/// <summary>
	/// Keyed by distance from this object, so platforms come out nearest first; platforms at exactly
	/// the same distance keep the order they were added in, as the comparer never calls keys equal.
	/// </summary>
	private static readonly IComparer<float> NEAREST_FIRST = Comparer<float>.Create((a, b) => a > b ? 1 : -1);
	/// <summary>
	/// Scratch list shared by every flag action below and rebuilt from m_PlatformList each time one
	/// of them runs.
	/// </summary>
	private SortedList<float, Transform> m_SortedList= new SortedList<float, Transform>(NEAREST_FIRST);
	public bool m_bPopulateChildMeshesAndPlatformEndpoint;
	public bool m_bCalculateOutOfScreen;
	public bool m_bArrangeDepthofTiles;
	
	public bool m_bMakeWorldWoodland;
	public bool m_bMakeWorldPolaris;
	public bool m_bMakeWorldDowntown;
	public bool m_bCheckZForTopTiles;
	public bool m_bFixZForTopTiles;
	
	public bool m_bChangeSpriteCollection;
	public bool m_bPrintSpirteCollectionUsed;
	
	/// <summary>
	/// Resources path that AddMaterials loads both the platform Material and the sprite-collection
	/// prefab from.
	/// </summary>
	public string m_PlatformSpriteMaterial;
	public string m_DecalsSpriteMaterial;
	
	/// <summary>
	/// One-shot commands: Update clears each one before calling RemoveMaterials or AddMaterials.
	/// </summary>
	public bool m_RemoveMaterials = false;
	public bool m_AddMaterials = false;

	/// <summary>
	/// Steps run in the fixed order below, so when several flags are ticked together the earlier
	/// block sees the scene first; with both Check and Fix ticked, the check reports the top tiles
	/// before they are moved.
	/// </summary>
	void  Update()
	{
			if(!Application.isPlaying)
			{
				m_bUpdating = true;
				
				m_bToggleUpdate = !m_bToggleUpdate;
				
				// Rebuilt before any flag action because every action, RemoveMaterials and
				// AddMaterials all read m_PlatformList.
				PopulatePlatformsList();
				
				if(m_bPopulateChildMeshesAndPlatformEndpoint)
				{
					// Every action repeats this preamble: the platforms are ordered again, and
					// each one also gets m_bPopulateChildMeshes and m_bCalculateOutOfScreenPoint
					// set, whichever action was asked for.
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					for(int ii=0; ii<m_SortedList.Values.Count; ii++)
					{
						// Renames by rank, so the nearest platform becomes Platform0, the next
						// Platform1, and so on.
						m_SortedList.Values[ii].name = "Platform"+ii;
					}
					
					m_bPopulateChildMeshesAndPlatformEndpoint = false;
				}
				
				// Sets the z of every ground tile (a sprite name containing groundtile, in any
				// case), platform by platform in block-list order.
				if(m_bArrangeDepthofTiles)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSpriteDefinition spriteDefinition = block.GetComponent<tk2dSprite>().CurrentSprite;
								
								if(spriteDefinition.name.ToLower().Contains("groundtile"))
								{
									// Each ground tile starts at z 1 and is pushed one unit behind
									// the previous ground tile only when its x lies left of that
									// tile's world-space renderer right edge. Example: A at z 1
									// ends at x 2; B starts at x 1.5, so it gets z 2; C starts
									// right of B's edge and drops back to z 1.
									block.transform.position = new Vector3(block.transform.position.x,block.transform.position.y,1.0F);
									
									if(previousBlock != null && block.transform.position.x < previousBlock.renderer.bounds.max.x)
									{
										block.transform.position = new Vector3(block.transform.position.x,block.transform.position.y,previousBlock.transform.position.z+1.0F);
									}
									
									// Only ground tiles become the previous block, so other blocks
									// lying between two ground tiles do not break the chain; the
									// chain restarts on each platform.
									previousBlock = block.transform;
								}
							}
							
						}
					}
					
					m_bArrangeDepthofTiles = false;
				}
				
				
				// Reports top tiles (start, mid and end, large or short) whose z is -0.5 or lower.
				// The platform name is printed once per such tile, so one platform can appear
				// several times.
				if(m_bCheckZForTopTiles)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					bool bProblemFound = false;
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSpriteDefinition spriteDefinition = block.GetComponent<tk2dSprite>().CurrentSprite;
								
								if(spriteDefinition.name.ToLower().Contains("startlarge") ||
								   spriteDefinition.name.ToLower().Contains("midlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("endlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("startshort") ||
								   spriteDefinition.name.ToLower().Contains("midshort" ) ||
								   spriteDefinition.name.ToLower().Contains("endshort" ))
								{
									if(block.transform.position.z <= -0.5F)
									{
										bProblemFound = true;
										
										print("Platform "+platform.name);
									}
								}
							}
							
						}
					}
					
					if(!bProblemFound)
					{
						print("No problem with Top tiles Z-position");
					}
					
					m_bCheckZForTopTiles = false;
				}
				
				// Moves those same top tiles to z -0.4, just above the -0.5 limit the check uses:
				// a tile at -0.8 goes to -0.4, while one at -0.45 is left alone.
				if(m_bFixZForTopTiles)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSpriteDefinition spriteDefinition = block.GetComponent<tk2dSprite>().CurrentSprite;
								
								if(spriteDefinition.name.ToLower().Contains("startlarge") ||
								   spriteDefinition.name.ToLower().Contains("midlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("endlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("startshort") ||
								   spriteDefinition.name.ToLower().Contains("midshort" ) ||
								   spriteDefinition.name.ToLower().Contains("endshort" ))
								{
									if(block.transform.position.z <= -0.5F)
									{
										block.transform.position = new Vector3(block.transform.position.x,block.transform.position.y,-0.4F);
									}
								}
							}
							
						}
					}
					
					m_bFixZForTopTiles = false;
				}
				
				// Moves every top or ground tile onto one sprite collection. The collection of the
				// first such tile met, nearest platform first, becomes the target, and each tile
				// then takes the sprite with its own name from that collection.
				if(m_bChangeSpriteCollection)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					tk2dSpriteCollectionData cachedTerrainCollection = null;
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSprite tileSprite = block.GetComponent<tk2dSprite>();
								
								tk2dSpriteDefinition spriteDefinition = tileSprite.CurrentSprite;
								
								if(spriteDefinition.name.ToLower().Contains("startlarge") ||
								   spriteDefinition.name.ToLower().Contains("midlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("endlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("startshort") ||
								   spriteDefinition.name.ToLower().Contains("midshort" ) ||
								   spriteDefinition.name.ToLower().Contains("endshort" ) ||
								   spriteDefinition.name.ToLower().Contains("ground") )
								{
									print(tileSprite.Collection.name);
									
									if(null == cachedTerrainCollection)
									{
										cachedTerrainCollection = tileSprite.Collection;
									}
									
									// The position is saved before SetSprite and written back
									// afterwards, so the switch leaves the tile where it was.
									Vector3 previousPosition = tileSprite.transform.position;
									
									//SetSprite By Collection
									int newSpriteId = cachedTerrainCollection.GetSpriteIdByName(spriteDefinition.name);
									
									tileSprite.SetSprite(cachedTerrainCollection,newSpriteId);
									
									tileSprite.transform.position = previousPosition;
								}
							}
						}
					}
					
					m_bChangeSpriteCollection = false;
				}				
				
				// Prints the collection name of every matching tile, one line per tile; unlike the
				// other checks, this one also matches single tiles.
				if(m_bPrintSpirteCollectionUsed)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					string lastCollectionName = string.Empty;
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSprite tileSprite = block.GetComponent<tk2dSprite>();
								
								tk2dSpriteDefinition spriteDefinition = tileSprite.CurrentSprite;
								
								if(spriteDefinition.name.ToLower().Contains("startlarge") ||
								   spriteDefinition.name.ToLower().Contains("midlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("endlarge" ) ||
								   spriteDefinition.name.ToLower().Contains("startshort") ||
								   spriteDefinition.name.ToLower().Contains("midshort" ) ||
								   spriteDefinition.name.ToLower().Contains("endshort" ) ||
								   spriteDefinition.name.ToLower().Contains("singlelarge" ) ||
								   spriteDefinition.name.ToLower().Contains("singleshort" ) ||
								   spriteDefinition.name.ToLower().Contains("ground") )
								{
									if(lastCollectionName != tileSprite.Collection.name)
									{
										lastCollectionName = tileSprite.Collection.name;
									}
									
									print(lastCollectionName);
								}
							}
						}
					}
					
					m_bPrintSpirteCollectionUsed = false;
				}			
				
				// The three world actions swap every sprite tile, with no name filter, to the
				// same-named sprite of another theme in its own collection. Woodland turns
				// Bluefall and Urban into Jungle, so UrbanMidLarge becomes JungleMidLarge. Replace
				// is case-sensitive, and a name without either word is set back to its own sprite.
				if(m_bMakeWorldWoodland)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							// As in the steps above, blocks without a tk2dSprite (for example after
							// RemoveMaterials) are skipped.
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSprite tileSprite = block.GetComponent<tk2dSprite>();
								
								string currentSpriteName = tileSprite.CurrentSprite.name;
								int spriteId = tileSprite.GetSpriteIdByName(currentSpriteName);
								
								string replaceName = currentSpriteName.Replace("Bluefall","Jungle");
								replaceName = replaceName.Replace("Urban","Jungle");
								
								int replaceId = tileSprite.GetSpriteIdByName(replaceName);
								
								tileSprite.SetSprite(tileSprite.Collection, replaceId);
							}
						}
					}
					
					m_bMakeWorldWoodland = false;
				}
				
				
				// Same as the Woodland action, but Jungle and Urban become Bluefall.
				if(m_bMakeWorldPolaris)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSprite tileSprite = block.GetComponent<tk2dSprite>();
								
								string currentSpriteName = tileSprite.CurrentSprite.name;
								int spriteId = tileSprite.GetSpriteIdByName(currentSpriteName);
								
								string replaceName = currentSpriteName.Replace("Jungle","Bluefall");
								replaceName = replaceName.Replace("Urban","Bluefall");
								
								int replaceId = tileSprite.GetSpriteIdByName(replaceName);
								
								tileSprite.SetSprite(tileSprite.Collection, replaceId);
							}
						}
					}
					
					m_bMakeWorldPolaris = false;
				}
				
				
				
				// Same again, with Jungle and Bluefall becoming Urban.
				if(m_bMakeWorldDowntown)
				{
					m_SortedList.Clear();
					m_SortedList = new SortedList<float, Transform>(NEAREST_FIRST);
					
					
					for(int i=0; i<m_PlatformList.Length; i++)
					{
						float dist = Vector3.Distance(transform.position,m_PlatformList[i].transform.position);
						
						m_SortedList.Add(dist, m_PlatformList[i].transform);
						m_PlatformList[i].m_bPopulateChildMeshes = true;
						m_PlatformList[i].m_bCalculateOutOfScreenPoint = true;
					}
					
					foreach(var kvp in m_SortedList)
					{
						Transform platform = kvp.Value;
						
						List<GameObject> blockList = platform.GetComponent<Platform>().m_BlockList;
						
						Transform previousBlock = null;
						
						foreach(GameObject block in blockList)
						{
							if(block != null && block.GetComponent<tk2dSprite>() != null)
							{
								tk2dSprite tileSprite = block.GetComponent<tk2dSprite>();
								
								string currentSpriteName = tileSprite.CurrentSprite.name;
								int spriteId = tileSprite.GetSpriteIdByName(currentSpriteName);
								
								string replaceName = currentSpriteName.Replace("Jungle","Urban");
								replaceName = replaceName.Replace("Bluefall","Urban");
								
								int replaceId = tileSprite.GetSpriteIdByName(replaceName);
								
								tileSprite.SetSprite(tileSprite.Collection, replaceId);
							}
						}
					}
					
					m_bMakeWorldDowntown = false;
				}
				
				if(m_RemoveMaterials)
				{
					// The flag is cleared before the call, so the step is not repeated on the next
					// Update even if the call throws.
					m_RemoveMaterials = false;
					
					RemoveMaterials();
				}
				
				if(m_AddMaterials)
				{
					m_AddMaterials = false;
					
					AddMaterials();
				}
				
				// Runs on every edit-mode Update, whether or not any flag was set.
				FindLevelSections();
			}
			else
			{
				// Entering play mode removes this editor object, so its per-frame scene edits
				// never run in a game.
				Destroy(gameObject);
			}
	}
	
	private void PopulatePlatformsList()
	{
		print("PopulatePlatformsList");

		// FindObjectsOfType returns only active objects, so platforms under inactive objects are
		// left out of the list.
		m_PlatformList = FindObjectsOfType(typeof(Platform)) as Platform[];
	}
	
	private void AdjustMaterials()
	{
		if(m_PlatformList.Length <= 0)
		{
			return;
		}
		
	}
	
	/// <summary>
	/// Removes the materials, and move these mesh materials to the gameobject as other components
	/// </summary>
	private void RemoveMaterials()
	{
		if(m_PlatformList.Length <= 0)
		{
			return;
		}
		
		for(int i=0; i<m_PlatformList.Length; i++)
		{
			Platform platform = m_PlatformList[i];

			for(int ii=0; ii< platform.m_BlockList.Count; ii++)
			{
				// Every block is expected to have a MeshRenderer. The sprite id is stored in
				// PlatformTile before the sprite is destroyed so that AddMaterials can restore it; a
				// block whose sprite an earlier run removed keeps the id saved then.
				MeshRenderer renderer = platform.m_BlockList[ii].GetComponent<MeshRenderer>();
				
				// The renderer is hidden and stripped of its material rather than removed, so
				// AddMaterials can switch the same renderer back on.
				renderer.castShadows = false;
				renderer.receiveShadows = false;
				renderer.material = null;
				renderer.enabled = false;
				
				if(platform.m_BlockList[ii].GetComponent<PlatformTile>() == null)
				{
					platform.m_BlockList[ii].AddComponent<PlatformTile>();
				}
				
				tk2dSprite sprite = platform.m_BlockList[ii].GetComponent<tk2dSprite>();

				if(sprite != null)
				{
					platform.m_BlockList[ii].GetComponent<PlatformTile>().m_TileSprite = sprite.spriteId;

					// DestroyImmediate is needed because Destroy cannot be used outside play mode
					// in the editor.
					DestroyImmediate(sprite);
				}
			}

			Debug.Log("Platform material removed");
		}
	}
	
	/// <summary>
	/// Adds the materials. And replace components back with their rightful components.
	/// </summary>
	private void AddMaterials()
	{
		if(m_PlatformList.Length <= 0)
		{
			return;
		}
		
		// Both loads use the same path, once for a Material and once for a GameObject that holds
		// the tk2dSpriteCollectionData.
		Material material = (Material)Resources.Load(m_PlatformSpriteMaterial, typeof(Material));
		GameObject spriteCollection = (GameObject)Resources.Load(m_PlatformSpriteMaterial, typeof(GameObject));
		
		for(int i=0; i<m_PlatformList.Length; i++)
		{
			Platform platform = m_PlatformList[i];
			
			for(int ii=0; ii< platform.m_BlockList.Count; ii++)
			{
				MeshRenderer renderer = platform.m_BlockList[ii].GetComponent<MeshRenderer>();

				// sharedMaterial puts the loaded asset itself on every block instead of creating a
				// copy for each renderer.
				renderer.sharedMaterial = material;
				renderer.enabled = true;
				
				tk2dSprite tileSprite = platform.m_BlockList[ii].GetComponent<tk2dSprite>();
				
				if(tileSprite == null)
				{
					// A tk2dSprite is added back where RemoveMaterials destroyed it. Every block
					// needs the PlatformTile that RemoveMaterials adds, because it supplies the
					// sprite id.
					tileSprite = platform.m_BlockList[ii].AddComponent<tk2dSprite>();
				}

				tileSprite.Collection = spriteCollection.GetComponent<tk2dSpriteCollectionData>();
				tileSprite.spriteId = platform.m_BlockList[ii].GetComponent<PlatformTile>().m_TileSprite;
			}

			Debug.Log("Platform material Added");
		}
	}
	
	private void FindLevelSections()
	{
		// FindGameObjectsWithTag returns only active objects with the LevelSection tag.
		GameObject[] levelSections = GameObject.FindGameObjectsWithTag("LevelSection");
		
		// New sections are added only when none were found, when the count differs from the last
		// rescan, or when the list is empty; Contains keeps each section in the list once.
		// Example: with 3 sections known and a fourth placed, 4 differs from 3, so the fourth is
		// added and 4 is stored.
		if(levelSections.Length <= 0 || m_iPreviousCount != levelSections.Length || m_LevelSectionsInTheSceneList.Count <= 0)
		{
			for(int i=0; i<levelSections.Length; i++)
			{
				if(!m_LevelSectionsInTheSceneList.Contains(levelSections[i]))
				{
					m_LevelSectionsInTheSceneList.Add(levelSections[i]);
				}
			}
			
			m_iPreviousCount = levelSections.Length;
		}
		
		CollectPlatformsInEachLevelSection();
	}
	
	/// <summary>
	/// End position of the section. Given the out of screen position
	/// </summary>
	private void CollectPlatformsInEachLevelSection()
	{
		for(int ii=0; ii<m_LevelSectionsInTheSceneList.Count;ii++)
		{
			// A destroyed section is dropped and the pass ends for this Update, so the sections
			// after it are handled on the next one.
			if( m_LevelSectionsInTheSceneList[ii] == null)
			{
				m_LevelSectionsInTheSceneList.RemoveAt(ii);
				
				return;
			}
			
			
			// The true argument includes platforms on inactive child objects.
			Platform[] platforms = m_LevelSectionsInTheSceneList[ii].GetComponentsInChildren<Platform>(true);
			
			SortedList<float, GameObject> sortedPlatform = m_LevelSectionsInTheSceneList[ii].GetComponent<LevelSection>().m_PlatformList;
			
			// Platforms are keyed by the distance from the section origin to their out-of-screen
			// point; of two platforms at the same distance the later one is kept. A section with no
			// platforms yet is skipped.
			sortedPlatform.Clear();
			
			for(int i=0; i<platforms.Length; i++)
			{
				Vector3 sectionPosition = m_LevelSectionsInTheSceneList[ii].transform.position;
				Vector3 platformEndpoint = platforms[i].m_OutOfScreenCheckObject.transform.position;
				
				sortedPlatform[Vector3.Distance(sectionPosition,platformEndpoint)] = platforms[i].gameObject;
			}
			
			if(sortedPlatform.Count <= 0)
			{
				continue;
			}
			
			// The last entry of the section's sorted list gives the out-of-screen point from which
			// both markers are placed.
			GameObject lastPlatform = sortedPlatform.Values[sortedPlatform.Values.Count-1].GetComponent<Platform>().m_OutOfScreenCheckObject;
			
			GameObject checkPoint = m_LevelSectionsInTheSceneList[ii].GetComponent<LevelSection>().m_CheckPoint;
			
			Vector3 platformOutOfScreenPosition = lastPlatform.transform.position;
			Vector3 levelSectionPosition = m_LevelSectionsInTheSceneList[ii].transform.position;
			
			// The checkpoint goes halfway along x between the section origin and that point, at y
			// and z 0: a section at x 10 and a point at x 50 give a checkpoint at x 30.
			checkPoint.transform.position = new Vector3(((platformOutOfScreenPosition.x - levelSectionPosition.x) * 0.5f) + levelSectionPosition.x , 0.0f, 0.0f);
			
			// The end marker takes the point's x but keeps the section's own y.
			m_LevelSectionsInTheSceneList[ii].GetComponent<LevelSection>().m_EndOfSection.transform.position = new Vector3(platformOutOfScreenPosition.x, levelSectionPosition.y, 0.0f);
		}
	}
	
	
	
}
