using UnityEngine;
using ZenriMex;

public class ADAutoCreate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		int costumeID = 0;
		if( ZenriMexMgr.MyUser != null )
		{
			costumeID =  ZenriMexMgr.MyUser.MainCharacter.costumeID;
		}

		Vector3 pos = this.transform.position;
		Vector3 savedPos;
		// The saved town position replaces the spawner's own only on TW01 and only when one was
		// stored.
		if( LoadLevel.loadingLveelNmae == "TW01" && ZenriMexMgrComponent.instance.LoadTownPos( out savedPos ) )
		{
			pos = savedPos;
		}
		ZenriMexMgr.Create(ZenriMexObjectType.Player, true, pos, 0, 0, eTeamID.Blue, 0, costumeID );
		Destroy(gameObject);
	}
}
