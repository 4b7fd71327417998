/*
 * Keeps two wall objects at the same height as this object. On Start and again every frame, each
 * wall's y is copied from this transform while its x and z stay unchanged.
 */
using UnityEngine;

public class lockInvisibleWalls : MonoBehaviour
{
    [SerializeField] private GameObject wall1;
    [SerializeField] private GameObject wall2;

    void Start()
    {
        wall1.transform.position = new Vector3(wall1.transform.position.x, gameObject.transform.position.y, wall1.transform.position.z);
        wall2.transform.position = new Vector3(wall2.transform.position.x, gameObject.transform.position.y, wall2.transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        // Repeating Start's step every frame keeps the walls level with this object whenever it
        // moves vertically.
        wall1.transform.position = new Vector3(wall1.transform.position.x, gameObject.transform.position.y, wall1.transform.position.z);
        wall2.transform.position = new Vector3(wall2.transform.position.x, gameObject.transform.position.y, wall2.transform.position.z);
    }
}
