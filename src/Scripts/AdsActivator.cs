/*
 * On Awake, activates every non-null object in the ads array and skips empty slots.
 */
using UnityEngine;
 
public class AdsActivator : MonoBehaviour
{
    public GameObject[] ads;
 
    private void Awake()
    {
        for(int i = 0; i < ads.Length; i++)
        {
            if (ads[i] != null)
                ads[i].SetActive(true);
        }
    }
}
