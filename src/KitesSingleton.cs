/*
 * Keeps an Inspector-filled list of kite records, publishes the last started component through the
 * static instance field, and finds kites by ID or by name.
 */
using Solvinix.Kite.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class KitesSingleton : MonoBehaviour
{

    public List<KitePropertie> kiteList = new List<KitePropertie>();

    public static KitesSingleton instance = null;

    // Start is called before the first frame update
    void Start()
    {
        // The instance is set in Start, not Awake, so it stays null until this component's first
        // frame.
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public KitePropertie GetKite(int ID)
    {

        foreach(KitePropertie k in kiteList)
        {
            if(ID == k.kiteID)
            {
                return k;
            }
        }

        // When nothing matches, the method returns a default struct with ID 0 and a null name.
        return new KitePropertie();
    }

    public KitePropertie GetKite(string name)
    {

        foreach (KitePropertie k in kiteList)
        {
            if (name == k.kiteName)
            {
                return k;
            }
        }

        return new KitePropertie();
    }
}
