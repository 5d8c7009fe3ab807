/*
 * Editor-time helper: ticking either checkbox in the Inspector makes the next edit-mode Update
 * print to the console which tk2d sprite collections the active objects use, then clears the
 * checkbox so the scan runs once per tick.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class SpriteCollectionsFinder : MonoBehaviour {

    /// <summary>
    /// Groups sprite object names under the name of the collection they draw from.
    /// </summary>
    public class Collection
    {
        public string Name;
        public List<string> Sprites;
    }

    public bool m_PopulateSpritesAndCollections;
    public bool m_PopulateCollectionsOnly;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // ExecuteInEditMode makes Update run in the editor, and this check keeps the scan out of
        // play mode.
        if (!Application.isPlaying)
        {
            if (m_PopulateSpritesAndCollections)
            {
                Dictionary<string, Collection> collections = new Dictionary<string, Collection>();
                Object[] sprites = FindObjectsOfType(typeof(tk2dSprite));
                foreach (tk2dSprite s in sprites)
                {
                    // The first sprite of a collection creates its entry and later ones append, so
                    // a name repeats when several objects share it.
                    if (!collections.ContainsKey(s.Collection.name))
                    {
                        Collection c = new Collection();
                        c.Name = s.Collection.name;
                        c.Sprites = new List<string>();
                        c.Sprites.Add(s.name);

                        collections.Add(s.Collection.name, c);
                    }
                    else
                    {
                        collections[s.Collection.name].Sprites.Add(s.name);
                    }
                }

                foreach (KeyValuePair<string, Collection> kvp in collections)
                {
                    print("Collection Used: " + kvp.Key);
                    print(string.Join("\r\n", kvp.Value.Sprites.ToArray()));
                }

                if(collections.Count == 0)
                {
                    print("No tk2dsprite or collection found.");
                }
                // Reset so the scan runs once per checkbox tick instead of on every editor update.
                m_PopulateSpritesAndCollections = false;
            }
            if(m_PopulateCollectionsOnly)
            {
                List<string> collections = new List<string>();
                // Lists loaded collection data objects directly rather than through sprites, and
                // prints each name only once.
                Object[] collectionsObjects = FindObjectsOfType(typeof(tk2dSpriteCollectionData));
                bool collectionFound = false;
                foreach(Object o in collectionsObjects)
                {
                    if(!collections.Contains(o.name))
                    {
                        print(o.name);
                        collections.Add(o.name);
                        collectionFound = true;
                    }
                }

                if(!collectionFound)
                {
                    print("No tk2dsprite found.");
                }
                m_PopulateCollectionsOnly = false;
            }
        }
	}
}
