/*
 * Callers reach a UnitPool by its POOL key through the Instance that Awake sets, then take objects
 * from it. An object goes back to its pool only by deactivating itself, as TextScore does when it
 * hides, and the pool's list keeps every instance it has made.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses short-lived objects: a pool gives back a hidden one before making a new one.
/// </summary>
public class TheObjectPoolingManager : MonoBehaviour
{
    public static TheObjectPoolingManager Instance;

    public List<UnitPool> LIST_POOL;

    [System.Serializable]
    public class UnitPool
    {
        public TheEnumManager.POOL ePool;
        public GameObject objPrefab;
        public List<GameObject> LIST_OBJECT = new List<GameObject>();

        public GameObject GetObject()
        {
            foreach (GameObject _obj in LIST_OBJECT)
            {
                if (!_obj.activeSelf) return _obj;
            }
            GameObject _new = Object.Instantiate(objPrefab);
            LIST_OBJECT.Add(_new);
            return _new;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public UnitPool GetObjectPooling(TheEnumManager.POOL _pool)
    {
        // Find gives null for a key that has no entry in LIST_POOL.
        return LIST_POOL.Find(x => x.ePool == _pool);
    }
}
