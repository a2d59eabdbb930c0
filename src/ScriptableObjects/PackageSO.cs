/*
 * Asset describing one kind of package: a prefab, min/max size and weight ranges, and a material
 * list. Each Random property draws a fresh value on every read, so PackageSpawner gets new
 * dimensions, weight and colour for each spawn.
 */
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "Package", menuName = "ScriptableObjects/Package")]
    public class PackageSO : ScriptableObject
    {
        [SerializeField] private float minWidth;
        [SerializeField] private float maxWidth;
        [SerializeField] private float minLength;
        [SerializeField] private float maxLength;
        [SerializeField] private float minHeight;
        [SerializeField] private float maxHeight;
        [SerializeField] private float minWeight;
        [SerializeField] private float maxWeight;
        [SerializeField] private GameObject prefab;

        public Material[] color;

        /// <summary>
        /// The float Random.Range can return either end; equal min and max give a fixed value.
        /// </summary>
        public float RandomWidth => Random.Range(minWidth, maxWidth);
        public float RandomLength => Random.Range(minLength, maxLength);
        public float RandomHeight => Random.Range(minHeight, maxHeight);
        public float RandomWeight => Random.Range(minWeight, maxWeight);

        public Material RandomColor
        {
            get
            {
                // The integer Random.Range excludes the upper bound, so every index can come back;
                // an empty array throws.
                var idx = Random.Range(0, color.Length);
                return color[idx];
            }
        }

        public GameObject Prefab => prefab;
    }
}
