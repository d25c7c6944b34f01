using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places six terminals at distinct random spawn points.
/// </summary>
public class TerminalSpawners : MonoBehaviour
{
    public GameObject terminal;
    public List<Transform> terminalSpawnPoints;
    int randomInt;
    // Start is called before the first frame update
    void Start()
    {
        randomInt = Random.Range(0,terminalSpawnPoints.Count);

        for(int i = 0; i<6; i++)
        {
            Instantiate(terminal,terminalSpawnPoints[randomInt].position, Quaternion.identity);
            // Used points are removed so no two terminals share one; at least six points are
            // needed.
            terminalSpawnPoints.RemoveAt(randomInt);
            randomInt = Random.Range(0,terminalSpawnPoints.Count);
        }


        

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
