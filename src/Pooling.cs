using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELNOTEC
{
    /// <summary>
    /// A pool of copies of one prefab. Objects handed out are active; giving one back only
    /// deactivates it, so it can be handed out again.
    /// </summary>
    public class Pooling : MonoBehaviour
    {
        GameObject prefab;
        List<GameObject> objects = new List<GameObject>();

        public void PoolingInstate(int count, GameObject prefab)
        {
            this.prefab = prefab;
            for (int i = 0; i < count; i++)
            {
                objects.Add(NewObject());
            }
        }

        GameObject NewObject()
        {
            GameObject o = Instantiate(prefab);
            o.SetActive(false);
            return o;
        }

        /// <summary>
        /// When every copy is out, the pool grows by one.
        /// </summary>
        public GameObject CreateObject(Vector3 position)
        {
            GameObject o = objects.Find(x => !x.activeSelf);
            if (o == null)
            {
                o = NewObject();
                objects.Add(o);
            }
            o.transform.position = position;
            o.SetActive(true);
            return o;
        }

        public void DestroyObject(GameObject obj, float delay = 0)
        {
            if (delay > 0)
                StartCoroutine(DestroyLater(obj, delay));
            else
                obj.SetActive(false);
        }

        IEnumerator DestroyLater(GameObject obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            obj.SetActive(false);
        }
    }
}
