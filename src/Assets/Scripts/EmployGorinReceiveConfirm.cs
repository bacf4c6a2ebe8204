/*
 * Confirmation window that, on start, places one drop-detail panel in each container with its drop
 * data built from the container's position, reveals every panel at once and opens the parent
 * window. The Close button exits, and exiting closes this object together with its parent window.
 */
using UnityEngine;

public class EmployGorinReceiveConfirm : KTUIWindowBase
{
	[SerializeField]
	private Transform[] containers;
	[SerializeField]
	private GameObject PrefabDropDetail;

	public GameObject objWindowParent;
	
	
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
		for(var i = 0; i < containers.Length; ++i) {

			GameObject prefab_dropdetail = (GameObject)GameObject.Instantiate(PrefabDropDetail, containers[i], false);

			// The second argument is the container index plus one, so the first container gets 1,
			// the second 2, and so on.
			DropListData drop = new DropListData(6, i + 1, 20);
			
			prefab_dropdetail.GetComponent<ShrineDropDetailController>().drop = drop;
			prefab_dropdetail.GetComponent<ShrineDropDetailController>().revealDropDetailQuick();

		}

		GameObjectExtension.Open(objWindowParent, SE_ID.Default);

	}
	
	protected override void OnExit()
	{
		GameObjectExtension.CloseDirect(gameObject, objWindowParent);
	}

	
	public void OnPushButton( string name )
	{
		if( name == "Close") {
			Exit();
		} 
	}
}
