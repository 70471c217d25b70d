using UnityEngine;

/// <summary>
/// IconActionButtonDragAble 의 드래그 알림: 터치 위치, 버튼 밖으로 나갔는지, 드래그가 끝났는지.
/// </summary>
public delegate void DelegateIconActionButtonDragAbleCallback(Vector3 touchPosition, bool isOut, bool isEnd);
