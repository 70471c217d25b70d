/*
 * After a one-frame wait, snaps the object onto the ground below it once a second: it casts a ray
 * down from 5 units above against layer 8 and, on a hit, sets its height to 0.03 above the hit
 * point, leaving x and z unchanged.
 */
using UnityEngine;
using System.Collections;

public class Shadow : MonoBehaviour
{
    void Start()
    {
        StartCoroutine("SetYPos");  
    }

    IEnumerator SetYPos() 
    {
        // 1프레임 쉰다.
        yield return null;

        while (true)
        {
            LayerMask _layerMask = (1 << 8);
            if ((int)_layerMask != 0)
            {
                RaycastHit _hit;
                if (Physics.Raycast(transform.position + (Vector3.up * 5), Vector3.down, out _hit, Mathf.Infinity, (int)_layerMask))
                {
                    Vector3 _pos = transform.position;
                    _pos.y = _hit.point.y + 0.03f;
                    transform.position = _pos;                    
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
}
