/*
 * Keeps reusable echo objects on a stack. Awake publishes the instance through the static OPM
 * field, and Start fills the stack with the echo-tagged objects that are active at that moment,
 * since FindGameObjectsWithTag skips inactive ones. GetPoolObject pops and activates the most
 * recently pushed object, or returns null when the stack is empty; ReturnPoolObject deactivates an
 * object and pushes it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour
{
    public enum ObjectType
    {
        Echo
    }

    public static ObjectPoolManager OPM;
    
    void Awake()
    {
        OPM = this;
    }

    private Stack<GameObject> echoObjectStack;
    void Start()
    {
        echoObjectStack = new Stack<GameObject>();

        GameObject[] echoObjectArray = GameObject.FindGameObjectsWithTag(Constants.TAG_ECHO_OBJECT);
        foreach (GameObject child in echoObjectArray)
        {
            echoObjectStack.Push(child);
        }
    }

    public GameObject GetPoolObject(ObjectType type)
    {
        switch(type)
        {
            case ObjectType.Echo:
                if (echoObjectStack.Count == 0)
                    return null;

                GameObject item = echoObjectStack.Pop();
                item.SetActive(true);
                return item;
            default:
                return null;
        }

        
    }

    public void ReturnPoolObject(GameObject item, ObjectType type)
    {
        switch(type)
        {

            case ObjectType.Echo:
                item.SetActive(false);
                echoObjectStack.Push(item);
                break;
            default:
                Debug.LogError("Unknown type passed to object pool for object return");
                break;
        }
        
    }

}
