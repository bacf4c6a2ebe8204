/*
 * Builds both rows of battle faces from the two unit lists. For each unit it clones masterFaceCon,
 * parents it under the left (player) or right (enemy) container and places it at the matching
 * anchor slot. It then links the face back to the unit through faceCon and applies dead or leader
 * state already stored in the unit's data. Each faces array matches its list index for index.
 */
using UnityEngine;
using System.Collections.Generic;



public class ShrineFaceListController : MonoBehaviour
 {
	public FaceController masterFaceCon;

	public GameObject[] pFacePositions;
	public GameObject[] eFacePositions;

	public FaceController[] playerFaces;
	public FaceController[] enemyFaces;

	public void init(List<ShrineUnitInterface> listPlayerUnits, List<ShrineUnitInterface> listEnemyUnits){

		playerFaces = new FaceController[listPlayerUnits.Count];
		for(int i = 0; i < listPlayerUnits.Count; i++)
		{
			playerFaces[i] = Instantiate(masterFaceCon); 
			playerFaces[i].initShrine(listPlayerUnits[i], true);
			// SetParent keeps world values here, so localScale is set back to one afterwards.
			playerFaces[i].transform.SetParent(gameObject.FindFromNameInChild("LeftpFacePositions").transform);
			playerFaces[i].transform.localScale = Vector3.one;
			// pFacePositions must have at least as many slots as there are player units, or this
			// index goes out of range; eFacePositions has the same rule for enemies.
			playerFaces[i].setPosition(pFacePositions[i].GetComponent<RectTransform>().anchoredPosition3D);
			listPlayerUnits[i].faceCon = playerFaces[i];
			if(listPlayerUnits[i].shrineUnitData.isDead)
				listPlayerUnits[i].setUnitDead();
			if(listPlayerUnits[i].shrineUnitData.isLeader)
				playerFaces[i].setLeader();
		}

		enemyFaces = new FaceController[listEnemyUnits.Count];
		for(int i = 0; i < listEnemyUnits.Count; i++)
		{
			enemyFaces[i] = Instantiate(masterFaceCon); 
			enemyFaces[i].initShrine(listEnemyUnits[i], false);
			enemyFaces[i].transform.SetParent(gameObject.FindFromNameInChild("RighteFacePositions").transform);	
			enemyFaces[i].setPosition(eFacePositions[i].GetComponent<RectTransform>().anchoredPosition3D);
			enemyFaces[i].transform.localScale = Vector3.one;
			listEnemyUnits[i].faceCon = enemyFaces[i];
			if(listEnemyUnits[i].shrineUnitData.isDead)
				listEnemyUnits[i].setUnitDead();
			if(listEnemyUnits[i].shrineUnitData.isLeader)
				enemyFaces[i].setLeader();
		}
	}
}
