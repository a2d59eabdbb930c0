/*
 * Spawns a package at this object's position at once on Start. It spawns another each time a
 * random delay between minSpawnTime and maxSpawnTime has passed, checked in FixedUpdate. Each
 * package uses a random PackageSO from normalPackages and gets that asset's random size, material
 * and mass.
 */
using System.Collections.Generic;
using ScriptableObjects;
using UnityEngine;
using Random = UnityEngine.Random;

public class PackageSpawner : MonoBehaviour
{
    private float _nextSpawnTime;

    [Range(0.1f, 20)]
    public float minSpawnTime = 1;
    [Range(0.5f, 50)]
    public float maxSpawnTime = 2;
    
    public List<PackageSO> normalPackages;
    
    private void Start()
    {
        _nextSpawnTime = GetNextSpawnTime();
        SpawnPackage();
    }

    private void FixedUpdate()
    {
        // Checked once per fixed step, so at most one package spawns per step.
        if (Time.time >= _nextSpawnTime)
        {
            SpawnPackage();
            _nextSpawnTime = GetNextSpawnTime();
        }
    }

    private void SpawnPackage()
    {
        SpawnRandomNormalPackage();
    }

    private float GetNextSpawnTime()
    {
        return Time.time + Random.Range(minSpawnTime, maxSpawnTime);
    }   

    private void SpawnRandomNormalPackage()
    {
        // Any entry of the list; an empty list throws.
        var normalPackageSo = normalPackages[Random.Range(0, normalPackages.Count)];

        // insideUnitSphere yields Euler angles of at most one degree, so packages spawn almost
        // unrotated.
        var randomPackage = Instantiate(normalPackageSo.Prefab, this.transform.position, Quaternion.Euler(Random.insideUnitSphere));

        randomPackage.transform.localScale =
            new Vector3(normalPackageSo.RandomLength, normalPackageSo.RandomHeight, normalPackageSo.RandomWidth);
        // The material goes on the first child's renderer, which Package compares with the
        // ScoreTrigger's colour.
        randomPackage.transform.GetChild(0).GetComponent<Renderer>().material = normalPackageSo.RandomColor;
        randomPackage.GetComponent<Rigidbody>().mass = normalPackageSo.RandomWeight;
    }
}
