// What a window's code finds by name or path in its own prefab or scene (the generic stand-in, Prefabs.cs, makes
// only the component and its serialized fields): added here, window by window.
using System;
using System.Reflection;
using UnityEngine;

public static class Windows
{
	public static void Fill(GameObject go, Type component)
	{
		// 소환수 원형 장식 (로딩 화면, 소환수 상세): 등급 연출은 등급 - 1 로 읽는다, 별이 여섯 단계까지.
		foreach (InDetailSummonCycle cycle in go.GetComponentsInChildren<InDetailSummonCycle>(true))
			Grow(cycle, "m_RankAnim", 6);
		// 마을의 유저 정보: 덱의 다섯 칸.
		foreach (InTownUserInfo info in go.GetComponentsInChildren<InTownUserInfo>(true))
			Grow(info, "SummonSprite", 5);
	}

	// 코드가 변수 첨자로 읽는 컴포넌트 배열: count 개가 되도록 제 이름의 자식으로 채운다.
	static void Grow(Component owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		Array old = (Array)f.GetValue(owner);
		if (old != null && old.Length >= count)
			return;
		Type et = f.FieldType.GetElementType();
		Array arr = Array.CreateInstance(et, count);
		for (int i = 0; i < count; i++)
			arr.SetValue(old != null && i < old.Length ? old.GetValue(i) : SceneObjects.Make(field + "[" + i + "]", owner.transform).AddComponent(et), i);
		f.SetValue(owner, arr);
	}
}
