/*
 * Makes a new empty GameObject with the given name at a world position and returns it.
 */
using UnityEngine;

namespace Rto
{
    public class ZObjectMgr : MonoBehaviour
    {
        public GameObject Spawn3D(string p_name, Vector3 p_position)
        {
            GameObject l_object = new GameObject(p_name);
            l_object.transform.position = p_position;
            return l_object;
        }
    }
}
