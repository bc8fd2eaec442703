using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// creates and returns objects
/// </summary>
public class ObjectPool {
    /// <summary>
    /// all objects stacked
    /// </summary>
    public List<GameObject> objStack;

    /// <summary>
    /// default object
    /// </summary>
    private GameObject tempObj;

    /// <summary>
    /// Inits the objects which given
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="count">Count.</param>
    public void InitObjects(GameObject obj, int count) {
        //if the object not null, destroy that object
        if (objStack != null)
            for (int i = 0; i < objStack.Count; i++)
                GameObject.Destroy(objStack [i]);

        //create new list for store objects
        objStack = new List<GameObject> ();

        //instantiate object which given with count
        for (int i = 0; i < count; i++) {
            tempObj = GameObject.Instantiate(obj) as GameObject;
            // Instances start inactive; PeekObj treats inactive as free.
            tempObj.SetActive(false);
            objStack.Add(tempObj);
        }
    }

    /// <summary>
    /// retrieves object from object pool stack
    /// </summary>
    /// <returns>temporary game object</returns>
    public GameObject GetObj() {
        // Takes from the front and removes it from the list, so the caller must hand it back with
        // PutObj. Returns null when empty.
        if (objStack.Count != 0) {
            tempObj = objStack [0];
            objStack.RemoveAt(0);
            tempObj.SetActive(true);
            return tempObj;
        }
        return null;
    }

    /// <summary>
    /// retrieves object from object pool stack
    /// </summary>
    /// <returns>temporary game object</returns>
    public GameObject GetObj(Vector3 position, Quaternion rotation) {
        if (objStack.Count != 0) {
            tempObj = objStack[0];
            objStack.RemoveAt(0);
            // Activated before positioning, so OnEnable code on the object sees the old position.
            tempObj.SetActive(true);
            tempObj.transform.position = position;
            tempObj.transform.rotation = rotation;
            return tempObj;
        }
        return null;
    }

    /// <summary>
    /// adds the game object back to stack.
    /// </summary>
    /// <param name="obj">object to add it back to stack</param>
    public void PutObj(GameObject obj) {
        // Adds without a duplicate check, so putting the same object back twice lists it twice.
        obj.SetActive(false);
        objStack.Add(obj);
    }

	/// <summary>
	/// peek specific gameobject in the stack. and activate it with given position and rotation
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	public GameObject PeekObj(Vector3 position, Quaternion rotation) {
		// Linear scan for the first inactive object; it stays in the list, so deactivating it is
		// enough to return it. Null when all are active.
		for (int i = 0; i < objStack.Count; i++) {
			if(!objStack[i].activeSelf) {
				objStack[i].transform.position = position;
				objStack[i].transform.rotation = rotation;
				objStack[i].SetActive(true);
				return objStack[i];
			}
		}		
		return null;
	}
}
