/*
 * Keeps one randomly chosen group of cargo objects and destroys the objects of every other group
 * on Awake; with three groups and a roll of 1, groups 0 and 2 are destroyed.
 */
using UnityEngine;

[System.Serializable]
public class Cargo
{
    public GameObject[] objects;
}
public class VariousCargo : MonoBehaviour
{
    public Cargo[] cargos;

    void Awake()
    {

        int number = Random.Range(0,cargos.Length);
        for(int i = 0;i<cargos.Length;i++){
            if(i!=number){
                for (int j = 0; j < cargos[i].objects.Length; j++)
                {
                    Destroy(cargos[i].objects[j]);
                }
            }
        }
    }

    void Update()
    {
    }
}
