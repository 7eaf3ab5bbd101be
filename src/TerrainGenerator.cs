using System.Collections.Generic;
using UnityEngine;

//террайны с дорогой вокруг камеры
public class TerrainGenerator : MonoBehaviour
{
    public GameObject terrain;//префаб террайна
    public float tileSize = 500.0f;//размер террайна

    private GameObject mainCam;//камера
    private Dictionary<string, GameObject> tiles = new Dictionary<string, GameObject>();//все террайны

    void Start()
    {
        mainCam = GameObject.Find("Main Camera");
    }

    /// <summary>
    /// Places a tile on each of the 3 x 3 cells around the camera that has none.
    /// </summary>
    void Update()
    {
        // Cells are tileSize wide and centred on its multiples: camera x 740 gives 1.48, cell 1,
        // so tiles sit at x 0, 500 and 1000.
        int cellX = Mathf.RoundToInt(mainCam.transform.position.x / tileSize);
        int cellZ = Mathf.RoundToInt(mainCam.transform.position.z / tileSize);
        for (int x = cellX - 1; x <= cellX + 1; x++)
        {
            for (int z = cellZ - 1; z <= cellZ + 1; z++)
            {
                string key = x + "_" + z;
                // Tiles are only removed by destroyAll, so the ones the camera leaves behind stay.
                if (!tiles.ContainsKey(key))
                {
                    GameObject tile = Instantiate(terrain, new Vector3(x * tileSize, 0.0f, z * tileSize), Quaternion.identity);
                    tile.transform.parent = transform;
                    tile.name = "terrain" + key;
                    tiles.Add(key, tile);
                }
            }
        }
    }

    public void destroyAll()
    {
        foreach (GameObject tile in tiles.Values)
        {
            Destroy(tile);
        }
        tiles.Clear();
    }
}
