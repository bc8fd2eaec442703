/*
 * Sizes this UI mask to the parent mesh bounds, centers it on the parent's x and y while keeping
 * its own z, then rebuilds it.
 */
using UnityEngine;

public class GetMaskWidthByParent : MonoBehaviour
{

	// Use this for initialization
	void Start () 
    {
        GetComponent<tk2dUIMask>().size = transform.parent.gameObject.GetComponent<MeshRenderer>().bounds.size;
        transform.position = new Vector3(transform.parent.position.x, transform.parent.position.y, transform.position.z);
        GetComponent<tk2dUIMask>().Build();
	    
	}

}
