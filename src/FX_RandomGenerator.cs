using UnityEngine;
using System.Collections;

public class FX_RandomGenerator : MonoBehaviour {
	
	public GameObject prefab;		// 파티클 자식에 인스턴스 시킬 오브젝트
	public int prefabCount = 5;		// 인스턴스 갯수
	public float lifeTime = 2;		// 프리팹 생명시간
	public float intervalTime = 0.2f;	// 인스턴스 시간 간격
	public float intervalDistance = 1;	// 프리팹 인스턴스 거리 간격
	
	public Vector3 randomOffset;
	
	public bool meshCollision;
	public float collisionOffsetY;
	public float maxCollisionHeight = 10;
	
	protected GameObject[] objects;
	protected float time;
	protected int objectIndex;
	
	private Transform myTrans;
	
	void Awake() {
		myTrans = transform;
		// Sized once here; prefabCount must not grow after Awake.
		objects = new GameObject[prefabCount];
	}
	
	void OnEnable () {
		time = 0;
		objectIndex = 0;

		StartCoroutine(RandomGenerate());
	}
	
	IEnumerator RandomGenerate () {
		// Each enable creates prefabCount pooled instances, places them at this transform's origin
		// and hides them.
		for (int i=0; i<prefabCount; ++i) {
			// 오브젝트 풀의 갯수 만큼 (꾸준한 제작 작업 필요)
			objects[i] = EffectPool.Create(prefab, Vector3.zero, Quaternion.identity);
			objects[i].transform.parent = myTrans;	// FX_RandomGenerator를 붙인 오브젝트의 자식으로 배치
			objects[i].transform.localPosition = Vector3.zero;	// 상대적 위치 0
			objects[i].transform.localRotation = Quaternion.identity;	// 상대적 회전 0
			objects[i].SetActive(false);	// 오브젝트끼리의 겹침 현상을 방지하기 위해 생성 후 비활성화
		}
		
		while (true)
		{
			yield return 0;
			
			time += Time.deltaTime;
			// Ends after lifeTime, leaving unactivated ones hidden: with lifeTime 2 and interval
			// 0.2, index 9 needs more than 2.0 s and never shows.
			if (time > lifeTime)
				yield break;
			
			// At most one activation per frame, so slow frames delay later instances.
			if (time > intervalTime*(objectIndex+1) && objectIndex<prefabCount)
			{
				objects[objectIndex].SetActive(true);	// 인스턴스 들을 활성화
				
				// 앞쪽으로 인스턴스 위치 적용
				Vector3 tempPosition = objects[objectIndex].transform.forward * intervalDistance * (float)objectIndex;
				if (randomOffset.x != 0)
					tempPosition += objects[objectIndex].transform.right * Random.Range(-randomOffset.x, randomOffset.x);
				if (randomOffset.z != 0)
					tempPosition += objects[objectIndex].transform.forward * Random.Range(-randomOffset.z, randomOffset.z);
				
				objects[objectIndex].transform.position += tempPosition;
				
				if (meshCollision)
				{
					Vector3 tempPos = objects[objectIndex].transform.position;
					
					// Casts straight down from maxCollisionHeight in world space; a miss leaves y
					// at that height.
					tempPos.y = maxCollisionHeight;
					RaycastHit hit;
					
					if (Physics.Raycast(tempPos, Vector3.down, out hit, Mathf.Infinity))
						tempPos.y = hit.point.y + collisionOffsetY;
					
					objects[objectIndex].transform.position = tempPos;
				}
				
				// Vertical jitter is applied after ground snapping, so the snap does not erase it.
				tempPosition = Vector3.zero;
				if (randomOffset.y != 0)
					tempPosition += objects[objectIndex].transform.up * Random.Range(-randomOffset.y, randomOffset.y);
				
				objects[objectIndex].transform.position += tempPosition;
				
				++objectIndex;
			}
		}
	}
}
