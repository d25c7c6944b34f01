/*
 * Fills the scene with civilians at start, choosing a prefab and a spawn point at random for each
 * one; repeats of either are allowed. The loop runs while i < maxNumberAi - 1, so with maxNumberAi
 * = 5 it makes four instances.
 */
using UnityEngine;

public class AiSpawner : MonoBehaviour
{
    public GameObject[] AiGameObjs;
    public Transform[] randomSpawnPoints;
    public float maxNumberAi;
    int randomGameObjInt;
    int randomPlaceInt;
    // Start is called before the first frame update
    void Start()
    {

        randomGameObjInt = Random.Range(0,AiGameObjs.Length);
        randomPlaceInt = Random.Range(0,randomSpawnPoints.Length);


        for(int i = 0; i< maxNumberAi-1; i++)
        {
            Instantiate(AiGameObjs[randomGameObjInt],randomSpawnPoints[randomPlaceInt].position, Quaternion.identity);
            randomPlaceInt = Random.Range(0,randomSpawnPoints.Length);
            randomGameObjInt = Random.Range(0,AiGameObjs.Length);
        }

            

    }
}
