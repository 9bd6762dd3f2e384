/*
 * Holds scene references set as public fields, such as a material, cursor textures and game
 * prefabs, plus a static instance field. Spawn instantiates a prefab and parents it to the camera.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour {
	public static PrefabManager pPrefabManagerGlobalInstance = null;

	public Material v_Material_TextMeshShadow;

	public Texture2D v_Cursor;
	public Texture2D v_TransparentPixel;

	public GameObject v_Prefab_AudioControl;
	public GameObject v_Prefab_Hero;
	public GameObject v_Prefab_Enemy;
	public GameObject v_Prefab_NPC;
	public GameObject v_Prefab_ItemActive;
	public GameObject v_Prefab_ItemActiveSkill;
	public GameObject v_Prefab_ItemPassive;
	public GameObject v_Prefab_ItemPotion;
	public GameObject v_Prefab_Fading;
	public GameObject v_Prefab_Effect;
	public GameObject v_Prefab_Shadow;
	public GameObject v_Prefab_Achievement;
	public GameObject v_Prefab_TextMesh;

	public static GameObject Spawn(GameObject prefab) {
		GameObject gameObject = Instantiate(prefab) as GameObject;
		// Every spawned object is attached under the camera through GameUtils before the caller
		// receives it.
		GameUtils.ParentToCamera(gameObject.transform);
		return gameObject;
	}
}
