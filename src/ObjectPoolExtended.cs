using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool.
/// </summary>
public class ObjectPoolExtended : MonoBehaviour
{
    public static ObjectPoolExtended Instance;
    public int m_iDefaultBufferAmount = 3;
    public List<LevelStruct> m_ObjectPrefabs; //The (NON-instantiated) prefabs that we want to pool
    public List<GameObject>[] m_PooledObjectsList;   //Where all of the objects are being stored
    public int[] m_AmountToBufferArray;
    protected GameObject m_ContainerObject;     //The container object that we will keep unused (pooled) objects so we can keep the Hierarchy clean
    public int m_iCurrentLevel = 1; //Current level , decides what level sections to use in the game 

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        // DontDestroyOnLoad keeps this pool and its pooled children alive across scene loads, so
        // the same Instance serves every level.
        DontDestroyOnLoad(gameObject);
        //The message receiver that populates the pool objects (mainly used for level restart)
        Messenger.AddListener<GameObject>("PopulatePoolObjects", PopulatePoolObjects);
        //Don't Remove this once marked available
        Messenger.MarkAsPermanent("PopulatePoolObjects");
    }

    void Start()
    {
        //Initial population of objects
        PopulatePoolObjects(this.gameObject);

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns a pooled instance of the section named objectType from the current level, or a new
    /// instance when its pool is empty and onlyPooled is false. Returns null when no section has
    /// that name, or when the pool is empty and onlyPooled is true.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList.Count; i++)
        {
            GameObject prefab = m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList[i];
            if (prefab.name == objectType)
            {
                // m_PooledObjectsList is parallel to m_LevelSectionList of the current level: pool
                // i holds instances of section prefab i.
                if (m_PooledObjectsList[i].Count > 0)
                {
                    GameObject pooledObject = m_PooledObjectsList[i][0];
                    m_PooledObjectsList[i].RemoveAt(0);
                    // Once detached, the object keeps the container's far-off world position until
                    // the caller places it.
                    pooledObject.transform.parent = null;
                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else if (!onlyPooled)
                {
                    // Named as the prefab, as the buffered copies are, so PoolObject takes it back.
                    GameObject newObject = Instantiate(prefab) as GameObject;
                    newObject.name = prefab.name;
                    return newObject;
                }

                break;
            }
        }

        return null;
    }

    /// <summary>
    /// Picks a section of m_iCurrentLevel at random. Int Random.Range excludes its max, so randNo
    /// is in [0, count). A new instance is made when that section's pool is empty.
    /// </summary>
    public GameObject GetRandomLevelSection(float levelno)
    {
        int count = m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList.Count;
        int randNo = Random.Range(0, count);
        for (int i = 0; i < count; i++)
        {
            if (i == randNo)
            {
                if (m_PooledObjectsList[i].Count > 0)
                {
                    GameObject pooledObject = m_PooledObjectsList[i][0];
                    m_PooledObjectsList[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else
                {
                    GameObject newObject = Instantiate(m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList[i]) as GameObject;
                    newObject.name = m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList[i].name;
                    return newObject;
                }
            }
        }
        return null;
    }



    /// <summary>
    /// Matches by name against the current level's sections, so an instance must carry its prefab's
    /// exact name. An object with no matching name is left as it is.
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        int length = m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList.Count;
        for (int i = 0; i < length; i++)
        {
            if (m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList[i].name == obj.name)
            {
                obj.SetActive(false);
                obj.transform.parent = m_ContainerObject.transform;
                obj.transform.localPosition = Vector3.zero;

                m_PooledObjectsList[i].Add(obj);

                return;
            }
        }
    }

    //Populate the pool objects
    void PopulatePoolObjects(GameObject go)
    {
        //If we are going back to the level, destroy all child game objects first
        foreach (Transform child in gameObject.transform)
            Destroy(child.gameObject);

        // The level is read before the pool array is sized, so the pools line up with this level's
        // section list.
        m_iCurrentLevel = GameManager.Instance.m_iCurrentLevelNo;
        //Set the container object where the logical parent should float around
        m_ContainerObject = this.gameObject;

        //Need to through the container object out of the way for better management of the ocean and other pooled objs
        m_ContainerObject.transform.position = new Vector3(20000f, 10000f, 0f);

        //Create the array that our pooled (instantiated) objects will be stored in
        m_PooledObjectsList = new List<GameObject>[m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList.Count];
        int count = 0;
        //Loop through the prefab list and fill our pooledObjects list with the appropriate amount of objects
        foreach (GameObject prefab in m_ObjectPrefabs[m_iCurrentLevel].m_LevelSectionList)
        {

            // Every section gets the same buffer amount. For example, 4 sections with
            // m_iAmountToBuffer 3 give 12 inactive instances.
            int amountToBuffer = m_ObjectPrefabs[m_iCurrentLevel].m_iAmountToBuffer;
            //Instantiate the List for this index in the array
            if (m_PooledObjectsList[count] == null)
                m_PooledObjectsList[count] = new List<GameObject>();

            if (m_PooledObjectsList[count] != null)
            {
                //Add all the objects
                for (int x = 0; x < amountToBuffer; x++)
                {
                    //Populate the pool
                    GameObject obj = Instantiate(prefab) as GameObject;
                    // Instantiate appends "(Clone)" to the name, and PoolObject matches by name,
                    // so the prefab name is restored first.
                    obj.name = prefab.name;
                    PoolObject(obj);
                }
                count++;
            }
        }
    }

}

/// <summary>
/// m_ObjectPrefabs is indexed directly by m_iCurrentLevel, not by m_iLevelNo, so list position
/// decides which entry a level uses.
/// </summary>
[System.Serializable]
public class LevelStruct
{
    public int m_iLevelNo;
    public int m_iAmountToBuffer;
    public List<GameObject> m_LevelSectionList;
}
