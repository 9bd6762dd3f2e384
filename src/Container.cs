/*
 * Holds GameObjects assigned in the inspector and returns an object, or one of its components, by
 * array index. An index outside v_Objects throws, and a missing component gives null.
 */
using UnityEngine;

public class Container : MonoBehaviour
{
	public GameObject[] v_Objects;
	
	// The component T of the object at the index:
	public T GetObjectComponent<T>(int inIndex) where T : Component {
		return v_Objects[inIndex].GetComponent<T>();
	}
	
	public GameObject GetObject(int inIndex) {
		return v_Objects[inIndex];
	}
	
	public tk2dSprite GetSprite(int inIndex) {
		return v_Objects[inIndex].GetComponent<tk2dSprite>();
	}
	
	public tk2dTextMesh GetTextMesh(int inIndex) {
		return v_Objects[inIndex].GetComponent<tk2dTextMesh>();
	}
	
	public tk2dButton GetButton(int inIndex) {
		return v_Objects[inIndex].GetComponent<tk2dButton>();
	}
}
